/*
 * Resolves an asset name to its bundle name through bundleLink, then a bundle name to its
 * BundleData through bundle, so a full lookup calls GetBundleName and then GetBundleData. It also
 * holds opening-movie details and named lists of audio and voice entries.
 */
using System.Collections.Generic;

public class AssetVersion
{
    public string movieOpening;
    public int movieOpeningSize;
    public Dictionary<string, BundleData> bundle = new Dictionary<string, BundleData>();
    public Dictionary<string, string> bundleLink = new Dictionary<string, string>();
    public List<string> lobbyAudioList = new List<string>();
    public List<string> gamePlayAudioList = new List<string>();         
    public List<string> storyAudioList = new List<string>();
    public List<string> champAudioList = new List<string>();
    public List<string> guild1AudioList = new List<string>();
    public List<string> bossCommonAudioList = new List<string>();
    public List<string> bossAAudioList = new List<string>();
    public List<string> bossBAudioList = new List<string>();
    public List<string> bossCAudioList = new List<string>();
    public List<string> bossDAudioList = new List<string>();
    public List<string> bossEAudioList = new List<string>();
    public List<string> bossFAudioList = new List<string>();
    public List<string> voices = new List<string>();

    public bool IsAssetBundle(string assetName)
    {
        if(bundleLink.ContainsKey(assetName)) return true;
        return false;
    }

    /// <summary>
    /// An asset with no link yields string.Empty rather than null.
    /// </summary>
    public string GetBundleName(string assetName)
    {
        if (bundleLink.ContainsKey(assetName))
        {
            return bundleLink[assetName];
        }

        return string.Empty;
    }

    /// <summary>
    /// An unknown bundle name returns null, so callers must check the result. A null name throws
    /// from Dictionary.ContainsKey.
    /// </summary>
    public BundleData GetBundleData(string bundleName)
    {
        if (bundle.ContainsKey(bundleName))
        {
            return bundle[bundleName];
        }

        return null;
    }
}
