/*
 * Tests the main menu built from its prefab over a prepared scene: coin display, help pages, the
 * sound switch, the daily spin button, language change, the sliding side panel and the yes/no
 * dialog. Menu.Scene must run first, because Menu.Open edits GData.g_PlayerData, which GData.Ini
 * sets up once the ParameterManager and the tables exist. Both helpers fill fields on prefabs
 * before the matching Create copies them.
 */
using System;
using System.IO;
using System.Xml;
using BT.Network.Protocols;
using GameDataReader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world after start-up (StartUpTests follows the start-up itself): the scene root with the
/// sound, MainScreen and ParameterManager made from their prefabs, the tables read the way
/// GameMainObj reads them, and a new player; then the main menu made from its prefab.
/// </summary>
public static class Menu
{
    public static GameObject Scene()
    {
        World.Fresh();
        GameMainObj main = World.SceneRoot();
        // The root is disabled so its own behaviour does not run over this setup.
        main.enabled = false;
        GameObject root = main.gameObject;
        GameObject screen = World.Prefab("ResGUI/MainScreen/MainScreen");
        screen.AddComponent<MainScreen>().Animator = screen.AddComponent<Animator>();
        MainScreen.Create(root.transform, "ResGUI/MainScreen/MainScreen").ObjShow(true);
        ParameterManager pm = World.Prefab("ResGUI/ParameterManager/ParameterManager").AddComponent<ParameterManager>();
        // These defaults give the new player the 700 coins the menu tests expect.
        pm.DefaultMoney = 700;
        pm.DefaultKey = 2;
        pm.DefaultCharacterID = 3;
        ParameterManager.Create(root.transform, "ResGUI/ParameterManager/ParameterManager").ObjShow(true);
        XmlData.GetXmlTextReader = name => new XmlTextReader(new StringReader(((TextAsset)Resources.Load("setting/" + name)).text));
        BTUITools.LangIndex = 0;
        _STRINGDATA_.LangPath = DEFINE.ALL_DEFINE.Lang[0];
        XmlData.ReadXmlData();
        GData.Ini();
        return root;
    }

    public static MainWnd Open(long lastSpin = 0)
    {
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        // The default of 0 ticks lies long before any 08:00 reset.
        account.LastDailyGiftTime = lastSpin;
        GData.g_PlayerData.UpdateData(account);
        GameObject p = World.Prefab("ResGUI/MainWnd/MainWnd");
        MainWnd w = World.Fill(p.AddComponent<MainWnd>());
        w.CoinNumText = World.Child<Text>(p, "CoinNumText");
        w.Title = World.Child<Image>(p, "Title");
        w.TitleResources = new Sprite[4];
        w.LangBtnCol = new GameObject[4];
        for (int i = 0; i < 4; i++) w.LangBtnCol[i] = World.Child(p, "Lang" + i);
        w.SpinWnd = World.Fill(World.Child<SpinWnd>(p, "SpinWnd"));
        w.SpinWnd.RewardCoin = World.Child<Text>(w.SpinWnd.gameObject, "RewardCoin");
        w.SpinWnd.CoinNum = new[] { 10, 20, 30, 40, 50, 60 };
        w.SpinWnd.CoinProb = new[] { 1, 1, 1, 1, 1, 1 };
        w.SpinWnd.RotateTimeMin = 0.2f;
        w.SpinWnd.RotateTimeMax = 0.3f;
        // The panels start hidden in the prefab before MainWnd.Create copies it.
        foreach (GameObject hidden in new[] { w.SpinWnd.gameObject, w.SpinWnd.RewardObj, w.LangPage, w.TeamPage }) hidden.SetActive(false);
        MainWnd.Create(MainScreen.g_Self.transform, "ResGUI/MainWnd/MainWnd").ObjShow(true);
        return MainWnd.g_Self;
    }
}

public class MainMenuTests
{
    [Fact]
    public void MenuShowsCoinsAndTheHelpPagesLeadBackToIt()
    {
        Menu.Scene();
        World.Prefab("ResGUI/PlayWnd/HelpPage01");
        World.Prefab("ResGUI/PlayWnd/HelpPage02");
        MainWnd w = Menu.Open();
        Assert.Equal("700", w.CoinNumText.text);
        Assert.False(w.RestoreBtn.activeSelf);
        Assert.False(w.NewObj.activeSelf);

        World.Click(w.HelpPageWndBtn);
        // The shop press comes during the move to the help pages and is ignored, so only one
        // Countdown exists.
        World.Click(w.ShopWndBtn);
        Assert.Single(MainScreen.g_Self.GetComponents<Countdown>());
        EngineLoop.Run(1.3f);
        Assert.Null(MainWnd.g_Self);
        Transform screen = MainScreen.g_Self.transform;
        // Each help page closes on a click and the next one shows; after the last, the menu comes
        // back with the same coins.
        World.Click(screen.Find("HelpPage01(Clone)").gameObject);
        EngineLoop.Run(1.3f);
        Assert.Null(screen.Find("HelpPage01(Clone)"));
        World.Click(screen.Find("HelpPage02(Clone)").gameObject);
        EngineLoop.Run(1.3f);
        Assert.Null(screen.Find("HelpPage02(Clone)"));
        Assert.True(MainWnd.g_Self.gameObject.activeSelf);
        Assert.Equal("700", MainWnd.g_Self.CoinNumText.text);
    }

    // "IsOpen" 0 (or unset) is sound on; the button flips it and sets both volumes.
    [Fact]
    public void SoundButtonTurnsTheSoundOffAndOnAgain()
    {
        Menu.Scene();
        MainWnd w = Menu.Open();
        AudioSource audio = AudioManager.g_Self.audio;
        World.Click(w.SoundBtn);
        Assert.Equal(1, PlayerPrefs.GetInt("IsOpen"));
        Assert.Equal(new[] { false, true }, new[] { w.SoundOn.activeSelf, w.SoundOff.activeSelf });
        Assert.Equal(new[] { 0f, 0f }, new[] { audio.volume, AudioListener.volume });
        World.Click(w.SoundBtn);
        // The -1 default shows the key is set back to 0 rather than deleted.
        Assert.Equal(0, PlayerPrefs.GetInt("IsOpen", -1));
        Assert.Equal(new[] { true, false }, new[] { w.SoundOn.activeSelf, w.SoundOff.activeSelf });
        Assert.Equal(new[] { 0.75f, 0.75f }, new[] { audio.volume, AudioListener.volume });
    }

    // The spin comes back at 08:00 UTC: shown when the last spin came before the last reset.
    [Theory]
    [InlineData(-1L, true)]
    [InlineData(0L, false)]
    public void SpinButtonShowsWhenTheLastSpinCameBeforeTheLastReset(long ticksFromReset, bool shown)
    {
        Menu.Scene();
        DateTime now = UnbiasedTime.Instance.Now();
        // At 07:00 today's 08:00 is still ahead, so the last reset is yesterday's 08:00. At 09:00
        // it is today's, and at exactly 08:00 it is yesterday's.
        DateTime reset = now.Date.AddHours(8);
        if (now <= reset) reset = reset.AddDays(-1);
        // A spin one tick before that reset shows the button; a spin at the reset itself hides it.
        MainWnd w = Menu.Open(reset.Ticks + ticksFromReset);
        Assert.Equal(shown, w.SpinBtn.activeSelf);
    }

    [Fact]
    public void LanguageButtonReloadsTheStringsAndKeepsTheChoice()
    {
        Menu.Scene();
        MainWnd w = Menu.Open();
        World.Click(w.ChangeLangBtn);
        Assert.True(w.LangPage.activeSelf);
        // Pressing the language already in use changes nothing, so no Countdown starts.
        World.Click(w.LangBtnCol[0]);
        Assert.Null(MainScreen.g_Self.GetComponent<Countdown>());
        World.Click(w.LangBtnCol[1]);
        // Choosing language 1 reloads the string table, stores the choice in PlayerPrefs "lang"
        // and starts a Countdown.
        Assert.Equal("5 積分", _STRINGDATA_.GetString(1012, 5));
        Assert.Equal(1, PlayerPrefs.GetInt("lang"));
        Assert.Equal(1, BTUITools.LangIndex);
        Assert.NotNull(MainScreen.g_Self.GetComponent<Countdown>());
    }

    // A press while a panel moves is ignored; a press after it has moved brings it back.
    [Fact]
    public void SidePanelSlidesOutAndBack()
    {
        Menu.Scene();
        MainWnd w = Menu.Open();
        World.Click(w.LeftBtn);
        // The second press comes while the panel moves and is ignored, so after one move the panel
        // sits at zero with the button turned 180 degrees.
        World.Click(w.LeftBtn);
        EngineLoop.Run(w.AreaPlayTime + 0.1f);
        Assert.Equal(Vector3.zero, w.LeftArea.transform.localPosition);
        Assert.Equal(180f, w.LeftBtn.transform.localEulerAngles.z);
        World.Click(w.LeftBtn);
        EngineLoop.Run(w.AreaPlayTime + 0.1f);
        Assert.Equal(new Vector3(-420, -420, 0), w.LeftArea.transform.localPosition);
        Assert.Equal(0f, w.LeftBtn.transform.localEulerAngles.z);
    }

    // A yes/no dialog under the scene root shows its message; each button closes it and runs its
    // own action.
    [Fact]
    public void YesNoDialogRunsTheChosenAction()
    {
        Menu.Scene();
        World.Window<YesNoWnd>("ResGUI/Unit/YesNoWnd");
        string chosen = null;
        YesNoWnd.Create("Sure?", () => chosen = "yes", () => chosen = "no");
        Assert.Equal("Sure?", YesNoWnd.g_Self.Msg.text);
        // No runs its own action and closes the dialog, which clears g_Self; a new dialog is then
        // made to try Yes.
        World.Click(YesNoWnd.g_Self.NoBtn);
        Assert.Equal("no", chosen);
        Assert.Null(YesNoWnd.g_Self);
        YesNoWnd.Create("Sure?", () => chosen = "yes", () => chosen = "no");
        World.Click(YesNoWnd.g_Self.YesBtn);
        Assert.Equal("yes", chosen);
    }
}
