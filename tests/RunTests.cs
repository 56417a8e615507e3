/*
 * Play builds each test's world. Build makes a fresh world with window, art and pickup prefabs;
 * Open starts the scene root up to the main menu; Run presses Play until the line runs. Pickup,
 * Hit and Account then drive a run. Tests may change Prefab and Params between Build and Open.
 * RunTests uses these to check the ready and go timing, distance, lane changes, jumps, the rows
 * laid out and fever.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BT.Network.Protocols;
using UnityEngine;
using Xunit;
using Kind = SnakeEventManager.EventTypeEnum;

/// <summary>
/// A run as the game makes it: the scene root (GameMainObj, AudioManager) starts the game, and
/// Resources holds the prefabs and art the Unity editor would make: each window with the objects,
/// widgets and sprites its fields name as children, floors and walls of two styles, coins, keys,
/// the characters and the particles.
/// </summary>
public static class Play
{
    /// <summary>
    /// The PlayWnd prefab Build registers; tests set its fields before Open.
    /// </summary>
    public static PlayWnd Prefab;
    /// <summary>
    /// The ParameterManager prefab Build registers, open to the same changes before Open.
    /// </summary>
    public static ParameterManager Params;

    /// <summary>
    /// Registers a prefab at path and, when kind is not None, adds a SnakeEventManager of that kind
    /// to it.
    /// </summary>
    static GameObject Art(string path, Kind kind = Kind.None)
    {
        GameObject art = World.Prefab(path);
        if (kind != Kind.None) art.AddComponent<SnakeEventManager>().EventType = kind;
        return art;
    }

    /// <summary>A fresh world with the prefabs; tests may change them before Open.</summary>
    public static void Build()
    {
        World.Fresh();
        World.Window<MainScreen>("ResGUI/MainScreen/MainScreen");
        World.Window<Splash>("ResGUI/UI/Splash");
        MainWnd main = World.Window<MainWnd>("ResGUI/MainWnd/MainWnd");
        main.LangBtnCol = new GameObject[4];
        for (int i = 0; i < 4; i++)
            main.LangBtnCol[i] = World.Child(main.gameObject, "Lang" + i);
        World.Window<GetCoinEffect>("ResGUI/Unit/GetCoinEffect");
        Params = World.Window<ParameterManager>("ResGUI/ParameterManager/ParameterManager");
        // One milestone out of reach with no reward, so results pay nothing for milestones unless
        // a test changes these.
        Params.RPRank = new[] { int.MaxValue };
        Params.RewardType = new[] { DEFINE.RewardTypeEnum.None };
        Params.RewardValue = new[] { 0 };
        ResultPage result = World.Window<ResultPage>("ResGUI/PlayWnd/ResultPage");
        result.BoxSpeed = 0.1f;
        // GetCoinObj starts hidden so tests can watch it appear.
        result.GetCoinObj.SetActive(false);
        Prefab = World.Window<PlayWnd>("ResGUI/PlayWnd/PlayWnd");
        Prefab.StyleName = new[] { "A", "B" };
        // Each count array has one entry per style in StyleName: one floor piece and one of each
        // obstacle for A and B.
        Prefab.FloorCount = Prefab.Obstacle1Count = Prefab.Obstacle2Count = Prefab.Obstacle3Count
            = Prefab.Obstacle4Count = Prefab.Obstacle5Count = new[] { 1, 1 };
        // A, B and C are the waits the ready-go test measures: A before Ready shows, plus about
        // 1.25 s, then B until GO, then C until the run starts.
        Prefab.BlockSize = Prefab.JumpHeight = Prefab.A = 1;
        Prefab.B = 0.5f;
        Prefab.C = 0.25f;
        // Ready and GO start hidden, so the test sees each of them turn on.
        Prefab.Ready.SetActive(false);
        Prefab.GO.SetActive(false);
        Prefab.ShopResources = new[] { Art("Shop") };
        // One array of four empty sprites is shared by all four fields.
        main.TitleResources = result.TitleResources = Prefab.ReadyResources = Prefab.GoResources = new Sprite[4];
        foreach (string style in Prefab.StyleName)
        {
            Art("Floor/" + style + "F001");
            // Wall prefabs are named by style, width and 001, for example "A3001"; a clone
            // "A3001(Clone)" has the 12 characters RunTests.Walls looks for.
            for (int width = 1; width <= 5; width++) Art("Wall/" + style + width + "001", Kind.Wall);
        }
        Art("Floor/RoadSide");
        Art("Coin/Coin", Kind.Coin);
        Art("Coin/CoinEffect");
        Art("Elements/Original/Key", Kind.Key);
        foreach (int id in new[] { 1, 2 })
        {
            // Each character's body is a SnakeBody pickup with an Animator child named Model.
            World.Child<Animator>(Art("Character/" + id + "/body", Kind.SnakeBody), "Model");
            Art("Character/" + id + "/head");
        }
        foreach (string particle in new[] { "SnakeBody", "PickCoins", "PickBody", "PickKey", "Shield", "WallCrash", "CharacterOpen" })
            Art("Particles/PA_" + particle);
    }

    /// <summary>The scene root starts the game, up to the main menu.</summary>
    public static void Open()
    {
        World.SceneRoot();
        // Fails the test if the main menu does not appear within Until's frame limit.
        Assert.True(Until(() => MainWnd.g_Self != null));
    }

    /// <summary>Plays from the main menu until the animals run.</summary>
    public static PlayWnd Run()
    {
        World.Click(MainWnd.g_Self.PlayBtn);
        Assert.True(Until(() => PlayWnd.g_Self.IsStart));
        return PlayWnd.g_Self;
    }

    public static bool Until(Func<bool> done)
    {
        // Checks done before each frame, up to 6000 frames, and returns the last check for the
        // caller to assert; if it is already true, no frame runs.
        for (int i = 0; i < 6000 && !done(); i++) EngineLoop.Frame();
        return done();
    }

    /// <summary>A pickup or obstacle on the road, as a shop or wall prefab holds it.</summary>
    public static SnakeEventManager Pickup(Kind kind, int value = 0, int cost = 0)
    {
        // The item is a child of the current floor, named after its kind; the frame after lets
        // Unity run its Start before it is hit.
        SnakeEventManager item = World.Child<SnakeEventManager>(PlayWnd.g_Self.FloorTransform.gameObject, kind.ToString());
        item.EventType = kind;
        item.EventValue = value;
        item.EventValue2 = cost;
        EngineLoop.Frame();
        return item;
    }

    /// <summary>The head of the line runs into it (what physics would report).</summary>
    public static void Hit(Component item)
    {
        // Calls ColliderManager's non-public OnTriggerEnter on item with the head's collider; item
        // must be a ColliderManager, or Invoke throws.
        typeof(ColliderManager).GetMethod("OnTriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(item, new object[] { Snake.First.GetComponent<Collider>() });
    }

    public static void Account(Action<DB_ACCOUNT_DATA> change)
    {
        // The change only counts once it is handed back through UpdateData.
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        change(account);
        GData.g_PlayerData.UpdateData(account);
    }
}

public class RunTests
{
    [Fact]
    public void PlayStartsTheRunAfterReadyAndGo()
    {
        Play.Build();
        Play.Open();
        PlayWnd play = PlayWnd.g_Self;
        Transform mask = play.Mask;
        EngineLoop.Run(2f);
        Assert.True(mask != null); // the animals' mask slides for three seconds

        float click = Time.time;
        World.Click(MainWnd.g_Self.PlayBtn);
        Assert.True(Play.Until(() => play.Ready.activeSelf));
        float ready = Time.time;
        Assert.False(play.GO.activeSelf);
        Assert.Equal(0, play.Distance);
        Assert.True(Play.Until(() => play.GO.activeSelf));
        float go = Time.time;
        Assert.True(Play.Until(() => play.IsStart));
        // Ready shows between 1.25 s and 1.3 s plus A after the click; with A = 1, that is 2.25 to
        // 2.3 s.
        Assert.InRange(ready - click, 1.25f + play.A, 1.3f + play.A);
        Assert.InRange(go - ready, play.B, play.B + 0.04f);
        // With C = 0.25, the run starts 0.35 to 0.39 s after GO.
        Assert.InRange(Time.time - go, play.C + 0.1f, play.C + 0.14f);
        Assert.False(play.Ready.activeSelf || play.GO.activeSelf);
        Assert.True(play.SpeedLine.activeSelf && play.ControlButton.activeSelf);
        Assert.True(mask == null);
        Assert.Null(MainWnd.g_Self);
        Assert.Equal(4, Snake.SnakeCount);
        Assert.Equal("1000", play.CoinText.text);

        EngineLoop.Run(20f);
        // Twenty seconds cover about 40 units of distance, two per second, and the meter shows the
        // whole part.
        Assert.InRange(play.Distance, 39.9f, 40.1f);
        Assert.Equal(((int)play.Distance).ToString(), play.Meter.text);
        // The window keeps 44 rows, as many as before the run.
        Assert.Equal(44, play.RowCol.Count);
    }

    [Fact]
    public void LaneChangesStepOneLaneAtATimeAndStopAtTheEdges()
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        Func<float> lane = () => Snake.First.transform.localPosition.x;
        // Two presses in a row move only one lane, from x 0 to 1.
        World.Click(play.RightBtn);
        World.Click(play.RightBtn);
        EngineLoop.Run(1f);
        Assert.Equal(1, lane());
        // Three more presses stop at lane 2, and six to the left stop at -2.
        for (int i = 0; i < 3; i++)
        {
            World.Click(play.RightBtn);
            EngineLoop.Run(1f);
        }
        Assert.Equal(2, lane());
        for (int i = 0; i < 6; i++)
        {
            World.Click(play.LeftBtn);
            EngineLoop.Run(1f);
        }
        Assert.Equal(-2, lane());
    }

    [Fact]
    public void AJumpIsIgnoredInTheAirAndALaneChangeWaitsForTheLanding()
    {
        Play.Build();
        Play.Open();
        PlayWnd play = Play.Run();
        Transform head = Snake.First.transform;
        play.Jump();
        Assert.True(Play.Until(() => head.localPosition.z != 0));
        // The jump goes to negative z, as far as JumpHeight.
        Assert.Equal(-play.JumpHeight, head.localPosition.z);
        // The second jump comes in the air and is ignored, and the right press waits for the
        // landing.
        play.Jump();
        World.Click(play.RightBtn);
        EngineLoop.Run(0.25f);
        Assert.Equal(0, head.localPosition.x);
        EngineLoop.Run(1.5f);
        Assert.Equal(0, head.localPosition.z);
        Assert.Equal(1, head.localPosition.x);
    }

    /// <summary>
    /// Wall clones have 12-character names with a digit second, as in "A3001(Clone)"; floor clones
    /// such as "AF001(Clone)" have a letter there.
    /// </summary>
    static IEnumerable<Transform> Walls(Transform row) =>
        row.Cast<Transform>().Where(t => t.name.Length == 12 && char.IsDigit(t.name[1]));

    [Fact]
    public void RowsKeepTheStartFreeFitWallsInTheLanesLeaveTheNextCoinOnAFreeLaneAndChangeStyle()
    {
        Play.Build();
        // Min equal to max makes the style change after exactly 30 rows.
        Play.Prefab.ChangeStyleRowCountMin = Play.Prefab.ChangeStyleRowCountMax = 30;
        Play.Open();
        PlayWnd play = PlayWnd.g_Self;
        EngineLoop.Run(1f);
        Assert.Equal(44, play.RowCol.Count);
        // Rows up to y 7 all hold 7 children, the layout of a row with no walls added.
        Assert.All(play.RowCol.Where(r => r.localPosition.y <= 7), r => Assert.Equal(7, r.childCount));

        Play.Run();
        int coins = 0;
        HashSet<char> styles = new HashSet<char>();
        for (int sample = 0; sample < 8; sample++)
        {
            foreach (Transform row in play.RowCol)
            {
                // All floor pieces of a row share one style letter.
                styles.Add(Assert.Single(row.Cast<Transform>().Where(t => t.name.Contains("F001")).Select(t => t.name[0]).Distinct()));
                foreach (Transform wall in Walls(row))
                {
                    int width = wall.name[1] - '0', from = (int)wall.localPosition.x;
                    // A wall of width w starting at lane from must end by lane 2, so from is at
                    // most 3 - w; width 3 may start at -2, -1 or 0.
                    Assert.InRange(from, -2, 3 - width);
                    // Coins sit at y -1 and z -1 in the row and must avoid the lanes a wall
                    // narrower than five lanes covers; a five-lane wall is not checked.
                    foreach (Transform coin in row.Cast<Transform>().Where(t => t.localPosition == new Vector3(t.localPosition.x, -1, -1)))
                    {
                        coins++;
                        if (width < 5) Assert.False(coin.localPosition.x >= from && coin.localPosition.x < from + width);
                    }
                }
            }
            EngineLoop.Run(10f, 0.1f);
        }
        Assert.True(coins > 10);
        Assert.Equal(2, styles.Count); // the style changes every 30 rows
    }

    [Fact]
    public void FeverMakesTheNextRowsFreeWithCoinsOnThem()
    {
        Play.Build();
        // Min equal to max makes fever cover exactly 20 rows.
        Play.Prefab.FeverRangeMin = Play.Prefab.FeverRangeMax = 20;
        Play.Open();
        PlayWnd play = Play.Run();
        // Rows made before the fever are left out of the check.
        HashSet<Transform> before = new HashSet<Transform>(play.RowCol);
        Play.Hit(Play.Pickup(Kind.Fever));
        EngineLoop.Run(1f);
        Assert.True(play.FeverObj.activeSelf);
        EngineLoop.Run(2f);
        Assert.False(play.FeverObj.activeSelf);
        EngineLoop.Run(10f, 0.1f);
        List<Transform> rows = play.RowCol.Where(r => !before.Contains(r)).Take(20).ToList();
        Assert.Equal(20, rows.Count);
        Assert.All(rows, r =>
        {
            Assert.Empty(Walls(r));
            // Each of the first 20 new rows has no wall and from one to three coins at y 1.
            Assert.InRange(r.Cast<Transform>().Count(t => t.name == "Coin(Clone)" && t.localPosition.y == 1), 1, 3);
        });
    }
}
