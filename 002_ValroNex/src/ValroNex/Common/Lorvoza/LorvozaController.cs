/*
 * Adapts the lorvoza reporting, rave and manager objects to the game's GameReporter and
 * LorvozaGeneral interfaces, with each method passing its arguments to a single call. A
 * memory-warning handler forces a garbage collection, and the remaining methods open support,
 * terms, privacy or arbitrary pages in an in-app browser.
 */
using System;
using Discord;
using ValroNex.Common.Lorvoza;


namespace ValroNex.Common.Lorvoza
{
    /// <summary>
    /// The attribute gives Game scope and lists both interfaces that the class implements.
    /// </summary>
    [InjectableObject(InjectableScope.Game, typeof(GameReporter), typeof(LorvozaGeneral))]
    public class LorvozaController : GameReporter, LorvozaGeneral, UnityDI.IDependent
    {
        static int RaveIDBufferSize = 33;
        static string IOS_URL = "https://itunes.apple.com/app/id1226109552";

        #region GameReporter implementation

        public void LogEvent(
            string name,
            long _value,
            long level,
            string details1,
            string details2,
            string details3,
            string additionalDetails)
        {
            // All seven values go straight to the reporting object's serialized custom event.
            lorvozaGameReporting.logCustomEventSerialized(name, _value, level, details1, details2, details3, additionalDetails);
        }

        public void LogCustomPlacement(string placement)
        {
            lorvozaGameReporting.logCustomPlacement(placement);
        }

        /// <summary>
        /// Read from the rave object on every access; nothing is cached.
        /// </summary>
        public string currentRaveId
        {
            get
            {
                string result = string.Empty;
                result = lorvozaRave.currentRaveId ();
                return result;
            }
        }

        #endregion

        public void OnInjected()
        {
        }

        #region LorvozaGeneral handlers

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
        public void notification_memory_warning(string notification)
        {
            Log.Info("notification_memory_warning:{0}", notification);
            // Forces a full garbage collection each time a memory-warning notification arrives,
            // after logging its payload.
            GC.Collect();
        }

        #endregion

        #region LorvozaManager

        /*
         * Helper functions for LorvozaManager (lorvozaManager.[method];)
         * Please refer to the reference guide in the SDK for more information
         */
        #region showSupport

        /**
         *  Shows Default Support web site
         */
        public void ShowSupport()
        {
            lorvozaManager.showSupport();
        }

        #endregion

        #region showTerms

        /**
         *  Shows Default Terms of Service
         */
        public void ShowTerms()
        {
            lorvozaManager.showTerms();
        }

        #endregion

        #region showPrivacy

        /**
         *  Shows Default Privacy Policy
         */
        public void ShowPrivacy()
        {
            lorvozaManager.showPrivacy();
        }

        #endregion

        #region showUrl

        /**
         *  Shows provided url in in-app browser
         *  url - string containing a web url you would like to display
         */
        public void OpenUrl(string url)
        {
            lorvozaManager.showWebBrowser(url);
        }

        /// <summary>
        /// Each call opens the fixed store page in the in-app browser through OpenUrl.
        /// </summary>
        public void Update()
        {
            OpenUrl(IOS_URL);
        }

        #endregion

        #endregion
    }
}
