/*
 * Connects to a fixed address with a 5-second limit. StartClient blocks the caller until the
 * connect finishes or times out. It then either starts the read thread or closes the socket and
 * raises UnConnectEvent.
 */
using System;
using System.Net.Sockets;

namespace SocketLibs
{
    /// <summary>
    /// 連到伺服器的 TcpSocket
    /// </summary>
    public class TcpSocketClient : TcpSocket
    {
        // 連線逾時 (毫秒)
        private const int ConnectTimeout = 5000;

        private string m_IP;
        private int m_Port;

        /// <summary>
        /// 連不上伺服器時發一次
        /// </summary>
        public event Action UnConnectEvent;

        public TcpSocketClient(string IP, int Port)
        {
            m_IP = IP;
            m_Port = Port;
            m_Socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
        }

        /// <summary>
        /// 在呼叫的執行緒上連線，連上後即可 Send，並開始在背景執行緒讀取；連不上時發 UnConnectEvent
        /// </summary>
        public void StartClient()
        {
            bool IsConnected = false;
            try
            {
                // Wait returns false on timeout. A failed connect, such as a refusal or an unknown
                // host, arrives wrapped in AggregateException, hence GetBaseException.
                IsConnected = m_Socket.ConnectAsync(m_IP, m_Port).Wait(ConnectTimeout);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetBaseException().Message);
            }

            if (IsConnected == false)
            {
                m_Socket.Close();
                if (UnConnectEvent != null)
                {
                    UnConnectEvent();
                }
                return;
            }

            StartReceive();
        }
    }
}
