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
        World.Window<MainScreen>("ResGUI/MainScreen/MainScreen");
        World.Prefab("ResGUI/ParameterManager/ParameterManager").AddComponent<ParameterManager>().IsGoopay = goopay;
        World.Window<Splash>("ResGUI/UI/Splash");
        // PlayWnd behind the menus: one style, its ground of one piece, nobody in line yet.
        PlayWnd play = World.Window<PlayWnd>("ResGUI/PlayWnd/PlayWnd");
        play.StyleName = new[] { "S" };
        play.DefaultSnakeLength = 0;
        play.CreateMode = PlayWnd.CreateModeEnum.Prefabs;
        GroundCreator ground = World.Window<GroundCreator>("Ground/Ground");
        ObjManager group = ground.gameObject.AddComponent<ObjManager>();
        group.Group = play.Default = new[] { ground };
        ground.GroupCol = new[] { group };
        foreach (string path in new[] { "ResGUI/Unit/IAPWaitWnd", "Particles/PA_CharacterOpen", "Coin/CoinEffect", "ResGUI/Unit/TipAds" })
            World.Prefab(path);
        World.Window<GetCoinEffect>("ResGUI/Unit/GetCoinEffect");
        Tip("ResGUI/Unit/TipWnd");
        for (int id = 1; id <= 8; id++)
            World.Child<Animator>(World.Prefab("Character/" + id + "/body"), "Model");

        World.SceneRoot().WndMode = mode;
        EngineLoop.Run(4.5f);
    }

    /// <summary>A tip window's prefab: two messages, a picture and three switchable objects.</summary>
    public static TipWnd Tip(string path)
    {
        TipWnd tip = World.Window<TipWnd>(path);
        tip.MsgCol = new[] { World.Child<Text>(tip.gameObject, "Msg0"), World.Child<Text>(tip.gameObject, "Msg1") };
        tip.PicCol = new[] { World.Child<Image>(tip.gameObject, "Pic") };
        tip.ObjCol = new[] { World.Child(tip.gameObject, "Obj0"), World.Child(tip.gameObject, "Obj1"), World.Child(tip.gameObject, "Obj2") };
        return tip;
    }
}
