/*
 * Watches Unity's log for exceptions and, outside developer mode, ends the app with a forced
 * crash. Before BuildUp has injected the dependencies it crashes at once. After that, it exports
 * the debug console log to a file, sends the text through LogSender on a coroutine run by Core,
 * and crashes when the send reports back.
 */
using System.Collections;
using System.IO;
using Discord;
using ValroNex.Common;
using Opencoding.Console;
using UnityEngine;
using UnityDI;

namespace ValroNex.App
{
    public class ExceptionListener
    {
        private static ExceptionListener instance;

        public static ExceptionListener Instance
        {
            // Created on first access. The constructor is what subscribes to the log, so calling
            // WarmUp through Instance is enough to start listening.
            get { return instance ?? (instance = new ExceptionListener()); }
        }

        [Dependency]
        protected LogSender logSender;
        [Dependency]
        protected Core core;

        private readonly bool enabled;
        private bool wasBuiltUp;

        private ExceptionListener()
        {
            Application.logMessageReceived += OnLogReceived;
            var targetId = PlatformRemoteService.CurrentTargetId;
            // Loads the Resources asset "config", or "config_" plus the target id when one exists;
            // developerMode in that config turns the listener off.
            var resourcePath = targetId == null ? "config" : string.Format("config_{0}", targetId);
            var config = Resources.Load<Config>(resourcePath);
            enabled = !config.developerMode;
        }

        public void BuildUp()
        {
            Core.BuildUp(this);
            wasBuiltUp = true;
        }

        private void OnLogReceived(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Exception is handled; messages logged as errors, asserts or warnings
            // pass through.
            if(type != LogType.Exception || !enabled) return;
            if (wasBuiltUp)
            {
                core.StartCoroutine(ExportLogAndSend());
            }
            else
            {
                CrashApp();
            }
        }

        private IEnumerator ExportLogAndSend()
        {
            string tempLogPath = Application.persistentDataPath + "/tmplog.html";
            if (File.Exists(tempLogPath))
                File.Delete(tempLogPath);

            DebugConsole.Instance.ExportLog(tempLogPath, false);

            // The exported file is read back one second after ExportLog is called.
            yield return new WaitForSeconds(1.0f);

            var exportedLog = File.ReadAllText(tempLogPath);

            logSender.SendLog(exportedLog, (success) =>
            {
                Log.Info("Sending log {0}", success ? "successful" : "failed");
                // The crash follows whether or not the send succeeded.
                CrashApp();
            });
        }

        private void CrashApp()
        {
            Application.ForceCrash(0);
        }

        public void WarmUp()
        {
            Debug.Log("warming up exception listener");
        }
    }
}
