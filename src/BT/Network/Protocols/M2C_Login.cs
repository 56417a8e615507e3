using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// MainServer -> Client：登入結果，成功時帶 BalanceServer 的位址與登入用的 Key
    /// </summary>
    public class M2C_Login : ProtocolBase
    {
        public uint Result;             // DEFINE.RESULT
        public string pIP;
        public int nPort;
        public long lKey;
    }
}
