/*
 * Holds an in-memory asset bundle and the reference count the manager keeps for it; OnUnload
 * unloads the bundle, keeping taken assets, and raises the unload event.
 */
using UnityEngine;

namespace renrivel
{
public class NBLoadedAssetBundle
{
    public NBLoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 1;
    }

    internal event System.Action unload;

    internal void OnUnload()
    {
        m_AssetBundle.Unload(false);
        if (unload != null)
            unload();
    }

    public AssetBundle m_AssetBundle;
    public int m_ReferencedCount;
}
}
