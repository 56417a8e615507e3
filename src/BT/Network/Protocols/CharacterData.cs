using BT.Network.ProBase;
using Newtonsoft.Json;

namespace BT.Network.Protocols
{
    /// <summary>
    /// 擁有的角色
    /// </summary>
    public class CharacterData : ProtocolBase, IGameDataCol<uint>
    {
        public uint Xid;                // 角色表 (_CHARACTER_) 的 id
        public string CharacterName;    // 玩家取的名字，空字串用表上的名字
        public bool IsUsing;            // 使用中
        public bool IsNew;              // 新取得，尚未選用

        [JsonIgnore]
        public uint Key { get { return Xid; } }
    }
}
