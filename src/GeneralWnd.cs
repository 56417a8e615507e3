/*
 * Gives each window type V one static instance. Awake records the component in g_Self and
 * registers it in MainScreen.AllWndCol. Create builds the window only while g_Self is null, and
 * DestroySelf clears g_Self so that a later Create builds a fresh one.
 */
using UnityEngine;
using System;


public class GeneralWnd<V> : GeneralObj where V : GeneralWnd<V>
{
    public static V g_Self;

    // Constructors
    public GeneralWnd() { }
    protected virtual void Awake()
    {		
		g_Self = this.GetComponent<V>();	
		MainScreen.AllWndCol.Add(this);	
	}
	public static void DestroyWnd(){
		if(g_Self != null){
			g_Self.DestroySelf();
		}
	}
	public override void DestroySelf()
	{
		// Clearing before the base destroy lets DestroyWnd and Create treat the window as gone
		// straight away.
		g_Self = null;
		base.DestroySelf();
	}

    public static V Create(Transform parent, string pPath)
    {
        if (g_Self == null)
        {
            g_Self = CreateObj<V>(parent, pPath);
        }
        return g_Self;
    }
    public static V Create(Transform parent, string pPath, Vector3 vPos)
    {
        if (g_Self == null)
        {
            g_Self = CreateObj<V>(parent, pPath, vPos);
        }
        return g_Self;
    }
    public static V Create(Transform parent, UnityEngine.Object obj)
    {
        if (g_Self == null)
        {
            g_Self = CreateObj<V>(parent, obj);
        }
        return g_Self;
    }
    public static V Create(Transform parent, UnityEngine.Object obj, Vector3 vPos)
    {
        if (g_Self == null)
        {
            g_Self = CreateObj<V>(parent, obj, vPos);
        }
        return g_Self;
    }
}
