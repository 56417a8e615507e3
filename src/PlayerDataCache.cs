/*
 * Keeps the account record plus character and land collections, and calls SaveData after any of
 * them is updated. The base SaveData does nothing; on a ClientPlayerDataCache the override writes
 * JSON to PlayerPrefs.
 */
using BT.Network.Protocols;


public class PlayerDataCache
{
    public GameDataCol<uint, CharacterData> CharacterCol = new GameDataCol<uint, CharacterData>();

    public DB_ACCOUNT_DATA AccountData;

    public GameDataCol<uint, LandData> LandCol = new GameDataCol<uint, LandData>();

    public PlayerDataCache()
    {
        CharacterCol.UpdateSaveDataEvent += SaveData;
        LandCol.UpdateSaveDataEvent += SaveData;

        // Subscribed after SaveData, so a character update saves first and then calls
        // AnimalController.ReLoad.
        CharacterCol.UpdateSaveDataEvent += () =>
        {
            AnimalController.ReLoad();
        };
    }

    public void IniData(DB_ACCOUNT_DATA Data)
    {
        UpdateData(Data);
    }

    public virtual void UpdateData(DB_ACCOUNT_DATA Data)
    {
        AccountData = Data;

        SaveData();
    }

    public DB_ACCOUNT_DATA GetAccount()
    {
        return AccountData == null ? null : ProtocolBaseTool.Clone(AccountData);
    }

    public virtual void SaveData() { }
}
