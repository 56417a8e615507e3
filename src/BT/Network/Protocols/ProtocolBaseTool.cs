/*
 * Deep-copies a protocol with a Json.NET round trip.
 */
using Newtonsoft.Json;

using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    public static class ProtocolBaseTool
    {
        /// <summary>
        /// 深層複製：同類別的新物件，陣列與子物件也是新的
        /// </summary>
        public static T Clone<T>(T Protocol) where T : ProtocolBase
        {
            if (Protocol == null)
            {
                return null;
            }
            // Deserializing to Protocol.GetType() rather than T keeps a subclass's type and fields
            // when T is a base class.
            return (T)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(Protocol), Protocol.GetType());
        }
    }
}
