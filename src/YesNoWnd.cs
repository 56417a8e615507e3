/*
 * Two-button confirmation window: Create instantiates the prefab under a parent, defaulting to
 * GameMainObj, sets the message and makes each button close the window before running its action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoWnd : GeneralWnd<YesNoWnd>
{
    public GameObject NoBtn;
    public GameObject YesBtn;
    public Text Msg;

    public static void Create(string pMessage, Action YesEvent, Action NoEvent,
        Transform Parent = null, string Path = "ResGUI/Unit/YesNoWnd")
    {
        if (Parent == null)
        {
            Parent = GeneralWnd<GameMainObj>.g_Self.transform;
        }
        var aWnd = Create(Parent, Path, Vector3.zero);
        aWnd.Msg.text = pMessage;
        // DestroyWnd runs before the action, so an action may open a new window of this type; a
        // null action just closes the window.
        UIEventListener.Get(aWnd.YesBtn).onClick = delegate { DestroyWnd(); if (YesEvent != null) YesEvent(); };
        UIEventListener.Get(aWnd.NoBtn).onClick = delegate { DestroyWnd(); if (NoEvent != null) NoEvent(); };
        aWnd.ObjShow(true);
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
        // IniTransform places the window at a fixed local depth of -2600 with no rotation and unit
        // scale.
        transform.localPosition = new Vector3(0,0, -2600);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }
}
