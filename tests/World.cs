using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh world for each test: the engine stand-in reset, the game's static state cleared, and
/// the objects of a window built by hand, as the Unity editor's prefabs would hold them.
/// </summary>
public static class World
{
    public static void Fresh()
    {
        EngineLoop.Reset();
        foreach (Type t in typeof(GameMainObj).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition) continue;
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(GeneralWnd<>))
                    b.GetField("g_Self").SetValue(null, null);
        }
        MainScreen.AllWndCol.Clear();
        GData.ReIniPlayerDataCache();
        SetStatic(typeof(Store), "Singleton", null);
        SetStatic(typeof(Rank), "Singleton", null);
        SetStatic(typeof(AdvertisementManager), "InstanceCol", new List<IAdvertisement>());
        UnityEngine.Purchasing.UnityPurchasing.Clear();
        UnityEngine.Advertisements.Advertisement.Unavailable = false;
        UnityEngine.Advertisements.Advertisement.Shown.Clear();
        SetStatic(typeof(ResultPage), "DieTimes", 0);
        Snake.First = Snake.Last = null;
        Snake.SnakeCount = 0;
        ViidleUnityPlugin.AD.ViidleAd.Unavailable = false;
        AndroidJavaObject.Calls.Clear();
        // The protocol events are static: drop queued messages and the handlers each connection adds.
        foreach (FieldInfo f in typeof(BT.Network.ProtocolReceived).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            f.SetValue(MainProtocolEvent.m_Event, null);
        foreach (object e in new object[] { MainProtocolEvent.m_Event, BalanceProtocolEvent.m_Event })
            ((System.Collections.Concurrent.ConcurrentQueue<Action>)e.GetType().GetField("AsyncAction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e)).Clear();
        typeof(NetWorkTask).GetProperty("m_ConnectObj").SetValue(null, null);
    }

    public static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>A prefab root served by Resources at path; build its children under it.</summary>
    public static GameObject Prefab(string path)
    {
        GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, root);
        return root;
    }

    /// <summary>The scene's root as the scene holds it: the sound, then GameMainObj, whose start-up
    /// runs from the next frame.</summary>
    public static GameMainObj SceneRoot()
    {
        GameObject root = new GameObject("GameMainObj");
        root.AddComponent<AudioSource>();
        root.AddComponent<AudioManager>();
        return root.AddComponent<GameMainObj>();
    }

    /// <summary>A window's prefab at path: its component on the root, built by Fill.</summary>
    public static T Window<T>(string path) where T : Component
    {
        return Fill(Prefab(path).AddComponent<T>());
    }

    /// <summary>Gives each unset public field of c that holds an engine object a child of its own, and
    /// each unset array none, as the editor's prefab would.</summary>
    public static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null) continue;
            if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            if (t.Assembly != typeof(GameObject).Assembly) continue;
            if (t == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name));
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Child(c.gameObject, f.Name).AddComponent(t));
        }
        return c;
    }

    /// <summary>The player's data as kept in the save.</summary>
    public static ClientPlayerDataCache Saved()
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ClientPlayerDataCache>(PlayerPrefs.GetString(GData.SaveKey));
    }

    /// <summary>A child object of parent holding a component T.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Presses a button as a tap on the screen would.</summary>
    public static void Click(GameObject button)
    {
        UIEventListener.Get(button).OnPointerClick(null);
    }
}
