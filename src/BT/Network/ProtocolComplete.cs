/*
 * Rebuilds length-prefixed packets from TCP fragments of any size. Each ReceiveData call adds the
 * fragment to the held remainder, cuts out every whole packet and keeps the tail for the next
 * call. Only after that does it raise CompleteProtocolEvent, once per packet, in arrival order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BT.Network
{
    /// <summary>
    /// 把 Socket 收到的片段接成完整的協議封包。
    /// 封包格式同 TalvoviaTool.ProtocolToBinary：4 bytes 內容長度 (BitConverter，不含這 4 bytes) + 內容
    /// </summary>
    public class ProtocolComplete
    {
        /// <summary>
        /// 每收齊一個封包發一次，參數為封包內容 (不含長度)
        /// </summary>
        public event Action<byte[]> CompleteProtocolEvent;

        // 尚未收齊的資料
        private byte[] m_Buffer = new byte[0];

        public void ReceiveData(byte[] Data)
        {
            byte[] aBuffer = new byte[m_Buffer.Length + Data.Length];
            Buffer.BlockCopy(m_Buffer, 0, aBuffer, 0, m_Buffer.Length);
            Buffer.BlockCopy(Data, 0, aBuffer, m_Buffer.Length, Data.Length);

            List<byte[]> aProtocols = new List<byte[]>();
            int nOffset = 0;
            // Example: with nothing held, a 10-byte fragment with prefix 3, 3 content bytes and 3
            // more bytes yields one packet. nOffset becomes 7, and those 3 bytes wait because a
            // prefix needs 4.
            while (aBuffer.Length - nOffset >= 4)
            {
                int nLength = BitConverter.ToInt32(aBuffer, nOffset);
                if (nLength < 0)
                {
                    // All held bytes are dropped before throwing, so the next call starts afresh
                    // at the first byte of its own fragment.
                    m_Buffer = new byte[0];
                    throw new InvalidDataException("Protocol length " + nLength);
                }

                if (aBuffer.Length - nOffset - 4 < nLength)
                {
                    break;
                }

                byte[] aProtocol = new byte[nLength];
                Buffer.BlockCopy(aBuffer, nOffset + 4, aProtocol, 0, nLength);
                aProtocols.Add(aProtocol);
                nOffset += 4 + nLength;
            }

            // 留下不完整的部分給下一個片段
            m_Buffer = new byte[aBuffer.Length - nOffset];
            Buffer.BlockCopy(aBuffer, nOffset, m_Buffer, 0, m_Buffer.Length);

            // Handlers run only once m_Buffer holds just the unfinished tail, so a packet already
            // cut is never cut again.
            foreach (byte[] aProtocol in aProtocols)
            {
                if (CompleteProtocolEvent != null)
                {
                    CompleteProtocolEvent(aProtocol);
                }
            }
        }
    }
}
