/*
 * Leaderboard access behind one lazily created singleton. On first access, Instance builds either
 * the server-backed subclass or the Google Play Games one, depending on
 * GameMainObj.g_Self.UseServer. The base methods do nothing, except ShowLeaderboardUI, which
 * reports failure. The Google version needs Activate to run first: that installs Play Games as
 * Unity's active Social platform, which Login and ReportScore then call through.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System;

public class Rank
{
    private static Rank Singleton;
    public static Rank Instance
    {
        get
        {
            if (Singleton == null)
            {
                // The choice is fixed on first access, so later changes to UseServer do not switch
                // implementations.
                Singleton = CreateRank();
            }

            return Singleton;
        }
    }

    public virtual string BoardName
    {
        get
        {
            return "cuiteranking";
        }
    }

    public static Rank CreateRank()
    {
        if (GameMainObj.g_Self.UseServer)
        {
            return new ServerRank();
        }
        else
        {
            return new GoogleRank();
        }
    }

    public virtual void Activate()
    {

    }

    public virtual void Login(System.Action<bool> CallBack)
    {

    }

    public virtual void ReportScore(long Score, System.Action<bool> CallBack)
    {

    }

    public virtual void ShowLeaderboardUI(System.Action<bool> CallBack)
    {
        // Callers of the base version still receive an answer, and it is always false.
        if (CallBack != null)
        {
            CallBack(false);
        }
    }

    protected class GoogleRank : Rank
    {
        internal GoogleRank()
        {
        }

        public override string BoardName
        {
            get
            {
                return "LEADERBOARD_ID";
            }
        }

        public override void Activate()
        {
            // Builds a default client configuration with no extra options.
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            // Makes Play Games the Social.Active platform, so the Social.localUser and
            // Social.ReportScore calls below go to it.
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        public override void Login(System.Action<bool> CallBack)
        {
            Social.localUser.Authenticate((bool success, string msg) => {
                Console.Write(msg);

                if (CallBack != null)
                {
                    CallBack(success);
                }
            });
        }

        public override void ReportScore(long Score, System.Action<bool> CallBack)
        {
            Social.ReportScore(Score, BoardName, (bool success) => {
                if (CallBack != null)
                {
                    CallBack(success);
                }
            });
        }

        public override void ShowLeaderboardUI(System.Action<bool> CallBack)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(BoardName, GooglePlayGames.BasicApi.LeaderboardTimeSpan.AllTime, (GooglePlayGames.BasicApi.UIStatus status) => {
                Console.Write(status);
                if (CallBack != null)
                {
                    // Only a Valid status maps to true; every other status reports false.
                    CallBack(status == GooglePlayGames.BasicApi.UIStatus.Valid);
                }
            });
        }
    }
}
