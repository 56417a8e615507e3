/*
 * Checks that store products already owned are restored to the save when the menus start, and that
 * the goopay start-up adds a character only after a paid purchase. The first test builds player
 * data with characters 1 and 8 and marks three products owned before starting the menus. The
 * second inspects the Android calls recorded in AndroidJavaObject.Calls.
 */
using BT.Network.Protocols;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    [Fact]
    public void OwnedCharacterProductsComeBackOnceAtStartUp()
    {
        World.Fresh();
        ClientPlayerDataCache save = new ClientPlayerDataCache();
        save.UpdateData(new DB_ACCOUNT_DATA { Money = 5 });
        save.CharacterCol.UpdateData(new CharacterData { Xid = 1, IsUsing = true }, new CharacterData { Xid = 8, CharacterName = "Rex" });
        // Only character products count: cutieanimal7 adds character 7 marked new, cutieanimal8
        // leaves the existing Rex as it was, and coin500 adds no money, which gives three
        // characters and 5 coins.
        UnityPurchasing.Own("cutieanimal7");
        UnityPurchasing.Own("cutieanimal8");
        UnityPurchasing.Own("coin500");
        Menus.Start(GameMainObj.Mode.PlayWnd);

        ClientPlayerDataCache saved = World.Saved();
        Assert.Equal(3, saved.CharacterCol.Col.Count);
        Assert.True(saved.CharacterCol.Col[7].IsNew);
        Assert.Equal("Rex", saved.CharacterCol.Col[8].CharacterName);
        Assert.False(saved.CharacterCol.Col[8].IsNew);
        Assert.Equal(5, saved.AccountData.Money);
    }

    [Fact]
    public void GoopayGivesACharacterOnlyForAPaidPurchase()
    {
        World.Fresh();
        CharacterTests.Prefabs();
        Menus.Start(GameMainObj.Mode.SelectCharacterWnd, goopay: true);
        Assert.Contains(AndroidJavaObject.Calls, c => c.Key == "com.ronhan.goopay.Goopay.initialize");

        // Pressing character 7 starts a payment with product cutieanimal7 as the third argument;
        // without PayNext nothing is added.
        CharacterTests.Press(7);
        Assert.Contains(AndroidJavaObject.Calls, c => c.Key == "com.ronhan.goopay.Goopay.toGoopay" && (string)c.Value[2] == "cutieanimal7");
        Assert.False(World.Saved().CharacterCol.HasData(7));

        // After PayNext the same press adds character 7 and also sets RemoveAd.
        com.ronhan.goopay.Goopay.PayNext();
        CharacterTests.Press(7);
        Assert.True(World.Saved().CharacterCol.HasData(7));
        Assert.True(World.Saved().AccountData.RemoveAd);
    }
}
