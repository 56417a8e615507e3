/*
 * Holds the process-wide player data cache and login flags, and loads that cache from PlayerPrefs.
 * A stored JSON string is deserialized; otherwise a fresh cache gets default money, keys and one
 * character from ParameterManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;
using BT.Network.Protocols;
using BT.Network.Constants;
using BT.Network.Serializers;
using System.Xml.Serialization;
using Assets.Scripts;

using System;
using System.Text;
public static class GData
{
    public const string SaveKey = "SaveData";
    public static ClientPlayerDataCache g_PlayerData = new ClientPlayerDataCache();
    public static Dictionary<string, string> m_FBIDAndName = new Dictionary<string, string>();
    public static bool m_bFBIDIniFinish = false;
    public static bool m_bLoginSuccess = false;
    public static void ReIniPlayerDataCache()
    {
        // Replacing the object means code still holding the old reference keeps reading the old
        // data.
        g_PlayerData = new ClientPlayerDataCache();
    }
    public static void Ini()
    {
        // A missing key yields the empty default and sends a first launch into the defaults
        // branch, which needs the ParameterManager window to exist already.
        string Result = PlayerPrefs.GetString(SaveKey, string.Empty);
        if (string.IsNullOrEmpty(Result) == true)
        {
            g_PlayerData = new ClientPlayerDataCache();
            g_PlayerData.UpdateData(new DB_ACCOUNT_DATA()
            {
                Money = GeneralWnd<ParameterManager>.g_Self.DefaultMoney,
                KeyNum = GeneralWnd<ParameterManager>.g_Self.DefaultKey,
            }
           );
            g_PlayerData.CharacterCol.UpdateData(
                new CharacterData[]{
                    new CharacterData(){ Xid = (uint)GeneralWnd<ParameterManager>.g_Self.DefaultCharacterID, IsUsing = true,CharacterName= string.Empty, IsNew = false },
                }
           );
        }
        else
        {
            g_PlayerData = JsonConvert.DeserializeObject<ClientPlayerDataCache>(Result);
        }
        // Runs on both branches, stamping the cache with the device's current UTC ticks.
        g_PlayerData.SetServerTimeTicks(System.DateTime.UtcNow.Ticks);
    }
}
