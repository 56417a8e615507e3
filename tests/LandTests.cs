using GameDataReader;
using BT.Network.Protocols;
using UnityEngine;
using Xunit;

public class LandTests
{
    /// <summary>A land with one locker of two keys and an animal that acts, then walks to x 10.</summary>
    static Land LandPrefab()
    {
        Land land = World.Prefab("Land/Land").AddComponent<Land>();
        Locker locker = World.Child<Locker>(land.gameObject, "Locker");
        locker.LockObj = World.Child(land.gameObject, "Opened");
        // Two keys are needed against the one a new player holds, so the first try at the locker
        // falls short.
        locker.UnLockNeedKeyNum = 2;
        land.LockerCol = new[] { World.Fill(locker) };
        AnimalController animal = World.Fill(World.Child<AnimalController>(land.gameObject, "Animal"));
        animal.AnimalActionCol = new[] { AnimalController.AnimalAction.ChangeAction, AnimalController.AnimalAction.Move };
        animal.V3Col = new[] { Vector3.zero, new Vector3(10, 0, 0) };
        // Read with the actions above, the test below expects the animal to end at x 10 with
        // "animation" set to 5.
        animal.Value = new[] { new Vector2(5, 0), new Vector2(20, 0) };
        return World.Fill(land);
    }

    /// <summary>The menus with PlayWnd behind, then the land window with two lands: free, and three characters.</summary>
    static LandWnd Open()
    {
        Menus.Tip("ResGUI/Unit/TipKey");
        Menus.Tip("ResGUI/Unit/TipNewScene");
        World.Prefab("ResGUI/Unit/TipLand");
        LandWnd prefab = World.Window<LandWnd>("ResGUI/LandWnd/LandWnd");
        prefab.LandID = new uint[] { 1, 2 };
        prefab.LandBtnCol = new LandBtn[2];
        Land land = LandPrefab();
        for (int i = 0; i < 2; i++)
        {
            LandBtn btn = prefab.LandBtnCol[i] = World.Fill(World.Child<LandBtn>(prefab.gameObject, "LandBtn" + i));
            // Land 1 needs no characters and land 2 needs three.
            btn.CharacterNum = i * 3;
            btn.LandResources = land;
        }
        Menus.Start(GameMainObj.Mode.PlayWnd);
        LandWnd.Create(MainScreen.g_Self.transform, "ResGUI/LandWnd/LandWnd").ObjShow(true);
        EngineLoop.Run(2f);
        return LandWnd.g_Self;
    }

    static Land Shown(LandWnd wnd)
    {
        return wnd.LandTransform.GetComponentInChildren<Land>();
    }

    [Fact]
    public void OpensTheLastLandWithItsAnimals()
    {
        World.Fresh();
        // LastLand is an index into LandID, so 1 opens land 2, while unset, read as 0, opens land
        // 1.
        PlayerPrefs.SetInt("LastLand", 1);
        LandWnd wnd = Open();
        Assert.Null(PlayWnd.g_Self);
        Assert.NotNull(MainScreen.g_Self.transform.Find("TipLand(Clone)"));
        Assert.Equal("x 1", wnd.KeyNum.text);
        Assert.Equal(2u, Shown(wnd).LandID);
        Assert.False(World.Saved().LandCol.Col[2].UnLockRecord[0]);

        AnimalController animal = Shown(wnd).GetComponentInChildren<AnimalController>();
        Assert.Equal(new Vector3(10, 0, 0), animal.transform.localPosition);
        Assert.Equal(5, animal.AnimalTransform.GetComponentInChildren<Animator>().GetInteger("animation"));
    }

    [Fact]
    public void LandOpensWithEnoughCharacters()
    {
        World.Fresh();
        LandWnd wnd = Open();
        World.Click(wnd.LandBtnCol[1].gameObject);
        // With one character held the press is refused: the tip reads string 1020 filled with 1
        // and 3, and LastLand stays unset.
        Assert.Equal(_STRINGDATA_.GetString(1020, 1, 3), TipWnd.g_Self.MsgCol[0].text);
        Assert.Equal(0, PlayerPrefs.GetInt("LastLand"));

        // Adding characters 2 and 3 makes three, so the same press opens land 2 after a frame and
        // stores index 1.
        GData.g_PlayerData.CharacterCol.UpdateData(new CharacterData { Xid = 2 }, new CharacterData { Xid = 3 });
        World.Click(wnd.LandBtnCol[1].gameObject);
        EngineLoop.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LastLand"));
        Assert.Equal(2u, Shown(wnd).LandID);
    }

    [Fact]
    public void LockerTakesKeysOnlyWhenThereAreEnough()
    {
        World.Fresh();
        LandWnd wnd = Open();
        Locker locker = Shown(wnd).LockerCol[0];
        World.Click(locker.Event);
        // One key is short of two, so the tip shows its not-enough part and the key count stays 1;
        // ObjCol[0] closes it.
        Assert.True(TipWnd.g_Self.ObjCol[1].activeSelf);
        Assert.False(TipWnd.g_Self.ObjCol[2].activeSelf);
        Assert.Equal(1, World.Saved().AccountData.KeyNum);
        World.Click(TipWnd.g_Self.ObjCol[0]);
        Assert.Null(TipWnd.g_Self);

        // The reward button adds a key after a frame, giving the two keys the locker needs.
        World.Click(wnd.RewardKey);
        EngineLoop.Frame();
        Assert.Equal(2, World.Saved().AccountData.KeyNum);
        Assert.Equal("x 2", wnd.KeyNum.text);

        World.Click(locker.Event);
        Assert.True(TipWnd.g_Self.ObjCol[2].activeSelf);
        // Confirming takes both keys and records the first locker of land 1, the land shown while
        // LastLand is unset; three seconds later the locker hides and its opened object shows.
        World.Click(TipWnd.g_Self.m_OKEvent);
        Assert.Equal(0, World.Saved().AccountData.KeyNum);
        Assert.True(World.Saved().LandCol.Col[1].UnLockRecord[0]);
        EngineLoop.Run(3f);
        Assert.False(locker.gameObject.activeSelf);
        Assert.True(locker.LockObj.activeSelf);
        Assert.Equal("x 0", wnd.KeyNum.text);
    }
}
