/*
 * Drives the character window by clicks and reads the results back from the saved player data.
 * Prefabs must run before Menus.Start so the window and its rows are built from them. Row finds a
 * row as the child of CharacterParent named by the character id, and Press clicks that row's
 * button. One test buys and chooses characters with coins; the other presses characters 4, 5 and
 * 7, which are obtained in other ways, one of them a store purchase answered by the IAP stub.
 */
using GameDataReader;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class CharacterTests
{
    /// <summary>The character window's prefab and its row's prefab.</summary>
    internal static void Prefabs()
    {
        World.Window<SelectCharacterWnd>("ResGUI/SelectCharacterWnd/SelectCharacterWnd");
        World.Window<Character>("ResGUI/SelectCharacterWnd/Character");
    }

    internal static Character Row(uint id)
    {
        return SelectCharacterWnd.g_Self.CharacterParent.Find(id.ToString()).GetComponent<Character>();
    }

    internal static void Press(uint id)
    {
        World.Click(Row(id).BtnImage.gameObject);
    }

    [Fact]
    public void BuyingAndChoosingMovesInUse()
    {
        World.Fresh();
        Prefabs();
        Menus.Start(GameMainObj.Mode.SelectCharacterWnd);
        SelectCharacterWnd wnd = SelectCharacterWnd.g_Self;
        // There is one row per table character; a new player starts with 1000 coins and character
        // 1 in use, while character 2 is locked.
        Assert.Equal(XmlData<uint, _CHARACTER_>.m_Datas.Count, wnd.CharacterParent.childCount);
        Assert.Equal("1000", wnd.CoinNumText.text);
        Assert.True(Row(1).UseTag.activeSelf);
        Assert.True(Row(2).Lock.activeSelf);

        Press(2);
        // Character 2 takes 500 of the 1000 coins, and the 500 left are too few for character 3,
        // so that press changes nothing and 3 stays locked.
        Press(3);
        ClientPlayerDataCache saved = World.Saved();
        Assert.Equal(500, saved.AccountData.Money);
        Assert.Equal("500", wnd.CoinNumText.text);
        Assert.True(saved.CharacterCol.Col[2].IsNew);
        Assert.False(saved.CharacterCol.HasData(3));
        Assert.True(Row(3).Lock.activeSelf);

        // Pressing an owned character chooses it: in use moves from 1 to 2, the new mark clears
        // and the play window opens.
        Press(2);
        saved = World.Saved();
        Assert.True(saved.CharacterCol.Col[2].IsUsing);
        Assert.False(saved.CharacterCol.Col[2].IsNew);
        Assert.False(saved.CharacterCol.Col[1].IsUsing);
        Assert.True(Row(2).UseTag.activeSelf);
        Assert.False(Row(1).UseTag.activeSelf);
        Assert.NotNull(PlayWnd.g_Self);

        // The window made again: a character is chosen before the row in use is made again.
        SelectCharacterWnd.DestroyWnd();
        SelectCharacterWnd.Create(MainScreen.g_Self.transform, "ResGUI/SelectCharacterWnd/SelectCharacterWnd").ObjShow(true);
        // Rows are made over several frames, so this waits until row 1 exists while row 2 does not
        // yet.
        Assert.True(Play.Until(() => SelectCharacterWnd.g_Self.CharacterParent.Find("1") != null));
        Assert.Null(SelectCharacterWnd.g_Self.CharacterParent.Find("2"));
        Press(1);
        Assert.True(World.Saved().CharacterCol.Col[1].IsUsing);
        Assert.True(Row(1).UseTag.activeSelf);
        Assert.True(Play.Until(() => SelectCharacterWnd.g_Self.CharacterParent.Find("2") != null));
        Assert.False(Row(2).UseTag.activeSelf);
    }

    [Fact]
    public void CommunityRankPointAndPurchaseCharacters()
    {
        World.Fresh();
        Prefabs();
        Menus.Tip("ResGUI/Unit/TipPoints");
        Menus.Start(GameMainObj.Mode.SelectCharacterWnd);
        ParameterManager.g_Self.UrlLinks = new[] { "en", "tw", "cn", "jp" };

        Press(4);
        Assert.True(World.Saved().CharacterCol.HasData(4));

        Press(5);
        Assert.False(World.Saved().CharacterCol.HasData(5));
        // Character 5 is refused; the tip shows the 5000 it needs and string 1019 filled with 0
        // and 5000.
        Assert.Equal("5000", TipWnd.g_Self.MsgCol[0].text);
        Assert.Equal(_STRINGDATA_.GetString(1019, 0, 5000), TipWnd.g_Self.MsgCol[1].text);

        // The purchase stub declines unpaid purchases, so this press gives neither the character
        // nor RemoveAd; after PayNext the same press delivers both through ProcessPurchase.
        Press(7);
        Assert.False(World.Saved().CharacterCol.HasData(7));
        Assert.False(World.Saved().AccountData.RemoveAd);

        UnityPurchasing.PayNext();
        Press(7);
        Assert.True(World.Saved().CharacterCol.Col[7].IsNew);
        Assert.True(World.Saved().AccountData.RemoveAd);
        Assert.False(Row(7).Lock.activeSelf);
    }
}
