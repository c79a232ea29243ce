/*
 * Callbacks for a bundle path: loading started, loading failed, and loading succeeded with a float
 * time.
 */
namespace ValroNex.AssetBundles
{
    public interface AssetBundleLoadingCallback
    {
        void OnLoadingStarted(string bundlePath);
        void OnLoadingFailed(string bundlePath);
        void OnLoadingSuccessful(string bundlePath, float time);
    }
}
