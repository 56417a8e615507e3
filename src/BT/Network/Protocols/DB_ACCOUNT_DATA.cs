using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// 帳號資料
    /// </summary>
    public class DB_ACCOUNT_DATA : ProtocolBase
    {
        public long lAID;               // 帳號ID
        public int Money;               // 金幣
        public int KeyNum;              // 鑰匙數
        public long GamePoint;          // 排名點數
        public int BestDistance;        // 最佳距離
        public int TargetRewardIndex;   // 下一個未達成的點數目標
        public long LastADCoinTime;     // 上次看廣告領金幣的時間 (Ticks)
        public long LastDailyGiftTime;  // 上次領每日轉盤的時間 (Ticks)
        public bool RemoveAd;           // 已移除廣告
    }
}
