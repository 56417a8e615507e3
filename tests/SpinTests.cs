using System;
using BT.Network.Protocols;
using UnityEngine;
using Xunit;

public class SpinTests
{
    // The sector is drawn by CoinProb's weights (here all on one sector, 0 and 5 at the wheel's
    // wrap); the wheel stops on it, its coins fly to the counter, and the day is stamped once.
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(5)]
    public void OneSpinAddsTheDrawnSectorsCoinsAndStampsTheDay(int sector)
    {
        Menu.Scene();
        GetCoinEffect effect = World.Prefab("ResGUI/Unit/GetCoinEffect").AddComponent<GetCoinEffect>();
        effect.MinNum = effect.MaxNum = 3;
        World.Prefab("Coin/CoinEffect");
        MainWnd w = Menu.Open();
        SpinWnd spin = w.SpinWnd;
        spin.CoinProb = new int[6];
        spin.CoinProb[sector] = 1;
        World.Click(w.SpinBtn);
        Assert.True(spin.gameObject.activeSelf);

        long before = UnbiasedTime.Instance.Now().Ticks;
        World.Click(spin.SpinBtn);
        World.Click(spin.SpinBtn);
        EngineLoop.Run(6f);

        int money = 700 + spin.CoinNum[sector];
        Assert.Equal(" + " + spin.CoinNum[sector], spin.RewardCoin.text);
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        Assert.Equal(money, account.Money);
        Assert.InRange(account.LastDailyGiftTime, before, UnbiasedTime.Instance.Now().Ticks);
        Assert.Contains("\"LastDailyGiftTime\":" + account.LastDailyGiftTime, PlayerPrefs.GetString(GData.SaveKey));
        Assert.Equal(money.ToString(), w.CoinNumText.text);
        Assert.False(w.SpinBtn.activeSelf);
        Assert.False(spin.gameObject.activeSelf);
        float off = ((spin.RotateObj.transform.localEulerAngles.z - sector * 60) % 360 + 540) % 360 - 180;
        Assert.InRange(off, -27f, 27f);
    }
}
