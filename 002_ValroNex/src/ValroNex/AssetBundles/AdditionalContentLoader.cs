/*
 * Loads extra content for a saga level, reporting float progress and a success flag.
 */
using System;

namespace ValroNex.AssetBundles
{
    public interface AdditionalContentLoader
    {
        event Action<float> ProgressChanged;

        void LoadAdditionalContent(int sagaLevel, Action<bool> onReady);
    }
}
