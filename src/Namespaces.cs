// 原始碼有 using、但沒有用到其中型別的命名空間

namespace BT.Util { }
namespace TalvoviaCore { }
namespace TalvoviaAd { }
namespace Assets.Scripts { }
namespace BT.Network.Serializers { }
namespace BT.Network.Constants { }
