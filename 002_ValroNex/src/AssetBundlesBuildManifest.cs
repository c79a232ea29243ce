/// <summary>
/// Plain data holder: two string arrays and two path strings, no behaviour.
/// </summary>
public class AssetBundlesBuildManifest
{
    public string[] excludedFolders;
    public string[] excludedMeta;
    public string toServerPath;
    public string toBuildPath;
}
