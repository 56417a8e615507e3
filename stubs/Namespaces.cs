// Stand-in for SDK namespaces that the game's scripts import and use nothing from: DOTween
// (DG.Tweening), UnityEngine.Networking,
// UnityEngine.SocialPlatforms.GameCenter, UnityEngine.Purchasing.Extension, and the Google Play
// Games native layer. Also the types that the vendored files in src/GooglePlayGames and src/Com
// name, declared empty.
namespace DG.Tweening { }
namespace UnityEngine.Networking { }
namespace UnityEngine.SocialPlatforms.GameCenter { }
namespace UnityEngine.Purchasing.Extension { }
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
    public class TokenClient { }
}
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }
    public enum ResponseStatus { }
    public class PlayerStats { }
}
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> { }
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
