/*
 * Runs a one-time reward wheel. A click starts a coroutine that first picks the reward index by
 * weight, then spins the wheel until it stops near that index's angle. It then adds the coins,
 * stamps the last gift time and saves the account. A coin effect flies to MainWnd's coin text and
 * the number counts up. After that, MainWnd's spin button and this window are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BT;
using UnityEngine;
using UnityEngine.UI;

public class SpinWnd : GeneralObj
{

    public GameObject RewardObj, SpinBtn, RotateObj;
    public Text RewardCoin;
    public int[] CoinNum, CoinProb;
    /// <summary>
    /// Six wheel angles, 60 degrees apart. Index i of CoinNum and CoinProb maps to EulerSet[i], so
    /// the picked index must stay below six.
    /// </summary>
    private Vector3[] EulerSet = new Vector3[]
        { new Vector3(0, 0, 0), new Vector3(0, 0, 60), new Vector3(0, 0, 120),
        new Vector3(0, 0, 180), new Vector3(0, 0, 240), new Vector3(0, 0, 300) };

    [Header("旋轉最小時間")]
    public float RotateTimeMin = 2;
    [Header("旋轉最大時間")]
    public float RotateTimeMax = 5;

    protected override void Ini()
    {
        base.Ini();
        // Captured by the click closure, so the wheel can only be spun once per Ini.
        bool IsClick = false;
        UIEventListener.Get(SpinBtn).onClick = () =>
        {
            if (IsClick)
                return;
            IsClick = true;
            GeneralWnd<AudioManager>.g_Self.PlaySound("Spinning");
            StartCoroutine(Rotate());
        };
    }

    private IEnumerator Rotate()
    {
        float time = Utility.GetRandomFloat(RotateTimeMin, RotateTimeMax);

        float t = time;
        int RewardIndex = Utility.GetRandomIndex(CoinProb.ToList(), false, 1)[0];
        float TargetZ = EulerSet[RewardIndex].z;

        // A jitter of up to 24 degrees either way keeps the stop inside its 60-degree slot. For
        // example, index 0 with jitter -10 gives -10, which wraps to 350 to match the 0 to 360
        // range of localEulerAngles.
        float Jitter = Utility.GetRandomFloat(-24f, 24f);

        TargetZ += Jitter;
        if (TargetZ < 0)
            TargetZ += 360;

        while (t > 0)
        {
            t -= Time.deltaTime;
            if (t < 0)
                t = 0;

            // The step eases from 20 degrees at the start (t / time = 1) down to 3 at the end. It
            // is a step per frame, not scaled by deltaTime.
            RotateObj.transform.localEulerAngles -= new Vector3(0, 0, TalvoviaTool.Lerp(3, 20, t / time));
            yield return new WaitForEndOfFrame();
        }

        while (true)
        {
            RotateObj.transform.localEulerAngles -= new Vector3(0, 0, 2f);

            // After the timed phase the wheel keeps turning 2 degrees per frame until it is within
            // 3 degrees of TargetZ. A 2-degree step cannot skip over that 6-degree-wide window.
            if (Math.Abs(TargetZ - RotateObj.transform.localEulerAngles.z) <= 3f)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        RewardCoin.text = " + " + CoinNum[RewardIndex].ToString();
        RewardObj.SetActive(true);

        BT.Network.Protocols.DB_ACCOUNT_DATA Account = GData.g_PlayerData.GetAccount();
        int OldNum = Account.Money;
        Account.Money += CoinNum[RewardIndex];
        // This stamp is what makes MainWnd hide the spin button the next time it builds its menu.
        Account.LastDailyGiftTime = GData.g_PlayerData.GetTime().Ticks;
        int NewNum = Account.Money;
        GData.g_PlayerData.UpdateData(Account);

        GetCoinEffect GetCoinEffectObj = GetCoinEffect.Create("Coin/CoinEffect", transform);
        GetCoinEffectObj.transform.localPosition = new Vector3(0, 0, -500);
        GetCoinEffectObj.StartShow(GeneralWnd<MainWnd>.g_Self.CoinNumText.transform, () =>
        {

            BTUITools.UpdateTextEffect(GeneralWnd<MainWnd>.g_Self.CoinNumText, OldNum, NewNum, string.Empty, () =>
            {

                // Runs after the count-up ends. It sets the final total, hides MainWnd's spin
                // button and closes the wheel.
                GeneralWnd<MainWnd>.g_Self.CoinNumText.text = Account.Money.ToString();
                GeneralWnd<MainWnd>.g_Self.SpinBtn.SetActive(false);
                ObjShow(false);
            }, 0.5f);
        });
    }
}
