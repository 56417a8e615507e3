// Stand-in for Unity Ads (UnityEngine.Advertisements): a placement is ready once initialised, and
// showing reports the video watched to the end. A test may set Unavailable to make it not ready,
// and reads the placements Shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        /// <summary>Test only: no placement is ready.</summary>
        public static bool Unavailable;
        /// <summary>Test only: the placements shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static void Initialize(string gameId) { isInitialized = true; }
        public static bool IsReady(string placementId) { return isInitialized && !Unavailable; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (IsReady(placementId)) Shown.Add(placementId);
            if (options != null && options.resultCallback != null)
                options.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
