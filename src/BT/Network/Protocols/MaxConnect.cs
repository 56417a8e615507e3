using BT.Network.ProBase;

namespace BT.Network.Protocols
{
    /// <summary>
    /// Server -> Client：連線數已滿
    /// </summary>
    public class MaxConnect : ProtocolBase
    {
    }
}
