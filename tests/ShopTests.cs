/*
 * Drives the shop window through the character menu and checks that coin packs and the ad-coin
 * button credit the saved account only when a purchase or ad succeeds. Open builds the shop prefab
 * with five buy buttons, starts the menus on the character window and presses its shop button, so
 * both tests begin from a shop opened the way a player opens it. A purchase succeeds only after
 * UnityPurchasing.PayNext, and ad availability is switched through both Unavailable flags. Each
 * check reads the account back from the save through World.Saved.
 */
using GameDataReader;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using ViidleUnityPlugin.AD;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The shop under test is the one the menu opens, read from ShopWnd.g_Self; the 1.5 s run lets
    /// the switch from the character window finish.
    /// </summary>
    static ShopWnd Open()
    {
        CharacterTests.Prefabs();
        ShopWnd shop = World.Window<ShopWnd>("ResGUI/ShopWnd/ShopWnd");
        // The buy buttons are set by hand so the shop has entries named Buy0 to Buy4; the tests
        // press index 1.
        shop.BuyBtnCol = new GameObject[5];
        for (int i = 0; i < 5; i++)
            shop.BuyBtnCol[i] = World.Child(shop.gameObject, "Buy" + i);
        Menus.Start(GameMainObj.Mode.SelectCharacterWnd);
        World.Click(SelectCharacterWnd.g_Self.ShopWndBtn);
        EngineLoop.Run(1.5f);
        return ShopWnd.g_Self;
    }

    [Fact]
    public void CoinPackPaysOnlyAPaidPurchase()
    {
        World.Fresh();
        ShopWnd shop = Open();
        Assert.Null(SelectCharacterWnd.g_Self);
        // A fresh save starts at 1000 coins, and the counter shows that as text.
        Assert.Equal("1000", shop.CoinText.text);

        // Without PayNext the purchase fails: string 10201 appears in a tip, the account keeps
        // 1000 coins and RemoveAd stays false.
        World.Click(shop.BuyBtnCol[1]);
        EngineLoop.Frame();
        Assert.NotEmpty(_STRINGDATA_.GetString(10201));
        Assert.Equal(_STRINGDATA_.GetString(10201), TipWnd.g_Self.MsgCol[0].text);
        Assert.Equal(1000, World.Saved().AccountData.Money);
        Assert.False(World.Saved().AccountData.RemoveAd);
        // OK closes the tip so that no tip is open when the paid purchase is checked for showing
        // none.
        World.Click(TipWnd.g_Self.m_OKEvent);

        // PayNext makes the next purchase succeed: pack 1 credits the SellValue of shop row 2 and
        // sets RemoveAd.
        UnityPurchasing.PayNext();
        World.Click(shop.BuyBtnCol[1]);
        EngineLoop.Frame();
        Assert.Null(TipWnd.g_Self);
        Assert.Equal(1000 + XmlData<uint, _SHOP_>.GetData(2).SellValue, World.Saved().AccountData.Money);
        Assert.True(World.Saved().AccountData.RemoveAd);
        // The saved money changes at once but the counter text catches up over time; after 3 s it
        // reads 2200.
        EngineLoop.Run(3f);
        Assert.Equal("2200", shop.CoinText.text);
    }

    [Fact]
    public void AdCoinPaysAWatchedAdThenCountsDown()
    {
        World.Fresh();
        ShopWnd shop = Open();
        Assert.Equal("+100", shop.ADCoin.text);
        // With both ad providers unavailable, the click shows a TipAds prompt under MainScreen and
        // pays nothing.
        Advertisement.Unavailable = ViidleAd.Unavailable = true;
        World.Click(shop.ADCoinBtn);
        EngineLoop.Frame();
        Assert.NotNull(MainScreen.g_Self.transform.Find("TipAds(Clone)"));
        Assert.Equal(1000, World.Saved().AccountData.Money);

        // A pack bought while the window is open stays after the ad; sound switched off stays off.
        UnityPurchasing.PayNext();
        World.Click(shop.BuyBtnCol[1]);
        EngineLoop.Frame();
        int paid = 1000 + XmlData<uint, _SHOP_>.GetData(2).SellValue;
        PlayerPrefs.SetInt("IsOpen", 1);
        Advertisement.Unavailable = ViidleAd.Unavailable = false;
        // With ads available, the watched ad adds 100 within 0.1 s on top of the pack and keeps
        // RemoveAd.
        World.Click(shop.ADCoinBtn);
        EngineLoop.Run(0.1f);
        Assert.Equal(paid + 100, World.Saved().AccountData.Money);
        Assert.True(World.Saved().AccountData.RemoveAd);
        Assert.Equal(0f, AudioListener.volume);
        // Once the reward is paid, the label becomes a countdown whose text starts with 59:.
        Assert.StartsWith("59:", shop.ADCoin.text);

        // A second press during the countdown pays nothing.
        World.Click(shop.ADCoinBtn);
        EngineLoop.Run(0.1f);
        Assert.Equal(paid + 100, World.Saved().AccountData.Money);
    }
}
