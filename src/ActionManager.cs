/*
 * Tweens one Transform's local position, rotation or scale from its current value to To over
 * Duration seconds in a coroutine. When the tween ends, it sets Animator bool parameters and
 * starts the Next manager, so several components can chain into a sequence. A chain starts from
 * Run, or from Start when IsEnableAtStart is set. A Next whose Target field is empty needs its own
 * Start to have filled Target in before Run reaches it.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 動作管理器, 可設定指定動作於結束時自動再播放下一段動作
/// </summary>
public class ActionManager : MonoBehaviour {
    public enum ActionTypeEnum {
        Position,
        Rotation,
        Scale
    }

    [Header("作用目標 若不填入就是自身")]
    public Transform Target;

    [Header("要控制的Animator")]
    public Animator Animator;

    [Header("Animator要設為True的參數 動作結束時執行")]
    public string[] SetActionName;

    [Header("Animator要設為False的參數 動作結束時執行")]
    public string[] SetCancelActionName;

    [Header("動作結束時要執行的下一個腳本")]
    public ActionManager Next;

    [Header("行動類型")]
    public ActionTypeEnum ActionType;

    [Header("參數")]
    public Vector3 To;

    [Header("時間")]
    public float Duration;

    [Header("是否直接啟動")]
    public bool IsEnableAtStart;


    [Header("作用時是否播放音效")]
    public bool IsSound;

    [Header("音效名稱")]
    public string SoundPath;
    // Use this for initialization
    public void Start () {
        // Falling back here means an empty Target field animates the object this component sits
        // on.
        if (Target == null) {
			Target = transform;
		}
        if (IsEnableAtStart) {
            Run();
        }
    }

    /// <summary>
    /// All SetActionName entries go true before all SetCancelActionName entries go false, so a name
    /// in both lists ends false.
    /// </summary>
    public void SetAction() {
        foreach (var Name in SetActionName) {
            Animator.SetBool(Name, true);
        }
        foreach (var Name in SetCancelActionName) {
            Animator.SetBool(Name, false);
        }
    }

    public void Run() {
        StartCoroutine(RunAction());
    }
    System.Collections.IEnumerator RunAction() {
        if (IsSound) {
            GeneralWnd<AudioManager>.g_Self.PlaySound(SoundPath);
        }
        // Each case captures the start value once, then each frame sets Factor to elapsed time
        // divided by Duration, which Vector3.Lerp clamps to 1. Example: Duration 0.5 at 60 fps
        // reaches Factor 1 on about the 30th frame; with Duration 0 the first frame snaps to To
        // and ends.
        switch (ActionType) {
            case ActionTypeEnum.Position: {
                    Vector3 From = Target.transform.localPosition;
                    float ElapsedTime = 0;

                    while (true) {
                        ElapsedTime += Time.deltaTime;
                        float Factor = ElapsedTime / Duration;
                        Target.transform.localPosition = Vector3.Lerp(From, To, Factor);
                        // The check follows the write, so the value written last before exit is
                        // the clamped end value To.
                        if (Factor >= 1)
                            break;
                        yield return new WaitForEndOfFrame();
                    }
                }
                break;
            case ActionTypeEnum.Rotation: {
                    Vector3 From = Target.transform.localEulerAngles;
                    float ElapsedTime = 0;

                    while (true) {
                        ElapsedTime += Time.deltaTime;
                        float Factor = ElapsedTime / Duration;
                        // Euler angles are interpolated per component as plain numbers, so going
                        // from 350 to 10 degrees sweeps back through 180.
                        Target.transform.localEulerAngles = Vector3.Lerp(From, To, Factor);
                        if (Factor >= 1)
                            break;
                        yield return new WaitForEndOfFrame();
                    }
                }
                break;
            case ActionTypeEnum.Scale: {
                    Vector3 From = Target.transform.localScale;
                    float ElapsedTime = 0;

                    while (true) {
                        ElapsedTime += Time.deltaTime;
                        float Factor = ElapsedTime / Duration;
                        Target.transform.localScale = Vector3.Lerp(From, To, Factor);
                        if (Factor >= 1)
                            break;
                        yield return new WaitForEndOfFrame();
                    }
                }
                break;
        }
        // This runs only after the tween loop exits, so parameters flip and Next starts once
        // Target has reached To.
        SetAction();
        if (Next != null) {
            Next.Run();
        }
    }
}
