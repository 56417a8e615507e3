/*
 * Unlock state of one land, keyed by LandID. JsonIgnore on Key keeps that duplicate of the ID out
 * of the packed JSON.
 */
using BT.Network.ProBase;
using Newtonsoft.Json;

namespace BT.Network.Protocols
{
    /// <summary>
    /// 一塊土地的解鎖紀錄
    /// </summary>
    public class LandData : ProtocolBase, IGameDataCol<uint>
    {
        public uint LandID;
        public bool[] UnLockRecord;     // 每個鎖是否已解開

        [JsonIgnore]
        public uint Key { get { return LandID; } }
    }
}
