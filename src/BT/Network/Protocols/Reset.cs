/*
 * Carries which reset schedule fired; Json.NET packs the enum as its number.
 */
using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Server -> Client：定時重置通知
    /// </summary>
    public class Reset : ProtocolBase
    {
        public DEFINE.SERVER_VALUE_TYPE GetOrSetResetType { get; set; }
    }
}
