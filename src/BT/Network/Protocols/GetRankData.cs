using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Client -> BalanceServer：以 Aid 要求排行榜；回傳同一協議，RankData 依排名排序
    /// </summary>
    public class GetRankData : ProtocolBase
    {
        public long Aid;
        public LoginData[] RankData;
    }
}
