using GameDataReader;
using UnityEngine;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void StartReadsTablesInTheSavedLanguage()
    {
        World.Fresh();
        PlayerPrefs.SetInt("lang", 3);
        GameObject root = new GameObject("GameMainObj");
        root.AddComponent<GameMainObj>();
        EngineLoop.Run(2f);

        Assert.Equal(DEFINE.ALL_DEFINE.Lang[3], _STRINGDATA_.LangPath);
        Assert.NotNull(XmlData<uint, _CHARACTER_>.GetData(1));
        Assert.Equal("127.0.0.1", XmlData<uint, _CONNECTION_>.GetData(1).IP);
        Assert.True(Social.localUser.authenticated);
    }
}
