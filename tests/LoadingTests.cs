/*
 * Tests the loading helpers against a running engine loop. It covers batch loads from Resources,
 * and fetches of text, bundles and textures over WWW from an HttpListener on the loopback address.
 * Every answer comes through coroutines or requests that advance only as EngineLoop frames run, so
 * each test pumps frames before asserting.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    // Loads run on the scene root's coroutines: none without it; with it, the answers come back in
    // the order asked, null for a path Resources lacks.
    [Fact]
    public void LoadMultipleAsyncAnswersInTheOrderAsked()
    {
        World.Fresh();
        GameObject coin = World.Prefab("Coin/Coin"), side = World.Prefab("Floor/RoadSide");
        // Object is UnityEngine.Object here, since System is not imported.
        Object[] got = null;
        ResourcesLoadManager.LoadMultipleAsync(new[] { "Coin/Coin" }, objs => got = objs);
        EngineLoop.Frame();
        Assert.Null(got);
        // The component is disabled, yet the loads below still run on it.
        new GameObject("GameMainObj").AddComponent<GameMainObj>().enabled = false;
        ResourcesLoadManager.LoadMultipleAsync(new[] { "Floor/RoadSide", "Elements/Original/Key", "Coin/Coin" }, objs => got = objs);
        EngineLoop.Run(0.1f);
        Assert.Equal(new Object[] { side, null, coin }, got);
    }

    // Text through WWW from a server on this machine: two asks for one address share one request;
    // a failed request answers null, and a later ask asks again. Bundles are asked for at WWW_URL
    // under GetPackName's name, also by Load and LoadVersion for a path Resources lacks.
    [Fact]
    public void ApiTextAndBundlesComeFromTheServer()
    {
        World.Fresh();
        // Port 0 lets the system pick a free port; the probe is stopped so HttpListener can take
        // that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        List<string> asked = new List<string>();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext c = await server.GetContextAsync();
                lock (asked) asked.Add(c.Request.RawUrl);
                // A URL containing "gone" answers 404; every other URL answers 200 with the body
                // "hello", and each request's path is recorded.
                c.Response.StatusCode = c.Request.RawUrl.Contains("gone") ? 404 : 200;
                c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("hello"));
                c.Response.Close();
            }
        });
        string saved = ResourcesLoadManager.WWW_URL;
        try
        {
            ResourcesLoadManager.WWW_URL = url + "res/";
            ResourcesLoadManager manager = new GameObject("Loader").AddComponent<ResourcesLoadManager>();
            // "none" marks a callback not yet called, as distinct from a null answer.
            object a = null, b = null, gone = "none", bundle = "none", sound = "none", version = "none", lost = "none", picture = "none";
            ResourcesLoader.API(url + "text", t => a = t);
            ResourcesLoader.API(url + "text", t => b = t);
            // "hello" is not a bundle, so bundle and sound end null. The path's separators become
            // dots, as in BT.TW.setting.character.unity3d.
            manager.ResLoading("setting//character", o => bundle = o, 1);
            ResourcesLoader.Load("SoundEffect/Hit", o => sound = o);
            // Two rounds show that a failed address is not cached, since the second round sends
            // every failing request again.
            for (int round = 0; round < 2; round++)
            {
                gone = version = lost = picture = "none";
                ResourcesLoader.API(url + "gone", t => gone = t);
                ResourcesLoader.LoadVersion("version/gone", o => version = o);
                manager.ResLoading("gone", o => lost = o, 1);
                manager.GetTexture2D(url + "gone.png", t => picture = t);
                Stopwatch clock = Stopwatch.StartNew();
                while ((a == null || System.Array.IndexOf(new[] { bundle, sound, gone, version, lost, picture }, "none") >= 0) && clock.ElapsedMilliseconds < 10000)
                {
                    EngineLoop.Frame();
                    Thread.Sleep(5);
                }
                Assert.Equal(new object[] { null, null, null, null }, new[] { gone, version, lost, picture });
            }
            // These extra frames let late answers arrive before the final checks.
            for (int i = 0; i < 20; i++) { EngineLoop.Frame(); Thread.Sleep(5); }
            Assert.Equal(new object[] { "hello", "hello", null, null }, new[] { a, b, bundle, sound });
            lock (asked)
            {
                // There are eleven requests: one text request shared by a and b, the bundle, the
                // sound, and four failures in each of the two rounds.
                Assert.Equal(11, asked.Count);
                Assert.Contains(asked, u => u.StartsWith("/res/BT.TW.setting.character.unity3d?v="));
                Assert.Contains(asked, u => u.StartsWith("/res/BT.TW.SoundEffect.Hit.unity3d?v="));
                Assert.Equal(2, asked.FindAll(u => u.StartsWith("/res/BT.TW.version.gone.unity3d?v=")).Count);
            }
        }
        finally
        {
            // WWW_URL is static, so it is restored for the other tests.
            ResourcesLoadManager.WWW_URL = saved;
            server.Close();
        }
    }
}
