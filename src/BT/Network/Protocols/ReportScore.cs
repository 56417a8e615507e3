/*
 * Reports one account's ranking points, packed like any other ProtocolBase.
 */
using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Client -> BalanceServer：回報排名點數
    /// </summary>
    public class ReportScore : ProtocolBase
    {
        public long Aid;
        public long GamePoint;
    }
}
