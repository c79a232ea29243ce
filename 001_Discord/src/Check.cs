using System;

namespace Discord
{
    public class Check
    {
        public static void True(bool condition, string format = null, params object[] args)
        {
            True<CheckingException>(condition, format, args);
        }

        public static void True<TException>(bool condition, string format = null, params object[] args) where TException : Exception
        {
            if (!condition)
            {
                throw (TException)Activator.CreateInstance(typeof(TException), Log.Format(format ?? "Check failed", args));
            }
        }

        public static void False(bool condition, string format = null, params object[] args)
        {
            True<CheckingException>(!condition, format, args);
        }

        public static void False<TException>(bool condition, string format = null, params object[] args) where TException : Exception
        {
            True<TException>(!condition, format, args);
        }

        public static void NotNull(object obj, string format = null, params object[] args)
        {
            True<CheckingException>(!IsNullObject(obj), format, args);
        }

        public static void NotNull<TException>(object obj, string format = null, params object[] args) where TException : Exception
        {
            True<TException>(!IsNullObject(obj), format, args);
        }

        public static void IsNull(object obj, string format = null, params object[] args)
        {
            True<CheckingException>(IsNullObject(obj), format, args);
        }

        // A destroyed engine object counts as null, as the engine's own == does.
        private static bool IsNullObject(object obj)
        {
            var unityObject = obj as UnityEngine.Object;
            return obj == null || (unityObject != null && unityObject == null);
        }
    }
}
