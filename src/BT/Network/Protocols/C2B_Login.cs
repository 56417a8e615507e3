using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Client -> BalanceServer：以 M2C_Login 的 Key 登入
    /// </summary>
    public class C2B_Login : ProtocolBase
    {
        public long lKey;
    }
}
