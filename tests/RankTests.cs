/*
 * Checks the leaderboard link through Unity's Social API. With Test mode, start-up signs in and
 * the test window's button reports a score to the active Local platform. Before sign-in, no score
 * is reported and the rank button shows tip 10200 instead.
 */
using GameDataReader;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class RankTests
{
    static long? Score()
    {
        // Returns null when nothing was reported to Rank's board, so a missing score differs from
        // a score of 0.
        return ((Local)Social.Active).Scores.TryGetValue(Rank.Instance.BoardName, out long score) ? score : null;
    }

    [Fact]
    public void StartUpSignsInAndTheTestWindowReportsAScore()
    {
        World.Fresh();
        World.Window<Test>("ResGUI/Unit/Test");
        Menus.Start(GameMainObj.Mode.Test);
        Assert.True(Social.localUser.authenticated);

        World.Click(Test.g_Self.InterstitialBtn);
        Assert.Equal(100, Score());
    }

    [Fact]
    public void LeaderboardBeforeSignInShowsTip10200()
    {
        World.Fresh();
        ResultPage page = World.Window<ResultPage>("ResGUI/PlayWnd/ResultPage");
        page.TitleResources = new Sprite[4];
        World.Prefab("Character/1/head");
        Menus.Start(GameMainObj.Mode.PlayWnd);
        ParameterManager.g_Self.RPRank = new[] { 100 };
        Rank.Instance.Activate();
        Assert.False(Social.localUser.authenticated);

        // The page is shown while signed out, so a second later no score is on the board.
        ResultPage.Create(MainScreen.g_Self.transform, "ResGUI/PlayWnd/ResultPage").ObjShow(true);
        EngineLoop.Run(1f);
        Assert.Null(Score());
        World.Click(ResultPage.g_Self.RankBtn);
        Assert.NotEmpty(_STRINGDATA_.GetString(10200));
        Assert.Equal(_STRINGDATA_.GetString(10200), TipWnd.g_Self.MsgCol[0].text);
        World.Click(TipWnd.g_Self.m_OKEvent);

        // After Login, the rank button opens no tip window.
        Rank.Instance.Login(null);
        World.Click(ResultPage.g_Self.RankBtn);
        Assert.Null(TipWnd.g_Self);
    }
}
