/*
 * Invocation helpers for Action delegates: TryInvoke calls the delegate only when it is non-null,
 * and SafeInvoke also catches any exception thrown by it.
 */
using System;
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class ActionExtension
    {
        public static void TryInvoke(this Action action)
        {
            if (action != null)
                action();
        }

        public static void TryInvoke<T>(this Action<T> action, T param)
        {
            if (action != null)
                action(param);
        }

        public static void TryInvoke<T1, T2>(this Action<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
                action(param1, param2);
        }

        public static void TryInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            if (action != null)
                action(param1, param2, param3);
        }

        public static void SafeInvoke(this Action action)
        {
            try
            {
                TryInvoke(action);
            }
            catch (Exception e)
            {
                // Only the message is logged, and as a warning, so the stack trace is lost.
                // ExceptionListener reacts only to LogType.Exception and so does not crash the
                // app.
                Debug.LogWarning(e.Message);
            }
        }
    }
}
