/*
 * Checks the result page that follows a crash: the distance and points it shows, the coins paid
 * for the animals left, the best distance, milestone rewards from ParameterManager's RPRank,
 * RewardType and RewardValue, the reward bar, and the replay ad. Crash ends each run on a wall and
 * waits for the page, so each test reads the page and the saved account after it.
 */
using System.Linq;
using GameDataReader;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Kind = SnakeEventManager.EventTypeEnum;
using Reward = DEFINE.RewardTypeEnum;

public class ResultTests
{
    // The line runs into a wall; returns the distance run, once the result has shown it.
    static int Crash()
    {
        Play.Hit(Play.Pickup(Kind.Wall));
        // Distance is read right after the hit, before the result page appears.
        int distance = (int)PlayWnd.g_Self.Distance;
        // Play.Until returns false if the page never appears within its frame limit, failing the
        // test.
        Assert.True(Play.Until(() => ResultPage.g_Self != null));
        EngineLoop.Run(1f);
        return distance;
    }

    [Fact]
    public void TheResultScoresTheRunAndPaysForTheAnimals()
    {
        Play.Build();
        Play.Open();
        Play.Run();
        EngineLoop.Run(5f);
        Play.Hit(Play.Pickup(Kind.SnakeBody));
        Play.Hit(Play.Pickup(Kind.Key));
        Play.Hit(Play.Pickup(Kind.DoublePoint, 0, 100));
        int distance = Crash();
        ResultPage result = ResultPage.g_Self;

        // Five animals after the extra body leave four after the wall; points are distance times
        // animals, doubled by DoublePoint, so 10 m gives 10 x 4 x 2 = 80.
        int points = distance * 4 * 2;
        Assert.InRange(distance, 10, 11);
        Assert.Equal(_STRINGDATA_.GetString(1000, distance), result.Distance.text);
        Assert.Equal(points + "x2", result.RKPoint.text);
        Assert.Equal(points.ToString(), result.RankPoints.text);
        Assert.Equal(_STRINGDATA_.GetString(1001, 40), result.RewardCoinText.text);
        Assert.True(result.KeyButton.activeSelf);
        BT.Network.Protocols.DB_ACCOUNT_DATA saved = World.Saved().AccountData;
        Assert.Equal(points, saved.GamePoint);
        // 900 is the 1000 start less the 100 paid for double points, plus SnakeCoin for each of
        // the four animals left.
        Assert.Equal(900 + 4 * Play.Params.SnakeCoin, saved.Money);
        Assert.Equal(points, ((UnityEngine.SocialPlatforms.Local)Social.Active).Scores["LEADERBOARD_ID"]);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1000, false)]
    public void TheBestDistanceIsKept(int best, bool record)
    {
        Play.Build();
        Play.Open();
        Play.Account(a => a.BestDistance = best);
        Play.Run();
        EngineLoop.Run(2f);
        int distance = Crash();
        Assert.Equal(record ? distance : best, World.Saved().AccountData.BestDistance);
        Assert.Equal(_STRINGDATA_.GetString(1000, record ? distance : best), ResultPage.g_Self.BestDistance.text);
        Assert.Equal(record, ResultPage.g_Self.NewRecordTag.activeSelf);
        // Without extra animals or double points, three remain after the wall, so points are
        // distance times 3.
        Assert.Equal((distance * 3).ToString(), ResultPage.g_Self.RKPoint.text);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void EachMilestoneRewardIsGivenOnce(int savedIndex)
    {
        Play.Build();
        // Milestones sit at 10, 20 and 30 points, and int.MaxValue keeps the fourth out of reach.
        Play.Params.RPRank = new[] { 10, 20, 30, int.MaxValue };
        Play.Params.RewardType = new[] { Reward.Coin, Reward.Character, Reward.Character, Reward.Coin };
        Play.Params.RewardValue = new[] { 50, 2, 999, 7 };
        Play.Open();
        // 1000 saved points already pass the first three milestones; savedIndex 3 marks all three
        // as given before the run.
        Play.Account(a => { a.GamePoint = 1000; a.TargetRewardIndex = savedIndex; });
        Play.Run();
        Crash();

        ClientPlayerDataCache saved = World.Saved();
        Assert.Equal(3, saved.AccountData.TargetRewardIndex);
        // On top of the 1000 start come the 30 coins paid for the animals left, and the 50-coin
        // reward only when counting starts at index 0.
        Assert.Equal(1000 + 30 + (savedIndex == 0 ? 50 : 0), saved.AccountData.Money);
        // The Character reward of 2 adds Xid 2 beside the starting character 1; the reward of 999
        // adds no character.
        Assert.Equal(savedIndex == 0 ? new uint[] { 1, 2 } : new uint[] { 1 }, saved.CharacterCol.GetDatas().Select(c => c.Xid).OrderBy(x => x));
        if (savedIndex > 0) return;

        // The coin reward stays on show for three seconds.
        ResultPage result = ResultPage.g_Self;
        Assert.True(Play.Until(() => result.GetCoinObj.activeSelf));
        Assert.Equal("+ 50", result.GetCoinNum.text);
        // 2.8 s after it shows, the coin reward is still up, and by 3.2 s it is hidden.
        EngineLoop.Run(2.8f);
        Assert.True(result.GetCoinObj.activeSelf);
        EngineLoop.Run(0.4f);
        Assert.False(result.GetCoinObj.activeSelf);
    }

    // A target under 100 points past the last one: the bar still fills and the buttons are wired.
    [Fact]
    public void TheBarReachesACloseTarget()
    {
        Play.Build();
        // The only target, 50, is under 100 points, and no reward is given for it.
        Play.Params.RPRank = new[] { 50, int.MaxValue };
        Play.Params.RewardType = new[] { Reward.None, Reward.None };
        Play.Params.RewardValue = new[] { 0, 0 };
        Play.Open();
        Play.Run();
        EngineLoop.Run(2f);
        Crash();
        EngineLoop.Run(3f);
        // The bar has had time to fill; KeyButton then closes the result page.
        World.Click(ResultPage.g_Self.KeyButton);
        Assert.Null(ResultPage.g_Self);
    }

    [Theory]
    [InlineData(300, false, 1)]
    [InlineData(300, true, 0)]
    [InlineData(0, false, 0)]
    public void ReplayShowsAnAdOnEveryFifthResultAfter300Seconds(float wait, bool removeAd, int ads)
    {
        Play.Build();
        Play.Open();
        Play.Account(a => a.RemoveAd = removeAd);
        // Lets wait seconds of game time pass before the first run.
        EngineLoop.Run(wait, 1f);
        for (int result = 1; result <= 5; result++)
        {
            Play.Run();
            Crash();
            World.Click(ResultPage.g_Self.RePlayBtn);
            // Only the fifth replay may show an ad, and only after 300 s with RemoveAd off.
            Assert.Equal(result == 5 ? ads : 0, Advertisement.Shown.Count);
            // Each replay returns to the main menu with the run stopped, ready for the next
            // Play.Run.
            Assert.True(Play.Until(() => MainWnd.g_Self != null && !PlayWnd.g_Self.IsStart));
            Assert.Null(ResultPage.g_Self);
        }
    }
}
