// Stand-in for the Google Play Games plugin: once activated it is the Social platform; a local
// player signs in, reported scores are kept per board, and the leaderboard UI answers Valid once
// signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus { Valid = 1, NotAuthorized = -3 }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform s_Instance;
        public static PlayGamesPlatform Instance { get { if (s_Instance == null) s_Instance = new PlayGamesPlatform(); return s_Instance; } }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { s_Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId, BasicApi.LeaderboardTimeSpan span, Action<BasicApi.UIStatus> callback)
        {
            if (callback != null) callback(authenticated ? BasicApi.UIStatus.Valid : BasicApi.UIStatus.NotAuthorized);
        }
    }
}
