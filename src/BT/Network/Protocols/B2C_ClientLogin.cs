/*
 * Wraps one LoginData, which Json.NET packs as a nested object inside this protocol's JSON.
 */
using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// BalanceServer -> Client：登入成功，帶玩家資料
    /// </summary>
    public class B2C_ClientLogin : ProtocolBase
    {
        public LoginData LoginData;
    }
}
