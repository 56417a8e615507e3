/*
 * Runs the client against an in-process GameServer built with port 0. Boot starts it, registers
 * the windows and prefabs, starts the scene root with UseServer on, points connection row 1 at
 * Server.Port and shows a login window; Submit fills and sends the login or sign-up form. Tests
 * cover signing in and up, each form rule, server notices, the return to a fresh login window
 * after a disconnect, and score reporting and ranking. Until pumps frames against wall time, and
 * Log keeps every Unity log line for tests to wait on.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using BT.Network.Protocols;
using GameDataReader;
using UnityEngine;
using Xunit;

/// <summary>
/// Server login and rank: GameMainObj's start-up with UseServer on, its login, main
/// and rank windows, and the game server stand-in started in process on 127.0.0.1.
/// </summary>
public class ServerTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server, stopped in
    /// Dispose.
    /// </summary>
    readonly GameServer Server = new GameServer("127.0.0.1", 0);
    /// <summary>
    /// Filled by OnLog; Until polls it with Contains while lines keep arriving.
    /// </summary>
    readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();

    public void Dispose()
    {
        // Boot subscribed OnLog, so removing it keeps later tests' lines out of this instance.
        Application.logMessageReceived -= OnLog;
        Server.Stop();
    }

    void OnLog(string text, string stack, LogType type) { Log.Enqueue(text); }

    [Theory]
    [InlineData(true, "ann", "pw1")]
    [InlineData(false, "bob", "pw2")]
    public void LoginTakesBothServersToTheMainMenuWithTheAccountsPoints(bool signUp, string account, string password)
    {
        World.Fresh();
        LoginWnd login = Boot();
        // Only bob is added, so ann's sign-up makes a new account.
        Server.AddAccount("bob", "pw2", "Bob", 1234);
        Submit(login, signUp, account, password, "Ann");
        Until(() => MainWnd.g_Self != null && MainWnd.g_Self.gameObject.activeSelf);

        LoginData kept = Server.GetAccount(account);
        Assert.Equal(signUp ? "Ann" : "Bob", kept.NickName);
        // A new account starts at 0 points, while bob brings the 1234 the server holds.
        Assert.Equal(signUp ? 0 : 1234, GData.g_PlayerData.GetAccount().GamePoint);
        Assert.Equal(kept.Aid, GData.g_PlayerData.GetAccount().lAID);
        Assert.Null(LoginWnd.g_Self);
        // Both the account and the password are stored in PlayerPrefs.
        Assert.Equal(account, PlayerPrefs.GetString("account"));
        Assert.Equal(password, PlayerPrefs.GetString("password"));
    }

    [Theory]
    [InlineData(false, "a-b", "pw1", null, 10100)]       // account: letters and digits only
    [InlineData(false, "cat", "p w", null, 10100)]       // password: letters and digits only
    [InlineData(false, "anna12345", "pw1", null, 10101)] // account: at most 8
    [InlineData(false, "dog", "pw1234567", null, 10101)] // password: at most 8
    [InlineData(false, "", "pw1", null, 10100)]          // empty account: the server refuses it
    [InlineData(true, "bob", "", "Bob", 10100)]          // empty password: the server refuses it
    [InlineData(false, "ann", "pw2", null, 10100)]       // wrong password
    [InlineData(true, "ann", "pw1", "Ann", 10100)]       // account taken
    [InlineData(true, "bob", "pw1", "", 10102)]          // empty nickname
    [InlineData(true, "bob", "pw1", "B b", 10100)]       // nickname: letters and digits only
    [InlineData(true, "bob", "pw1", "Bob123456", 10101)] // nickname: at most 8
    public void EachRuleStopsTheLoginWithItsMessage(bool signUp, string account, string password, string nickName, uint message)
    {
        World.Fresh();
        LoginWnd login = Boot();
        // Accounts the server would let in, so only the form's rule can stop them.
        foreach (string[] a in new[] { new[] { "ann", "pw1" }, new[] { "a-b", "pw1" }, new[] { "cat", "p w" }, new[] { "anna12345", "pw1" }, new[] { "dog", "pw1234567" } })
            Server.AddAccount(a[0], a[1], a[0], 0);
        Submit(login, signUp, account, password, nickName);
        Until(() => login.Msg.text != string.Empty);

        Assert.Equal(_STRINGDATA_.GetString(message), login.Msg.text);
        // Bob was never added, so any sign-up that got through would show here.
        Assert.Null(Server.GetAccount("bob"));
        Assert.Null(MainWnd.g_Self);
        // The same login window stays up, with the message shown in it.
        Assert.Same(login, LoginWnd.g_Self);
    }

    [Fact]
    public void NoticesAreTakenAndADisconnectReturnsToAFreshLoginWindowThatLogsInAgain()
    {
        World.Fresh();
        LoginWnd login = Boot();
        Server.AddAccount("ann", "pw1", "Ann", 0);
        // The wrong password fills Msg first, then the pushed MaxConnect must reach the client's
        // log.
        Submit(login, false, "ann", "nope", null);
        Until(() => login.Msg.text != string.Empty);
        Server.Push(new MaxConnect());
        Until(() => Log.Contains("MaxConnect"));

        Submit(login, false, "ann", "pw1", null);
        Until(() => MainWnd.g_Self != null);
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        account.Money = 4321;
        GData.g_PlayerData.UpdateData(account);
        Server.Push(new Reset() { GetOrSetResetType = DEFINE.SERVER_VALUE_TYPE.RESET_WEEK });
        // Waits until the client logs its reply to the weekly Reset.
        Until(() => Log.Contains("Client : 現在進行每周重置"));
        Server.Push(new B2C_DisconnectClient());
        Until(() => LoginWnd.g_Self != null && LoginWnd.g_Self.gameObject.activeSelf);

        LoginWnd fresh = LoginWnd.g_Self;
        // The disconnect makes a new login window under MainScreen, with the account filled in and
        // the message cleared.
        Assert.NotSame(login, fresh);
        Assert.Same(MainScreen.g_Self.transform, fresh.transform.parent);
        Assert.Equal("ann", fresh.AccountInput.text);
        Assert.Equal(string.Empty, fresh.Msg.text);
        Assert.Null(MainWnd.g_Self);

        Submit(fresh, false, "ann", "pw1", null);
        Until(() => MainWnd.g_Self != null && MainWnd.g_Self.gameObject.activeSelf);
        EngineLoop.Run(0.5f);
        // Gives the socket threads a moment before checking the coins.
        Thread.Sleep(50);
        // The 4321 set before the disconnect survives the second login.
        Assert.Equal("4321", MainWnd.g_Self.CoinNumText.text);
        // One balance link for each login: the main server's reply was handled once.
        Assert.Single(Log, line => line == "Balance DisConnect!");
    }

    [Fact]
    public void ResultReportsTheScoreAndRankShowsEveryAccountAndThePlayersPlace()
    {
        World.Fresh();
        LoginWnd login = Boot();
        Server.AddAccount("top", "pw1", "Top", 9000);
        Server.AddAccount("ann", "pw1", "Ann", 100);
        Server.AddAccount("low", "pw1", "Low", 150);
        Submit(login, false, "ann", "pw1", null);
        Until(() => MainWnd.g_Self != null);

        // A run of 50 m ending with 3 animals, no double points: 50 x 2 = 100 points.
        GameObject run = new GameObject("PlayWnd");
        // The object is inactive while its fields are set, so Unity does not call PlayWnd's Awake
        // before then.
        run.SetActive(false);
        PlayWnd.g_Self = run.AddComponent<PlayWnd>();
        PlayWnd.g_Self.DoublePoints = World.Child(run, "DoublePoints");
        PlayWnd.g_Self.ControlButton = World.Child(run, "ControlButton");
        PlayWnd.g_Self.MaxSnakeCount = 3;
        PlayWnd.g_Self.Distance = 50;
        SnakeEventManager.IsDoublePoint = false;
        World.Prefab("Character/1/head");
        World.Window<ResultPage>("ResGUI/PlayWnd/ResultPage").TitleResources = new Sprite[4];
        RankWnd rankPrefab = World.Window<RankWnd>("ResGUI/PlayWnd/RankWnd");
        rankPrefab.RankRowResources = World.Window<RankRow>("ResGUI/PlayWnd/RankRow");
        for (int i = 0; i < 4; i++)
            rankPrefab.RankRowResources.Cup[i] = World.Child(rankPrefab.RankRowResources.gameObject, "Cup" + i);
        ResultPage.Create(MainScreen.g_Self.transform, "ResGUI/PlayWnd/ResultPage");
        ResultPage.g_Self.ObjShow(true);
        // Ann held 100, and this run's 100 points bring her to 200; the loop also waits until
        // RankBtn has a click handler.
        Until(() => Server.GetAccount("ann").GamePoint == 200 && UIEventListener.Get(ResultPage.g_Self.RankBtn).onClick != null);

        World.Click(ResultPage.g_Self.RankBtn);
        RankWnd rank = RankWnd.g_Self;
        // All three accounts appear as rows.
        Until(() => rank.RowParents.childCount == 3);

        string[] names = { "Top", "Ann", "Low" };
        for (int i = 0; i < 3; i++)
            Assert.Equal(names[i], rank.RowParents.GetChild(i).GetComponent<RankRow>().NickName.text);
        // Ann's 200 points put her second, behind Top's 9000 and ahead of Low's 150.
        Assert.Equal("No.2", rank.Number.text);
        Assert.Equal("200", rank.GamePoint.text);
    }

    // GameMainObj's start-up with UseServer on (the splash, art made in the editor, is left out),
    // then the login window as GameMainObj.CreateWnd makes it, the connection table's row pointing
    // at the stand-in.
    LoginWnd Boot()
    {
        Server.Start();
        Application.logMessageReceived += OnLog;
        World.Window<MainScreen>("ResGUI/MainScreen/MainScreen");
        World.Window<ParameterManager>("ResGUI/ParameterManager/ParameterManager").RPRank = new int[] { 100000 };
        World.Window<LoginWnd>("ResGUI/Unit/LoginPage");
        MainWnd main = World.Window<MainWnd>("ResGUI/MainWnd/MainWnd");
        main.TitleResources = new Sprite[4];
        main.LangBtnCol = new GameObject[4];
        for (int i = 0; i < 4; i++)
            main.LangBtnCol[i] = World.Child(main.gameObject, "Lang" + i);

        World.SceneRoot().UseServer = true;
        EngineLoop.Run(1.5f);

        // Set after start-up, before the login window connects, so the client connects to this
        // server's port.
        XmlData<uint, _CONNECTION_>.GetData(1).Port = Server.Port;
        LoginWnd.Create(MainScreen.g_Self.transform, "ResGUI/Unit/LoginPage");
        LoginWnd.g_Self.ObjShow(true);
        return LoginWnd.g_Self;
    }

    static void Submit(LoginWnd login, bool signUp, string account, string password, string nickName)
    {
        if (signUp)
        {
            // Sign-up opens its form, fills it and confirms with the nickname.
            World.Click(login.SinUpBtn);
            login.CreateAccountInput.text = account;
            login.CreatePasswordInput.text = password;
            login.NickNameInput.text = nickName;
            World.Click(login.ConfirmNickNameBtn);
        }
        else
        {
            login.AccountInput.text = account;
            login.PasswordInput.text = password;
            World.Click(login.LoginBtn);
        }
    }

    // Frames run while the socket threads answer, up to five seconds of wall time.
    static void Until(Func<bool> done)
    {
        // Fails once 5000 ms of wall time pass; each pass sleeps 1 ms so the socket threads can
        // run, then one frame handles their replies.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 5000, "timed out waiting for the server");
            Thread.Sleep(1);
            EngineLoop.Frame();
        }
    }
}
