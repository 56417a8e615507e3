// The start: plays Unity's part for the game. It makes the scene root with GameMainObj on it, as the
// scene would, runs frames on the engine stand-in's loop for a few seconds of game time, and ends
// with what the start-up read.
using UnityEngine;
using GameDataReader;

public static class Program
{
    public static int Main()
    {
        GameObject root = new GameObject("GameMainObj");
        root.AddComponent<GameMainObj>();
        EngineLoop.Run(5f);

        Debug.Log("Signed in: " + Social.localUser.authenticated);
        Debug.Log("Language: " + _STRINGDATA_.LangPath + " (" + XmlData<uint, _STRINGDATA_>.m_Datas.Count + " strings)");
        Debug.Log("Characters: " + XmlData<uint, _CHARACTER_>.m_Datas.Count + ", products: " + XmlData<uint, _PRODUCT_>.m_Datas.Count
            + ", shop rows: " + XmlData<uint, _SHOP_>.m_Datas.Count);
        _CONNECTION_ connection = XmlData<uint, _CONNECTION_>.GetData(1);
        Debug.Log("Server: " + connection.IP + ":" + connection.Port);
        Debug.Log("Ran " + Time.frameCount + " frames, " + Time.time.ToString("F1") + " s of game time.");
        return 0;
    }
}
