/*
 * Relays login status messages to a single static callback. Initialize creates a persistent object
 * named RaveCallbackHandler that carries this component, so that object outlives scene changes. It
 * then runs onComplete at once. OnRaveStatusChanged matches the start of each message against the
 * LoginStatus names.
 */
using System;
using UnityEngine;

namespace ValroNex
{
    public class RaveSocial : MonoBehaviour
    {
        public enum LoginStatus
        {
            RaveLoggedIn,
            RaveLoggedOut,
            RaveError
        }

        /// <summary>
        /// Static and shared by all instances; a new SetLoginStatusCallback replaces the old one.
        /// </summary>
        private static Action<LoginStatus, string> loginStatusCallback;

        public static void Initialize(Action onComplete)
        {
            GameObject gameObject = new GameObject("RaveCallbackHandler");
            gameObject.AddComponent<RaveSocial>();
            MonoBehaviour.DontDestroyOnLoad(gameObject);

            if (onComplete != null)
                onComplete();
        }

        public void OnRaveStatusChanged(string message)
        {
            Debug.LogFormat("Rave status changed {0}", message);

            // Messages that arrive before a callback is set are only logged.
            if (loginStatusCallback == null)
                return;

            if (message.StartsWith(LoginStatus.RaveLoggedIn.ToString()))
                loginStatusCallback(LoginStatus.RaveLoggedIn, null);

            if (message.StartsWith(LoginStatus.RaveLoggedOut.ToString()))
                loginStatusCallback(LoginStatus.RaveLoggedOut, null);

            if (message.StartsWith(LoginStatus.RaveError.ToString()))
            {
                // An error message is expected as "RaveError|detail": "RaveError|timeout" passes
                // "timeout". Without a '|', reading index 1 throws.
                string[] messageParts = message.Split('|');

                loginStatusCallback(LoginStatus.RaveError, messageParts[1]);
            }
        }

        public static void SetLoginStatusCallback(Action<LoginStatus, string> newLoginStatusCallback)
        {
            loginStatusCallback = newLoginStatusCallback;
        }
    }
}
