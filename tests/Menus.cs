using System;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menus as the game starts them: the scene root (GameMainObj, AudioManager), the prefabs and
/// art the start-up and the menu windows load, made by hand as the Unity editor would make them.
/// </summary>
public static class Menus
{
    /// <summary>Runs the game's start-up until the splash is gone and the first window is up.</summary>
    public static void Start(GameMainObj.Mode mode, bool goopay = false)
    {
        Fill(World.Prefab("ResGUI/MainScreen/MainScreen").AddComponent<MainScreen>());
        World.Prefab("ResGUI/ParameterManager/ParameterManager").AddComponent<ParameterManager>().IsGoopay = goopay;
        Fill(World.Prefab("ResGUI/UI/Splash").AddComponent<Splash>());
        // PlayWnd behind the menus: one style, its ground of one piece, nobody in line yet.
        PlayWnd play = Fill(World.Prefab("ResGUI/PlayWnd/PlayWnd").AddComponent<PlayWnd>());
        play.StyleName = new[] { "S" };
        play.DefaultSnakeLength = 0;
        play.CreateMode = PlayWnd.CreateModeEnum.Prefabs;
        GroundCreator ground = Fill(World.Prefab("Ground/Ground").AddComponent<GroundCreator>());
        ObjManager group = ground.gameObject.AddComponent<ObjManager>();
        group.Group = play.Default = new[] { ground };
        ground.GroupCol = new[] { group };
        foreach (string path in new[] { "ResGUI/Unit/IAPWaitWnd", "Particles/PA_CharacterOpen", "Coin/CoinEffect", "ResGUI/Unit/TipAds" })
            World.Prefab(path);
        Fill(World.Prefab("ResGUI/Unit/GetCoinEffect").AddComponent<GetCoinEffect>());
        Tip("ResGUI/Unit/TipWnd");
        for (int id = 1; id <= 8; id++)
            World.Child<Animator>(World.Prefab("Character/" + id + "/body"), "Model");

        GameObject root = new GameObject("GameMainObj");
        root.AddComponent<AudioSource>();
        root.AddComponent<AudioManager>();
        root.AddComponent<GameMainObj>().WndMode = mode;
        EngineLoop.Run(4.5f);
    }

    /// <summary>A tip window's prefab: two messages, a picture and three switchable objects.</summary>
    public static TipWnd Tip(string path)
    {
        TipWnd tip = Fill(World.Prefab(path).AddComponent<TipWnd>());
        tip.MsgCol = new[] { World.Child<Text>(tip.gameObject, "Msg0"), World.Child<Text>(tip.gameObject, "Msg1") };
        tip.PicCol = new[] { World.Child<Image>(tip.gameObject, "Pic") };
        tip.ObjCol = new[] { World.Child(tip.gameObject, "Obj0"), World.Child(tip.gameObject, "Obj1"), World.Child(tip.gameObject, "Obj2") };
        return tip;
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
            if (t == typeof(GameObject)) f.SetValue(c, World.Child(c.gameObject, f.Name));
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, World.Child(c.gameObject, f.Name).AddComponent(t));
        }
        return c;
    }

    /// <summary>The player's data as kept in the save.</summary>
    public static ClientPlayerDataCache Saved()
    {
        return JsonConvert.DeserializeObject<ClientPlayerDataCache>(PlayerPrefs.GetString(GData.SaveKey));
    }
}
