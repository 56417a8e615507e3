using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static front for ResourcesLoadManager, whose Awake sets m_ResourcesLoadManager.
/// </summary>
public static class ResourcesLoader
{
    public static ResourcesLoadManager m_ResourcesLoadManager;
    /// <summary>
    /// Keyed by path and filled after a bundle download succeeds.
    /// </summary>
    public static Dictionary<string, ResourcesObj> LoadResList = new Dictionary<string, ResourcesObj>();
    public delegate void delLoadCallBack(UnityEngine.Object aObj);
    public const string m_XMLPath = "setting/";
    public const string m_VersionPath = "version/";
    public const string m_ConnectionPath = "connection/";
    public const string m_GUIPath = "ResGUI/";
    #region API
    public static void API(string pPath, System.Action<object> loadCallBack) {
        // Requires a manager in the scene, since there is no null check here.
        m_ResourcesLoadManager.API(pPath, loadCallBack);
    }

    public static void GetTexture2D(string pFBUID, System.Action<object> loadCallBack) {
        string pPath = string.Format("https://graph.facebook.com/{0}/picture", pFBUID);
        m_ResourcesLoadManager.GetTexture2D(pPath, loadCallBack);
    }
    #endregion

    #region Version Loader
    /// <summary>
    /// 讀取記錄檔
    /// </summary>
    /// <param name="pPath">檔案路徑</param>
    /// <param name="loadCallBack">讀取後回呼</param>
    public static void LoadVersion(string pPath, delLoadCallBack loadCallBack) {
        //是否有已經載入過
        Object aObj = Resources.Load(pPath);
        // A Resources hit calls back synchronously before returning. A download calls back later,
        // with null on failure, and gives no callback when there is no manager.
        if (aObj != null) {
            loadCallBack(aObj);
            return;
        }
        // Not in Resources: download its bundle, when the scene has a loader.
        if (m_ResourcesLoadManager != null)
            m_ResourcesLoadManager.VersionLoading(pPath, loadCallBack);
    }
    #endregion
    #region Load
    /// <summary>
    /// 讀取檔案, 如果有已經讀取過者就回呼。
    /// </summary>
    /// <param name="pPath">檔案路徑</param>
    /// <param name="loadCallBack">讀取後回呼</param>
    public static void Load(string pPath, delLoadCallBack loadCallBack)
    {
        //控制版本
        int nVer = -1;

        //更新指定版本！
        nVer = GameDataReader._VERSION_.GetVer(pPath);

        //透過Resoucres讀取檔案
        Object aObj = Resources.Load(pPath);

        //是否有已經載入過
        if (aObj != null)
        {
            // The version from GameDataReader is only used if the bundle has to be downloaded.
            loadCallBack(aObj);
            return;
        }
        // Not in Resources: download its bundle, when the scene has a loader.
        if (m_ResourcesLoadManager != null)
            m_ResourcesLoadManager.ResLoading(pPath, loadCallBack, nVer);
    }
    #endregion
}
