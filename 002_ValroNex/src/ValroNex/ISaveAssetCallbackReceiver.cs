/*
 * Receiver notified through OnSaveAsset when an asset is saved.
 */
namespace ValroNex
{
    public interface ISaveAssetCallbackReceiver
    {
        void OnSaveAsset();
    }
}
