// Runs the game server stand-in on the address and port of row 1 of the game's connection table,
// read as GameMainObj reads it, until the process is stopped.
using System.IO;
using System.Threading;
using System.Xml;
using GameDataReader;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        XmlData.GetXmlTextReader = name => new XmlTextReader(new StringReader(((TextAsset)Resources.Load("connection/" + name)).text));
        _CONNECTION_.Reader("connection");
        _CONNECTION_ row = XmlData<uint, _CONNECTION_>.GetData(1);

        GameServer server = new GameServer(row.IP, row.Port);
        server.Start();
        Debug.Log("Main server on " + row.IP + ":" + server.Port + ", balance server on port " + server.BalancePort);
        Thread.Sleep(Timeout.Infinite);
    }
}
