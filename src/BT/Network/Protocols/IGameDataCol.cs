namespace BT.Network.Protocols
{
    /// <summary>
    /// 可放進 GameDataCol 的資料，Key 是它在集合中的索引
    /// </summary>
    public interface IGameDataCol<K>
    {
        K Key { get; }
    }
}
