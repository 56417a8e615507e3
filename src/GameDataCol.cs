/*
 * Stores protocol records by their Key. IniData and UpdateData insert or replace each record, then
 * raise UpdateSaveDataEvent once per call, even for an empty array. GetData returns
 * ProtocolBaseTool.Clone of the stored record, or null for an unknown key, while GetDatas returns
 * the stored objects themselves.
 */
using System.Collections.Generic;
using BT.Network.ProBase;
using BT.Network.Protocols;
using System;
using System.Linq;

public class GameDataCol<K, T> where T : ProtocolBase, IGameDataCol<K>
{
    public bool IsIni = false;

    public Dictionary<K, T> Col = new Dictionary<K, T>();

    public event Action UpdateSaveDataEvent;

    public void IniData(T[] Datas)
    {
        UpdateData(Datas);

        IsIni = true;
    }

    public virtual void UpdateData(params T[] Datas)
    {
        foreach (T Data in Datas)
        {
            Col[Data.Key] = Data;
        }

        if (UpdateSaveDataEvent != null)
        {
            UpdateSaveDataEvent();
        }
    }

    public T GetData(K Key)
    {
        T data = null;

        Col.TryGetValue(Key, out data);

        return data == null ? null : ProtocolBaseTool.Clone(data);
    }

    public bool HasData(K Key)
    {
        return Col.ContainsKey(Key);
    }

    public T[] GetDatas()
    {
        return Col.Values.ToArray();
    }
}
