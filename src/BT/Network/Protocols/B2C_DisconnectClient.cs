using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// BalanceServer -> Client：伺服器要求斷線
    /// </summary>
    public class B2C_DisconnectClient : ProtocolBase
    {
        public uint uResult;            // DEFINE.RESULT，斷線原因
    }
}
