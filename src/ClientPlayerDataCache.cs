/*
 * Extends the player cache with a server tick count, stamped with the local fixedTime at which it
 * was set. It reads the current time from UnbiasedTime, and saving writes the whole object as JSON
 * to PlayerPrefs under "SaveData".
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

public class ClientPlayerDataCache : PlayerDataCache
{
    public float StartTime { get; private set; }
    public long lServerTimeTicks { get; private set; }

    public ClientPlayerDataCache()
    {
    }

    public void SetServerTimeTicks(long lTicks)
    {
        lServerTimeTicks = lTicks;

        StartTime = Time.fixedTime;
    }

    public DateTime GetTime()
    {
        return UnbiasedTime.Instance.Now();
    }

    public override void SaveData()
    {
        PlayerPrefs.SetString("SaveData", JsonConvert.SerializeObject(this));
    }
}
