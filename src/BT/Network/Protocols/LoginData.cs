/*
 * Player identity and ranking points, sent nested in B2C_ClientLogin and in GetRankData's RankData
 * array.
 */
using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// 登入後與排行榜上的玩家資料
    /// </summary>
    public class LoginData : ProtocolBase
    {
        public long Aid;                // 帳號ID
        public string NickName;
        public long GamePoint;          // 排名點數
    }
}
