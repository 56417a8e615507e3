/*
 * Wraps one connected socket. Send writes under a lock so that calls from several threads do not
 * interleave. StartReceive starts a background thread that copies each read into a fresh array for
 * ReceiveDataEvent. When the peer closes, a socket error occurs or a handler throws, that loop
 * ends, closes the socket and raises DisconnectEvent on the same thread.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace SocketLibs
{
    /// <summary>
    /// 一條 TCP 連線。StartReceive 後在背景執行緒讀取，收到的資料與斷線以事件通知 (在讀取執行緒上)
    /// </summary>
    public class TcpSocket
    {
        protected Socket m_Socket;

        private readonly object m_SendLock = new object();

        /// <summary>
        /// 每次讀到資料發一次，資料為這次讀到的 Bytes
        /// </summary>
        public event Action<byte[]> ReceiveDataEvent;

        /// <summary>
        /// 連線關閉時 (對方斷線、錯誤或 Disconnect) 發一次
        /// </summary>
        public event Action DisconnectEvent;

        protected TcpSocket()
        {
        }

        /// <summary>
        /// 包裝已連線的 Socket，如 TcpListener.AcceptSocket 取得的
        /// </summary>
        public TcpSocket(Socket socket)
        {
            m_Socket = socket;
        }

        /// <summary>
        /// 送出全部資料。未連線或已斷線時丟出例外
        /// </summary>
        public void Send(byte[] Data)
        {
            lock (m_SendLock)
            {
                m_Socket.Send(Data);
            }
        }

        public void Disconnect()
        {
            try
            {
                m_Socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                // 未連線或已關閉
            }
            // Shutdown errors are swallowed so that Close still runs. This is why the read loop
            // can call Disconnect even after an earlier, outside one.
            m_Socket.Close();
        }

        /// <summary>
        /// 開始在背景執行緒讀取
        /// </summary>
        public void StartReceive()
        {
            Thread aThread = new Thread(ReceiveLoop);
            aThread.IsBackground = true;
            aThread.Start();
        }

        private void ReceiveLoop()
        {
            byte[] aBuffer = new byte[8192];
            try
            {
                while (true)
                {
                    int nCount = m_Socket.Receive(aBuffer);
                    // A count of 0 means the peer closed its side.
                    if (nCount <= 0)
                    {
                        break;
                    }

                    byte[] aData = new byte[nCount];
                    // The copy is needed because aBuffer is reused by the next Receive while
                    // handlers may keep the array.
                    Buffer.BlockCopy(aBuffer, 0, aData, 0, nCount);
                    if (ReceiveDataEvent != null)
                    {
                        ReceiveDataEvent(aData);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                // 處理資料時出錯 (如封包格式不對)，斷線
                Console.WriteLine(e);
            }

            // Reached on every exit from the loop, so a handler's exception also cuts the
            // connection.
            Disconnect();

            if (DisconnectEvent != null)
            {
                DisconnectEvent();
            }
        }
    }
}
