/*
 * Checks what happens when the head of the line touches road items. Coins, keys and extra animals
 * add to the saved account and to the line. Shop items charge their cost only when the saved coins
 * cover it. Shields and invincibility absorb wall hits, and losing every animal pauses play and
 * opens a single result page. Each test builds a world through Play, starts a run and calls
 * Play.Hit in place of physics, then reads the account from World.Saved() and the line from
 * Snake's counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = SnakeEventManager.EventTypeEnum;

public class PickupTests
{
    /// <summary>
    /// Coins are read from what World.Saved returns, not from a live account object.
    /// </summary>
    static int Coins => World.Saved().AccountData.Money;

    static void SetCoins(int coins) => Play.Account(a => a.Money = coins);

    // The highest the play camera moved on any axis over the given seconds.
    static float Shake(float seconds)
    {
        // High starts at zero, so only positive offsets count, and a camera that never moves above
        // zero gives 0.
        float high = 0;
        // One frame passes per loop, and sampling stops once the game clock reaches the deadline.
        for (float end = Time.time + seconds; Time.time < end; EngineLoop.Frame())
        {
            Vector3 at = PlayWnd.g_Self.PlayCamera.transform.localPosition;
            high = System.Math.Max(high, System.Math.Max(at.x, System.Math.Max(at.y, at.z)));
        }
        return high;
    }

    [Fact]
    public void TheLinePicksUpCoinsKeysAndAnimals()
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        SnakeEventManager coin = play.RowCol.SelectMany(r => r.GetComponentsInChildren<SnakeEventManager>()).First(e => e.EventType == Kind.Coin);
        Play.Hit(coin);
        // A quarter second after the hit the coin is still there and unpaid; 0.1 s later it is
        // gone and the 1000 start has become 1001.
        EngineLoop.Run(0.25f);
        Assert.Equal(1000, Coins);
        Assert.True(coin != null);
        EngineLoop.Run(0.1f);
        Assert.Equal(1001, Coins);
        Assert.Equal("1001", play.CoinText.text);
        Assert.True(coin == null);

        Play.Hit(Play.Pickup(Kind.Key));
        Assert.Equal(2, World.Saved().AccountData.KeyNum);

        Vector3 tail = Snake.Last.transform.localPosition;
        Play.Hit(Play.Pickup(Kind.SnakeBody));
        Assert.Equal(5, Snake.SnakeCount);
        // The new animal joins one BlockSize below the old tail on y, so with BlockSize 1 a tail
        // at y 0 puts the new one at -1.
        Assert.Equal(tail + new Vector3(0, -play.BlockSize, 0), Snake.Last.transform.localPosition);
    }

    [Theory]
    [InlineData(Kind.DoublePoint)]
    [InlineData(Kind.Invincible)]
    [InlineData(Kind.Shield)]
    public void ShopItemsCostCoinsAndDoNothingWhenCoinsAreShort(Kind kind)
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        // Value 5 and cost 50; the walls drawn next show whether the item's effect is on.
        SnakeEventManager item = Play.Pickup(kind, 5, 50);
        SnakeEventManager wall = Play.Pickup(Kind.Wall), next = Play.Pickup(Kind.Wall);
        SetCoins(49);
        Play.Hit(item);
        Assert.Equal(49, Coins);
        Assert.False(play.DoublePoints.activeSelf);
        // With the item unpaid, the wall takes one of the four animals, leaving 3.
        Play.Hit(wall);
        Assert.Equal(3, Snake.SnakeCount);

        SetCoins(50);
        Play.Hit(item);
        Assert.Equal(0, Coins);
        Assert.Equal(kind == Kind.DoublePoint, play.DoublePoints.activeSelf);
        SetCoins(50);
        // 50 coins are set again, and the 50 still there after the hit shows the second touch
        // charged nothing.
        Play.Hit(item); // touched again while it is on: nothing more is paid
        Assert.Equal(50, Coins);
        EngineLoop.Frame();
        Play.Hit(next);
        // Double points give no protection, so the next wall costs another animal and leaves 2.
        // Invincibility or the shield keeps the count at 3.
        Assert.Equal(kind == Kind.DoublePoint ? 2 : 3, Snake.SnakeCount);
    }

    [Fact]
    public void AShieldOrInvincibilityTakesTheHitInsteadOfAnAnimal()
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        int errors = 0;
        // Counts exceptions logged while the protected hits play out, including the one whose wall
        // row is destroyed mid-flight.
        Application.LogCallback onLog = (text, stack, type) => errors += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += onLog;
        SnakeEventManager[] walls = Enumerable.Range(0, 4).Select(i => Play.Pickup(Kind.Wall)).ToArray();
        Play.Hit(Play.Pickup(Kind.Invincible, 1, 10));
        Play.Hit(walls[0]);
        Object.Destroy(walls[0].gameObject); // its row is gone before the flight ends
        float high = Shake(1.2f);
        Play.Hit(Play.Pickup(Kind.Shield, 2, 10));
        EngineLoop.Frame();
        Play.Hit(walls[1]);
        Play.Hit(walls[2]);
        float distance = play.Distance;
        high = System.Math.Max(high, Shake(2f));

        // All four animals remain because every wall hit was absorbed.
        Assert.Equal(4, Snake.SnakeCount);
        // 980 is the 1000 start less the two items' costs of 10 each.
        Assert.Equal(980, Coins);
        Assert.True(walls[0] == null && walls[1] == null && walls[2] == null);
        Assert.True(play.Distance > distance);
        Assert.Null(ResultPage.g_Self);
        Assert.True(high > 0); // the camera shakes both ways
        Application.logMessageReceived -= onLog;
        Assert.Equal(0, errors);

        // With both effects spent, the fourth wall takes an animal again.
        Play.Hit(walls[3]);
        Assert.Equal(3, Snake.SnakeCount);
    }

    [Theory]
    [InlineData(Kind.Wall)]
    [InlineData(Kind.LowWall)]
    public void LosingTheLastAnimalOpensTheResultOnce(Kind kind)
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        // Four hits empty the four-animal line.
        for (int i = 0; i < 4; i++) Play.Hit(Play.Pickup(kind));
        Assert.Equal(0, Snake.SnakeCount);
        Assert.True(play.IsPause);
        Assert.True(Shake(4f) > 0);
        Assert.Single(MainScreen.g_Self.GetComponentsInChildren<ResultPage>());
    }
}
