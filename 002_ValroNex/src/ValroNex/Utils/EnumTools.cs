using System;
using System.Linq;

namespace ValroNex.Utils
{
    public static class EnumTools<T> where T : struct
    {
        /// <summary>
        /// A random value of the enum other than the excluded ones.
        /// </summary>
        public static T RandomExcluding(params T[] excluded)
        {
            var values = Enum.GetValues(typeof(T)).Cast<T>().Where(v => !excluded.Contains(v)).ToArray();
            return values[UnityEngine.Random.Range(0, values.Length)];
        }
    }
}
