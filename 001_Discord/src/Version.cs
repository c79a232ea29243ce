/*
 * On injection, sends the client's configured version to the server and stores the server's
 * version and outdated flags when onVersion arrives. Core is handed a lambda over the loaded flag,
 * so its readiness waits for that answer. In silence mode the flag starts true and Core does not
 * wait at all.
 */
using System;
using UnityDI;
using UnityEngine;

namespace Discord
{
    public class VersionArguments
    {
        public string clientVersion;
        public string serverVersion;
        public bool newVersionAvailable;
        public bool versionOutdated;
    }

    // Asks the server for its version and whether this client is up to date; the Core starts once answered.
    [InjectableObject(InjectableScope.Singleton)]
    [RPCComponent(componentName, typeof(Version))]
    public class Version : IDependent
    {
        [Serializable]
        public class Config
        {
            [SerializeField]
            private string currentVersion;

            public string CurrentVersion
            {
                get { return currentVersion; }
            }
        }

        private const string componentName = "version";

        [Dependency]
        protected Core core;
        [Dependency]
        protected IRpcClient rpc;
        [Dependency]
        protected Discord.Config config;

        private bool loaded;

        public string ServerVersion { get; private set; }
        public bool NewVersionAvailable { get; private set; }
        public bool VersionOutdated { get; private set; }

        public event Action LoadingComplete;

        public void OnInjected()
        {
            loaded = rpc.SilenceMode;
            // The lambda reads the field each time it is checked, so setting loaded later in
            // onVersion is what releases Core.
            core.WatchForReadiness(() => loaded);
            rpc.Send(new Invocation(componentName, "getVersion", new VersionArguments { clientVersion = config.Version.CurrentVersion }));
        }

        public void onVersion(VersionArguments arguments)
        {
            ServerVersion = arguments.serverVersion;
            NewVersionAvailable = arguments.newVersionAvailable;
            VersionOutdated = arguments.versionOutdated;
            // The flag is set before LoadingComplete fires, so a handler that checks Core's
            // readiness already sees this component as loaded.
            loaded = true;
            if (LoadingComplete != null)
            {
                LoadingComplete();
            }
        }
    }
}
