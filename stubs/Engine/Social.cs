// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active
// platform signs in a local player and keeps the scores reported to each board. A platform such as
// Google Play Games replaces it through Social.Active.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    // Unity's own platform: a local player who signs in, with scores kept per board.
    public class Local : ISocialPlatform, ILocalUser
    {
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            if (callback != null) callback(true, "Authenticated");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) Scores[board] = score;
            if (callback != null) callback(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active = new SocialPlatforms.Local();
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}
