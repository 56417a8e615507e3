// Stand-in for the Viidle ad plugin (ViidleUnityPlugin.AD): an ad unit is ready once loaded, and
// showing reports the video displayed, rewarded and closed. A test may set Unavailable to make
// loads fail.
using System;

namespace ViidleUnityPlugin.AD
{
    public class ViidleAd
    {
        /// <summary>Test only: loads fail and no unit is ready.</summary>
        public static bool Unavailable;

        public readonly string UnitId;
        bool m_Loaded;

        public Action<ViidleAd> LoadCompleted;
        public Action<ViidleAd, int, string> LoadFailed;
        public Action<ViidleAd> ShowVideoFailed;
        public Action<ViidleAd> VideoDisplayed;
        public Action<ViidleAd> VideoClosed;
        public Action<ViidleAd, string, int> RewardCompleted;

        ViidleAd(string unitId) { UnitId = unitId; }

        public static ViidleAd NewInstance(string unitId) { return new ViidleAd(unitId); }

        public bool IsReady { get { return m_Loaded && !Unavailable; } }
        public bool AutoReload { get; private set; }
        public void SetAutoReload(bool autoReload) { AutoReload = autoReload; }

        public void Load()
        {
            m_Loaded = !Unavailable;
            if (m_Loaded) { if (LoadCompleted != null) LoadCompleted(this); }
            else if (LoadFailed != null) LoadFailed(this, 1, "No fill");
        }

        public void Show()
        {
            if (!IsReady)
            {
                if (ShowVideoFailed != null) ShowVideoFailed(this);
                return;
            }
            m_Loaded = AutoReload;
            if (VideoDisplayed != null) VideoDisplayed(this);
            if (RewardCompleted != null) RewardCompleted(this, "coin", 1);
            if (VideoClosed != null) VideoClosed(this);
        }
    }
}
