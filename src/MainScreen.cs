/*
 * Runs screen transitions between GeneralWnd windows. ChangeWnd closes the Animator's Open state,
 * runs the caller's callbacks around reopening it, and CloseWnd clears every window in the static
 * AllWndCol and unloads unused assets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 載入動畫控制、切換
/// </summary>
public class MainScreen : GeneralWnd<MainScreen>
{
    public Animator Animator;
    public const string AnimatorControlString = "Open";
    public static List<GeneralObj> AllWndCol = new List<GeneralObj>();
    /// <summary>
    /// Sets g_Self directly so the static methods can reach the Animator.
    /// </summary>
    protected override void Awake()
    {
        g_Self = this;
    }

    /// <summary>
    /// CallBack1 is invoked in both branches and so must be non-null; CallBack2 is optional. With
    /// the effect, Open is set false, CallBack1 runs after 0.8 s, Open is set true with WindowPop
    /// 0.2 s later, and CallBack2 runs 0.2 s after that, 1.2 s in all.
    /// </summary>
    public static void ChangeWnd(System.Action CallBack1, System.Action CallBack2 = null, bool UseEffect = true)
    {
        if (UseEffect)
        {
            g_Self.Animator.SetBool(AnimatorControlString, false);
            Countdown.Set(g_Self.gameObject, 0.8f, delegate
            {
                CallBack1();
                Countdown.Set(g_Self.gameObject, 0.2f, delegate
                {
                    g_Self.Animator.SetBool(AnimatorControlString, true);
                    GeneralWnd<AudioManager>.g_Self.PlaySound("WindowPop");
                    Countdown.Set(g_Self.gameObject, 0.2f, delegate
                    {
                        if (CallBack2 != null)
                        {
                            CallBack2();
                        }
                    });
                });
            });
        }
        else
        {
            // Without the effect, CallBack1, the sound and CallBack2 run at once, in that order.
            CallBack1();
            GeneralWnd<AudioManager>.g_Self.PlaySound("WindowPop");
            if (CallBack2 != null)
            {
                CallBack2();
            }
        }
    }

    public static void CloseWnd()
    {
        // Windows in AllWndCol are cleared first so their assets can be released by
        // UnloadUnusedAssets.
        TalvoviaTool.ClearObj(AllWndCol);
        Resources.UnloadUnusedAssets();
    }
}
