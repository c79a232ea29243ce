using UnityDI;
using UnityEngine;

namespace Discord
{
    // The framework's settings asset, loaded from Resources by Core.ConfigName.
    public class Config : ScriptableObject
    {
        [SerializeField]
        private AssetBundleLoader.Config assetBundleLoader = new AssetBundleLoader.Config();
        [SerializeField]
        private Version.Config version = new Version.Config();
        [SerializeField]
        private RpcClient.Config rpc = new RpcClient.Config();

        public AssetBundleLoader.Config AssetBundleLoader
        {
            get { return assetBundleLoader; }
        }

        public Version.Config Version
        {
            get { return version; }
        }

        public RpcClient.Config Rpc
        {
            get { return rpc; }
        }

        public virtual void RegisterIn(Container container)
        {
            container.RegisterInstance<Config>(this);
        }
    }
}
