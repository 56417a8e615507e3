/*
 * Plain record of a loaded bundle: its request path, version number and AssetBundle.
 */
using UnityEngine;

public class ResourcesObj {
    public string m_pUrl;
    public int m_nVer;
    public AssetBundle m_aAsset;

    public ResourcesObj(string pUrl, int nVer, AssetBundle aAsset) {
        m_pUrl = pUrl;
        m_nVer = nVer;
        m_aAsset = aAsset;
    }

}
