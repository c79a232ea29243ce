using UnityEngine;

namespace Discord
{
    public static class Log
    {
        public static void Info(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        public static string Format(string format, params object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
