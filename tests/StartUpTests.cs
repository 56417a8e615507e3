/*
 * Starts the game from a scene root and checks what start-up loads and sets, and how the default
 * language is chosen. The first test registers the MainScreen, ParameterManager and Splash
 * prefabs, builds the root with World.SceneRoot, then runs 1.2 s of frames. The second calls
 * GameMainObj.GetDefaultLang directly for each system language.
 */
using GameDataReader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartUpTests
{
    // Frames on the scene root, which holds GameMainObj and the sound; the system windows and the
    // splash are prefabs. A saved "lang" wins over the system language; the saved sound setting
    // sets the volume; the new player gets ParameterManager's coins.
    [Theory]
    [InlineData(3, SystemLanguage.ChineseTraditional, 1, "jp/", "5 pt", 0f)]
    [InlineData(-1, SystemLanguage.ChineseSimplified, 0, "cn/", "5 积分", 0.75f)]
    public void StartReadsTablesInTheLanguageThenShowsTheSplash(int lang, SystemLanguage system, int soundOff, string path, string points, float volume)
    {
        World.Fresh();
        // lang -1 saves no language, so the system language decides; ChineseSimplified gives the
        // cn/ path.
        if (lang >= 0) PlayerPrefs.SetInt("lang", lang);
        PlayerPrefs.SetInt("IsOpen", soundOff);
        Application.systemLanguage = system;
        // IsGoopay starts false, so the true read back afterwards can only come from the
        // ParameterManager prefab.
        _PRODUCT_.IsGoopay = false;
        GameObject screen = World.Prefab("ResGUI/MainScreen/MainScreen");
        screen.AddComponent<MainScreen>().Animator = screen.AddComponent<Animator>();
        ParameterManager pm = World.Prefab("ResGUI/ParameterManager/ParameterManager").AddComponent<ParameterManager>();
        pm.IsGoopay = true;
        pm.DefaultMoney = 321;
        Splash splash = World.Prefab("ResGUI/UI/Splash").AddComponent<Splash>();
        splash.SplashCol = new Texture2D[0];
        splash.SplashImage = World.Child<Image>(splash.gameObject, "Image");
        // The volume checked is the scene root's AudioSource: IsOpen 1 gives 0, and 0 gives 0.75.
        AudioSource audio = World.SceneRoot().GetComponent<AudioSource>();

        EngineLoop.Run(1.2f);

        Assert.True(Social.localUser.authenticated);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(path, _STRINGDATA_.LangPath);
        // String 1012 formatted with 5 differs by language, which shows which string table was
        // read.
        Assert.Equal(points, _STRINGDATA_.GetString(1012, 5));
        Assert.Equal(1, _VERSION_.GetVer("setting/character"));
        Assert.Equal("Bunny", XmlData<uint, _CHARACTER_>.GetData(3).CharacterName);
        Assert.Equal("127.0.0.1", XmlData<uint, _CONNECTION_>.GetData(1).IP);
        Assert.True(_PRODUCT_.IsGoopay);
        Assert.Equal(volume, audio.volume);
        // The new account's money comes from DefaultMoney, 321.
        Assert.Equal(321, GData.g_PlayerData.GetAccount().Money);
        Assert.True(Splash.g_Self.gameObject.activeSelf);
    }

    /// <summary>
    /// Chinese and ChineseTraditional both map to 1, and Korean falls back to 0, the same as
    /// English.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, 0)]
    [InlineData(SystemLanguage.ChineseTraditional, 1)]
    [InlineData(SystemLanguage.Chinese, 1)]
    [InlineData(SystemLanguage.ChineseSimplified, 2)]
    [InlineData(SystemLanguage.Japanese, 3)]
    [InlineData(SystemLanguage.Korean, 0)]
    public void GetDefaultLangMapsEachSystemLanguage(SystemLanguage system, int index)
    {
        World.Fresh();
        Application.systemLanguage = system;
        Assert.Equal(index, GameMainObj.GetDefaultLang());
    }
}
