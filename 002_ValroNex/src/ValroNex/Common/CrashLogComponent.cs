/*
 * Sends crash log text to a remote component over the injected RPC client and reports the outcome
 * through a one-shot callback, fired on the client's next heartbeat result.
 */
using System;
using Discord;
using UnityDI;

namespace ValroNex.Common {
    
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] {typeof(LogSender)}, null)]
    public class CrashLogComponent : LogSender, IDependent {

        public class PutLogArguments {

            public string log;
        }

        [Dependency] protected IRpcClient rpc;
        private static string putLogMethod = "putLog";
        private static string componentId = "crashLog";

        private Action<bool> logsSended;

        public CrashLogComponent() {
            logsSended = (a) => { };
        }

        // Only one callback is held: a second call before the heartbeat replaces the first, and
        // the no-op reset after firing keeps later heartbeats from reporting again.
        public void SendLog(string text, Action<bool> onComplete) {
            logsSended = onComplete;
            var logArguments = new PutLogArguments {log = text};
            rpc.SendImmediately(new Invocation(componentId, putLogMethod, logArguments));
        }

        private void OnHeartBeatSent(bool success) {
            logsSended(success);
            logsSended = a => { };
        }

        public void OnInjected() {
            rpc.OnHeartBeatSent += OnHeartBeatSent;
        }
    }
}
