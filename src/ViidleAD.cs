/*
 * Adapts Viidle ads to IAdvertisement with one reward and one interstitial instance, both
 * auto-reloading and loaded up front. Each show call rewires the instance's events so a single
 * callback receives whether the video was displayed and whether a reward was earned.
 */
using System;
using UnityEngine;
using ViidleUnityPlugin.AD;

public class ViidleAD : IAdvertisement
{
    ViidleAd RewardAd;
    ViidleAd InterstitialAd;

    string RewardUnit { get { return "YOUR_VIIDLE_REWARD_UNIT_ID"; } }
    string InterstitialUnit { get { return "YOUR_VIIDLE_INTERSTITIAL_UNIT_ID"; } }

    public void Initialize()
    {
        RewardAd = ViidleAd.NewInstance(RewardUnit);
        InterstitialAd = ViidleAd.NewInstance(InterstitialUnit);

        RewardAd.SetAutoReload(true);
        InterstitialAd.SetAutoReload(true);

        SetInstanceEvent(RewardAd, null);
        SetInstanceEvent(InterstitialAd, null);

        RewardAd.Load();
        InterstitialAd.Load();
    }

    private void SetInstanceEvent(ViidleAd ViidleAdInstance, Action<bool, bool> CallBack)
    {
        // Fresh flags per call: every wiring replaces all event handlers, so only the latest
        // callback is reported, and Initialize's null callback drops events until a show.
        bool Result = false;
        bool IsDisPlay = false;

        ViidleAdInstance.LoadCompleted = instance => { };
        ViidleAdInstance.LoadFailed = (instance, errorCode, errorMessage) =>
        {
            if (CallBack != null)
            {
                // Whichever of load failure, show failure or close comes first reports the flags;
                // clearing the captured callback keeps it to one call per wiring.
                CallBack(IsDisPlay, Result);
                CallBack = null;
            }
        };
        ViidleAdInstance.ShowVideoFailed = instance =>
        {
            if (CallBack != null)
            {
                CallBack(IsDisPlay, Result);
                CallBack = null;
            }
        };
        ViidleAdInstance.VideoDisplayed = instance => { IsDisPlay = true; };
        ViidleAdInstance.VideoClosed = instance =>
        {
            if (CallBack != null)
            {
                CallBack(IsDisPlay, Result);
                CallBack = null;
            }
        };
        // Result becomes true only through RewardCompleted.
        ViidleAdInstance.RewardCompleted = (instance, currencyName, currencyAmount) => { Result = true; };
    }

    public void ShowInterstitialAd(Action<bool, bool> CallBack)
    {
        if (InterstitialAd.IsReady == false)
        {
            if (CallBack != null)
            {
                CallBack(false, false);
            }
            return;
        }
        SetInstanceEvent(InterstitialAd, CallBack);
        // Mutes all audio through AudioListener just before the ad is shown; the not-ready path
        // returns before this.
        AudioListener.volume = 0;
        InterstitialAd.Show();
    }

    public void ShowRewardAd(Action<bool, bool> CallBack)
    {
        if (RewardAd.IsReady == false)
        {
            if (CallBack != null)
            {
                CallBack(false, false);
            }
            return;
        }

        SetInstanceEvent(RewardAd, CallBack);
        AudioListener.volume = 0;
        RewardAd.Show();
    }
}
