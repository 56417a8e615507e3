/*
 * Dispatches one whole packet. OnProtocolReceived unpacks it with ProtocolBase.Unpack, matches the
 * object's runtime type against six protocol classes and raises that class's event with the
 * sending socket, so subscribers get typed objects instead of bytes. A protocol with no case, such
 * as C2B_Login or ReportScore, is dropped silently. A case whose event has no subscriber does
 * nothing.
 */
using System;
using BT.Network.ProBase;
using BT.Network.Protocols;
using SocketLibs;

namespace BT.Network
{
    /// <summary>
    /// 解開完整的協議封包，依協議的類別發出對應的事件
    /// </summary>
    public class ProtocolReceived
    {
        public event Action<TcpSocket, MaxConnect> OnMaxConnectReceived;
        public event Action<TcpSocket, M2C_Login> OnM2C_LoginReceived;
        public event Action<TcpSocket, Reset> OnResetReceived;
        public event Action<TcpSocket, B2C_DisconnectClient> OnB2C_DisconnectClientReceived;
        public event Action<TcpSocket, B2C_ClientLogin> OnB2C_ClientLoginReceived;
        public event Action<TcpSocket, GetRankData> OnGetRankDataReceived;

        /// <summary>
        /// Message 為 ProtocolBase.Pack 的結果。沒有對應事件的協議略過，無法解開時丟出 FormatException
        /// </summary>
        public virtual void OnProtocolReceived(TcpSocket Remote, byte[] Message)
        {
            // Unpack throws FormatException for an unknown name and lets Json.NET errors through.
            // Nothing here catches either, so both reach whoever passed in the message.
            switch (ProtocolBase.Unpack(Message))
            {
                case MaxConnect p:
                    if (OnMaxConnectReceived != null) OnMaxConnectReceived(Remote, p);
                    break;
                case M2C_Login p:
                    if (OnM2C_LoginReceived != null) OnM2C_LoginReceived(Remote, p);
                    break;
                case Reset p:
                    if (OnResetReceived != null) OnResetReceived(Remote, p);
                    break;
                case B2C_DisconnectClient p:
                    if (OnB2C_DisconnectClientReceived != null) OnB2C_DisconnectClientReceived(Remote, p);
                    break;
                case B2C_ClientLogin p:
                    if (OnB2C_ClientLoginReceived != null) OnB2C_ClientLoginReceived(Remote, p);
                    break;
                case GetRankData p:
                    if (OnGetRankDataReceived != null) OnGetRankDataReceived(Remote, p);
                    break;
            }
        }
    }
}
