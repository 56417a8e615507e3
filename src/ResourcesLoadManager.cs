using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResourcesLoadManager : GeneralObj {
    public const string Platform =
#if UNITY_ANDROID
        "Android";
#elif UNITY_IOS
        "iOS";
#else
        "Android";
#endif
    public static string WWW_URL = string.Format("http://203.0.113.10/PW/res/{0}/", Platform);
    float m_fNextCheckTime = 0f;
    const float m_CheckTimeRange = 0.03125f; //等於1/32秒
    int m_OnLoading = 0; //正在讀取的物件數量
    const int nMaxLoadCount = 8;//限制最大讀取物件
    Dictionary<string, ResourcesLoader.delLoadCallBack> m_LoadingMissions = new Dictionary<string, ResourcesLoader.delLoadCallBack>();
    Dictionary<string, Action<object>> m_APIMissions = new Dictionary<string, Action<object>>();
    void Awake() {
        ResourcesLoader.m_ResourcesLoadManager = this;
    }

    void Update() {
        //從最後檢查時間到現在經過了一段範圍時間以上
        if (Time.realtimeSinceStartup > m_fNextCheckTime) {
            //檢查資源是否載入完畢
            CheckLoad();
            m_fNextCheckTime = Time.realtimeSinceStartup + m_CheckTimeRange;
        }
    }
    void CheckLoad() {
    }
    #region LoadMultiple
    public static void LoadMultipleAsync(string[] Path, Action<UnityEngine.Object[]> CallBack) {
        if (GeneralWnd<GameMainObj>.g_Self != null) {
            GeneralWnd<GameMainObj>.g_Self.StartCoroutine(ResourcesLoadMultipleAsync(Path, CallBack));
        }
    }

    static System.Collections.IEnumerator ResourcesLoadMultipleAsync(string[] Path, Action<UnityEngine.Object[]> CallBack) {
        UnityEngine.Object[] ObjCol = new UnityEngine.Object[Path.Length];
        int CompletNum = 0;
        bool IsNext = false;
        for (int i = 0; i < Path.Length; i++) {
            int tempI = i;
            IsNext = false;
            LoadAsync(Path[tempI], (UnityEngine.Object Obj) => {
                CompletNum++;
                ObjCol[tempI] = Obj;
                IsNext = true;
            });
            /// 考量到版面數量太多有空檔問題，改用等待下一步才執行讀取動作。
            while (!IsNext) {
                yield return new UnityEngine.WaitForEndOfFrame();
            }
        }
        //等待所有物件讀取完畢在 執行回呼。
        while (CompletNum != Path.Length) {
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        if (CallBack != null) {
            CallBack.Invoke(ObjCol);
        }
    }
    #endregion
    public static void LoadAsync(string Path, Action<UnityEngine.Object> CallBack) {
        if (GeneralWnd<GameMainObj>.g_Self != null)
        {
            GeneralWnd<GameMainObj>.g_Self.StartCoroutine(ResourcesLoadAsync(Path, CallBack));
        }
    }
    static System.Collections.IEnumerator ResourcesLoadAsync(string Path, Action<UnityEngine.Object> CallBack)
    {
        ResourceRequest ResourcesRequest = Resources.LoadAsync(Path);
        while (!ResourcesRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (CallBack != null)
        {
            CallBack.Invoke(ResourcesRequest.asset);
        }
    }
    /// <summary>
    /// 取得檔案Bundle的名稱
    /// </summary>
    /// <param name="pFullPathName">絕對的路徑</param>
    /// <returns>檔名</returns>
    public static string GetPackName(string pFullPathName)
    {
        return "BT." + TalvoviaTool.GetName(DEFINE.COUNTRY_VERSION.TW) + "." + pFullPathName.Replace("//", "/").Replace("/", ".")
            + ".unity3d";//根據Build产生路径
    }
  
    /// <summary>
    /// 開始執行讀取
    /// </summary>
    /// <param name="pPath">路徑</param>
    /// <param name="loadCallBack">讀取後回呼</param>
    /// <param name="nVer">版號</param>
    public void ResLoading(string pPath, ResourcesLoader.delLoadCallBack loadCallBack, int nVer)
    {
        bool bAdd = !m_LoadingMissions.ContainsKey(pPath);
        if (bAdd)
        {
            m_LoadingMissions[pPath] = loadCallBack;
        }
        else 
        {//此資料已經Loading！
            m_LoadingMissions[pPath] = (ResourcesLoader.delLoadCallBack)Delegate.Combine(m_LoadingMissions[pPath], loadCallBack);
        }
        
        //確定只啟動一次讀取Manager
        if (bAdd) 
        {
            StartCoroutine(StartLoad(pPath, nVer));
        }
    }
    public void VersionLoading(string pPath, ResourcesLoader.delLoadCallBack loadCallBack) {
        bool bAdd = !m_LoadingMissions.ContainsKey(pPath);
        if (bAdd) {
            m_LoadingMissions[pPath] = loadCallBack;
        }
        else {//此資料已經Loading！
            m_LoadingMissions[pPath] = (ResourcesLoader.delLoadCallBack)Delegate.Combine(m_LoadingMissions[pPath], loadCallBack);
        }

        //確定只啟動一次讀取Manager
        if (bAdd) {
            StartCoroutine(StartLoadVersion(pPath));
        }
    }

    public void GetTexture2D(string pPath, Action<object> loadCallBack) {
        bool bAdd = !m_APIMissions.ContainsKey(pPath);
        if (bAdd) {
            m_APIMissions[pPath] = loadCallBack;
        }
        else {//此資料已經Loading！
            m_APIMissions[pPath] = Delegate.Combine(m_APIMissions[pPath], loadCallBack) as Action<object>;
        }

        //確定只啟動一次讀取Manager
        if (bAdd) {
            StartCoroutine(GetTexture2D(pPath));
        }
    }

    public void API(string pPath, Action<object> loadCallBack) {
        bool bAdd = !m_APIMissions.ContainsKey(pPath);
        if (bAdd) {
            m_APIMissions[pPath] = loadCallBack;
        }
        else {//此資料已經Loading！
            m_APIMissions[pPath] = Delegate.Combine(m_APIMissions[pPath], loadCallBack) as Action<object>;
        }

        //確定只啟動一次讀取Manager
        if (bAdd) {
            StartCoroutine(API(pPath));
        }
    }
    #region API
    public System.Collections.IEnumerator GetTexture2D(string pPath) {
        yield return new WaitForSeconds(0.1f);
        while (m_OnLoading >= nMaxLoadCount) {
            yield return new WaitForSeconds(m_CheckTimeRange);
        }
        ++m_OnLoading;
        
        WWW API = new WWW(pPath);

        while (!API.isDone) {
            yield return API;
        }

        --m_OnLoading;
        if (API.error != null) {
            Action<object> failCallBack = m_APIMissions[pPath];
            m_APIMissions.Remove(pPath);
            if (failCallBack != null) failCallBack(null);
            yield break;
        }
        Action<object> loadCallBack = null;
        m_APIMissions.TryGetValue(pPath, out loadCallBack);
        if (loadCallBack != null) {
                loadCallBack(API.texture);
        }
        m_APIMissions.Remove(pPath);
    }

    public System.Collections.IEnumerator API(string pPath) {
        yield return new WaitForSeconds(0.1f);
        while (m_OnLoading >= nMaxLoadCount) {
            yield return new WaitForSeconds(m_CheckTimeRange);
        }
        ++m_OnLoading;

        WWW API = new WWW(pPath);

        while (!API.isDone) {
            yield return API;
        }

        --m_OnLoading;
        if (API.error != null) {
            Action<object> failCallBack = m_APIMissions[pPath];
            m_APIMissions.Remove(pPath);
            if (failCallBack != null) failCallBack(null);
            yield break;
        }
        Action<object> loadCallBack = null;
        m_APIMissions.TryGetValue(pPath, out loadCallBack);
        if (loadCallBack != null) {
            loadCallBack(API.text);
        }
        m_APIMissions.Remove(pPath);
    }
    #endregion
    /// <summary>
    /// 開始進行下載
    /// </summary>
    /// <param name="pPath"></param>
    public System.Collections.IEnumerator StartLoad(string pPath, int nVer)
    {
        yield return new WaitForSeconds(0.1f);
        //確定此時目前接受同時下載中數量
        while (m_OnLoading >= nMaxLoadCount)
        {
            yield return new WaitForSeconds(m_CheckTimeRange);
        }
        ++m_OnLoading;
        //準備下載
        string path = WWW_URL + GetPackName(pPath) + "?v=" + DateTime.Now.Ticks;
        WWW bundle = WWW.LoadFromCacheOrDownload(path, nVer);
        while (!bundle.isDone)
        {
            yield return bundle;
        }
        --m_OnLoading;
        if (bundle.error != null) {
            System.Console.Write(bundle.error);
            ResourcesLoader.delLoadCallBack failCallBack = m_LoadingMissions[pPath];
            m_LoadingMissions.Remove(pPath);
            if (failCallBack != null) failCallBack(null);
            yield break;
        }

        ResourcesObj aResObj = new ResourcesObj(pPath, nVer, bundle.assetBundle);
        ResourcesLoader.LoadResList[pPath] = aResObj;

        ResourcesLoader.delLoadCallBack loadCallBack = null;
        m_LoadingMissions.TryGetValue(pPath, out loadCallBack);
        if (loadCallBack != null) {
            loadCallBack(aResObj.m_aAsset);
        }
        m_LoadingMissions.Remove(pPath);
    }

    public System.Collections.IEnumerator StartLoadVersion(string pPath) {
        yield return new WaitForSeconds(0.1f);
        //確定此時目前接受同時下載中數量
        while (m_OnLoading >= nMaxLoadCount) {
            yield return new WaitForSeconds(m_CheckTimeRange);
        }
        ++m_OnLoading;
        //準備下載
        string path = WWW_URL + GetPackName(pPath) + "?v=" + DateTime.Now.Ticks;

        WWW bundle = new WWW(path);
        while (!bundle.isDone) {
            yield return bundle;
        }
        --m_OnLoading;
        if (bundle.error != null) {
            ResourcesLoader.delLoadCallBack failCallBack = m_LoadingMissions[pPath];
            m_LoadingMissions.Remove(pPath);
            if (failCallBack != null) failCallBack(null);
            yield break;
        }
        ResourcesObj aResObj = new ResourcesObj(pPath, 0, bundle.assetBundle);
        ResourcesLoader.LoadResList[pPath] = aResObj;
        ResourcesLoader.delLoadCallBack loadCallBack = null;
        m_LoadingMissions.TryGetValue(pPath, out loadCallBack);
        if (loadCallBack != null) {
            loadCallBack(aResObj.m_aAsset);
        }
        m_LoadingMissions.Remove(pPath);
    }
}
