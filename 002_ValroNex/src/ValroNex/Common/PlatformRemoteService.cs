/*
 * Static bridge to native functions linked into the app binary, reached through DllImport of
 * "__Internal". CanMakePayments is the only public member that calls across. It returns false in
 * the Windows editor, so the editor never calls a statically linked symbol. The other public
 * members return fixed values without calling their native counterparts.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using ValroNex.Common;
using UnityEngine;
using Debug = Discord.Log;

namespace ValroNex.Common {
    public static class PlatformRemoteService {


        [DllImport("__Internal")]
        private static extern bool _CanMakePayments();

        /// <summary>
        /// On every other platform, including other editors, the native call is made
        /// unconditionally, so the running build must provide a _CanMakePayments symbol.
        /// </summary>
        public static bool CanMakePayments() {
            if (Application.platform == RuntimePlatform.WindowsEditor) {
                return false;
            }

            return _CanMakePayments();
        }

        [DllImport("__Internal")]
        private static extern ApplicationTarget _GetCurrentTarget();

        public static ApplicationTarget? CurrentTargetId {
            get {
                return null;
            }
        }

        [DllImport("__Internal")]
        private static extern ConnectionType _GetConnectionType();

        public static ConnectionType GetConnectionType() {
            return ConnectionType.Type_3G;
        }

        [DllImport("__Internal")]
        private static extern bool _HasFreeDiskspace();

        public static bool HasFreeDiskSpace {
            get {
                return true;
            }
        }

        [DllImport("__Internal")]
        private static extern void _ShowLoadingWheel(bool show);

        public static void ShowLoadingWheel(bool show) { }

        [DllImport("__Internal")]
        private static extern int _GetFreeDiskspace();

        public static int GetFreeDiskSpace() {
            return 1024;
        }

        [DllImport("__Internal")]
        private static extern bool _SaveSharedImageToGallery(byte[] bytes, int length);

        public static bool SaveSharedImageToGallery(byte[] bytes) {
            Debug.Warning("Saving image to gallery supported for IOS only devices!");
            return false;
        }
    }
}
