/*
 * Declares interfaces for Play Games player stats: a Result carrying a Status, a callback that
 * receives a typed Result, a Stats service whose loadPlayerStats takes an API client and a flag
 * and returns a pending result, and the result type that exposes PlayerStats.
 */
namespace Com.Google.Android.Gms.Common.Api {
    public interface Result  {
        global::Com.Google.Android.Gms.Common.Api.Status getStatus() ;
    }
    public interface ResultCallback<R>  where R : global::Com.Google.Android.Gms.Common.Api.Result {
        void onResult(R arg_Result_1) ;
    }
}
namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats  {
        global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2) ;
    }
    public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result {
        global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats() ;
    }
}
