/*
 * Message popup. CreateTipWnd builds the window from a resource path at a given position, copies
 * messages into its text labels, and shows it. It binds the OK target to play a click sound, run
 * the optional callback, and destroy the window. IniTransform places the window at a fixed depth
 * with no rotation and unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipWnd : GeneralWnd<TipWnd>
{
    public GameObject m_OKBtn;
    public GameObject m_OKEvent;

    public Text[] MsgCol = new Text[0];
    public Image[] PicCol = new Image[0];
    public GameObject[] ObjCol = new GameObject[0];



    public static void CreateTipWnd(Transform parent, Vector3 Pos, System.Action CallBack, params string[] Msg)
    {
        CreateTipWnd("ResGUI/Unit/TipWnd", parent, Pos, CallBack, Msg);
    }

    public static void CreateTipWnd(string Path, Transform parent, Vector3 Pos, System.Action CallBack, params string[] Msg)
    {
        TipWnd aWnd = GeneralWnd<TipWnd>.Create(parent, Path, Pos);

        // Fills only as many labels as both arrays allow. With 3 labels and 2 messages, labels 0
        // and 1 are set, the third keeps its prefab text, and extra messages are dropped.
        for (int i = 0; i < aWnd.MsgCol.Length && i < Msg.Length; i++)
        {
            aWnd.MsgCol[i].text = Msg[i];
        }

        aWnd.ObjShow(true);

        // The click handler is attached to m_OKEvent, not m_OKBtn.
        UIEventListener.Get(aWnd.m_OKEvent).onClick = delegate ()
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (CallBack != null)
            {
                CallBack();
            }

            GeneralWnd<TipWnd>.DestroyWnd();
        };
    }

    public void SetBgWH()
    {
    }

    protected override void Ini()
    {
        base.Ini();
        SetBgWH();
    }


    protected override void IniTransform()
    {
        transform.localPosition = new Vector3(0, 0, -2600);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }
}
