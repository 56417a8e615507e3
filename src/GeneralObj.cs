/*
 * Base component for scene objects and windows. It caches its transform, gameObject, Renderer and
 * AudioSource, and fills localized Text labels once. Showing runs one-time Ini and then
 * RefreshObj, hiding runs CloseObj, and either way the object's active state is then toggled.
 * CreateObj instantiates a prefab, parents and places it, and returns it inactive, so the caller
 * decides when ObjShow(true) starts that cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GeneralObj : MonoBehaviour {
    protected bool m_bIni;

    private Transform m_transform;
    /// <summary>
    /// These new properties hide the inherited ones only when accessed through a GeneralObj-typed
    /// reference; the first read caches the value.
    /// </summary>
    public new Transform transform {
        get {
            if (m_transform == null) {
                m_transform = base.transform;
            }
            return m_transform;
        }
    }

    private GameObject m_gameObject;
    public new GameObject gameObject {
        get {
            if (m_gameObject == null) {
                m_gameObject = base.gameObject;
            }
            return m_gameObject;
        }
    }

    private Renderer m_renderer;
    public new Renderer renderer {
        get {
            if (m_renderer == null) {
                m_renderer = GetComponent<Renderer>();
            }
            return m_renderer;
        }
    }

    protected AudioSource m_audio;
    public new AudioSource audio {
        get {
            if (m_audio == null) {
                m_audio = GetComponent<AudioSource>();
            }
            return m_audio;
        }
    }

    /// <summary>
    /// Parallel arrays: TextCol[i] receives the string whose id is StringCol[i], so StringCol needs
    /// at least as many entries as TextCol.
    /// </summary>
    public Text[] TextCol = new Text[0];
    public int[] StringCol = new int[0];
    
    // Use this for initialization
    void Start() {
        ObjShow(true);
    }

    public virtual void DestroySelf() {
        ObjShow(false);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Ini, RefreshObj and CloseObj run before SetActive, so overrides see the object still in its
    /// previous active state.
    /// </summary>
    public virtual void ObjShow(bool bShow) {
        if (bShow) {
            if (!m_bIni) {
                Ini();
                m_bIni = true;
            }
            RefreshObj();
        }
        else {
            CloseObj();
        }
        gameObject.SetActive(bShow);
    }

    protected virtual void Ini() {
        for (int i = 0; i < TextCol.Length; i++) {
            TextCol[i].text = GameDataReader._STRINGDATA_.GetString((uint)StringCol[i]);
        }
    }

    /// <summary>
    /// 當物件被打開時執行
    /// </summary>
    protected virtual void RefreshObj() {

    }

    /// <summary>
    /// 當物件被關閉時執行
    /// </summary>
    protected virtual void CloseObj() {

    }
    /// <summary>
    /// 更新物件內容
    /// </summary>
    public virtual void Refresh() {

    }

    protected virtual void IniTransform() {
        TalvoviaTool.GameObjectIni(this);
    }

    protected virtual void IniTransform(Vector3 vPos) {
        TalvoviaTool.GameObjectIni(this, vPos);
    }

    public static V CreateObj<V>(Transform parent,string pPath) where V : GeneralObj {
        return CreateObj<V>(parent, pPath, null);
    }

    public static V CreateObj<V>(Transform parent, string pPath, Vector3? vPos) where V : GeneralObj {
        V aObj = ((GameObject)GameObject.Instantiate(Resources.Load(pPath))).GetComponent<V>();
        aObj.transform.SetParent(parent);

        if (vPos != null) {
            aObj.IniTransform((Vector3)vPos);
        }
        else {
            aObj.IniTransform();
        }

        aObj.gameObject.SetActive(false);
        return aObj;
    }
    

    public static V CreateObj<V>(Transform parent, UnityEngine.Object obj) where V : GeneralObj {
        return CreateObj<V>(parent, obj, null);
    }

    public static V CreateObj<V>(Transform parent, UnityEngine.Object obj,Vector3? vPos) where V : GeneralObj {
        // The as cast yields a V only when obj is itself a V component; a GameObject passed here
        // gives null.
        V aObj = GameObject.Instantiate(obj) as V;
        aObj.transform.SetParent(parent);
        if (vPos != null) {
            aObj.IniTransform((Vector3)vPos);
        }
        else {
            aObj.IniTransform();
        }
        aObj.gameObject.SetActive(false);
        return aObj;
    }

    public virtual void PlaySound(AudioClip ac)  {
        GeneralWnd<AudioManager>.g_Self.PlaySound(ac);
    }

    public virtual void PlayBGM(AudioClip ac) {
        GeneralWnd<AudioManager>.g_Self.PlayBGM(ac);
    }

}
