using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Client -> MainServer：登入或註冊
    /// </summary>
    public class C2M_Login : ProtocolBase
    {
        public bool CreateAccount;      // true 為註冊
        public string Account;
        public string PassWord;
        public string NickName;         // 註冊時使用
    }
}
