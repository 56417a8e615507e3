/*
 * Checks that the player data cache starts a new player from ParameterManager's defaults and
 * persists to PlayerPrefs. A changed account object counts only once passed to UpdateData.
 * Rebuilding and re-initialising GData reloads the account, characters and lands from the saved
 * JSON, and the reloaded cache goes on saving.
 */
using BT.Network.Protocols;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    // A new player gets ParameterManager's coins, keys and character; every change handed back is
    // saved as JSON under "SaveData", and the saved game loads back and goes on saving.
    [Fact]
    public void NewPlayerGetsTheDefaultsAndTheSavedGameLoadsBack()
    {
        Menu.Scene();
        ClientPlayerDataCache data = GData.g_PlayerData;
        DB_ACCOUNT_DATA account = data.GetAccount();
        Assert.Equal(new[] { 700, 2 }, new[] { account.Money, account.KeyNum });
        CharacterData first = Assert.Single(data.CharacterCol.GetDatas());
        Assert.Equal(new object[] { 3u, true, false }, new object[] { first.Xid, first.IsUsing, first.IsNew });

        account.Money = 5;
        // Changing the returned object alone leaves both the cache and the saved JSON at 700;
        // Money 5 reaches the save only with the UpdateData below.
        Assert.Equal(700, data.GetAccount().Money);
        Assert.Contains("\"Money\":700", PlayerPrefs.GetString(GData.SaveKey));
        account.KeyNum = 9;
        data.UpdateData(account);
        data.CharacterCol.UpdateData(new CharacterData { Xid = 4, CharacterName = "Bo", IsNew = true });
        data.LandCol.UpdateData(new LandData { LandID = 2, UnLockRecord = new[] { true, false } });

        // The cache is rebuilt and then filled again from the saved string, so every value checked
        // below has to have been saved.
        GData.ReIniPlayerDataCache();
        GData.Ini();
        data = GData.g_PlayerData;
        Assert.Equal(new[] { 5, 9 }, new[] { data.GetAccount().Money, data.GetAccount().KeyNum });
        Assert.Equal("Bo", data.CharacterCol.GetData(4).CharacterName);
        Assert.True(data.CharacterCol.GetData(3).IsUsing);
        Assert.Equal(new[] { true, false }, data.LandCol.GetData(2).UnLockRecord);

        // These additions are made after the reload, and the second Ini reads them back, which
        // shows the reloaded cache still saves.
        data.CharacterCol.UpdateData(new CharacterData { Xid = 5 });
        data.LandCol.UpdateData(new LandData { LandID = 3, UnLockRecord = new bool[1] });
        GData.Ini();
        Assert.True(GData.g_PlayerData.CharacterCol.HasData(5));
        Assert.True(GData.g_PlayerData.LandCol.HasData(3));
    }
}
