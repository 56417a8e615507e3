/*
 * Turns a protocol object into bytes and back. Pack writes the runtime type's full name, a
 * newline, then the object's public data as JSON. Unpack splits the text at the first newline and
 * looks the name up among this assembly's non-abstract ProtocolBase subclasses. Json.NET then
 * rebuilds an object of that type from the JSON.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace BT.Network.ProBase
{
    /// <summary>
    /// 協議的基底類別。
    /// 打包格式 (UTF-8)：類別全名 + '\n' + 欄位的 JSON，如 "BT.Network.Protocols.C2B_Login\n{"lKey":5}"
    /// </summary>
    public abstract class ProtocolBase
    {
        /// <summary>
        /// 打包成 Byte 陣列，Unpack 可還原成同類別、同數值的協議
        /// </summary>
        public byte[] Pack()
        {
            return Encoding.UTF8.GetBytes(GetType().FullName + "\n" + JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// 解開 Pack 的結果。類別名稱不是本組件的協議時丟出 FormatException
        /// </summary>
        public static ProtocolBase Unpack(byte[] Data)
        {
            string aText = Encoding.UTF8.GetString(Data);
            int nIndex = aText.IndexOf('\n');
            if (nIndex < 0)
            {
                throw new FormatException("Protocol has no type name");
            }

            string aName = aText.Substring(0, nIndex);
            // The type is looked up only in ProtocolBase's own assembly. A name from any other
            // assembly, or one that is not a protocol such as System.String, ends in
            // FormatException and is never instantiated.
            Type aType = typeof(ProtocolBase).Assembly.GetType(aName);
            if (aType == null || aType.IsAbstract || typeof(ProtocolBase).IsAssignableFrom(aType) == false)
            {
                throw new FormatException("Unknown protocol " + aName);
            }

            return (ProtocolBase)JsonConvert.DeserializeObject(aText.Substring(nIndex + 1), aType);
        }
    }
}
