/*
 * Adapts Unity Ads to IAdvertisement: each show call plays a named placement and reports two flags
 * to its callback, whether an ad was shown and whether it finished.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAD : IAdvertisement
{
    public string GameID { get { return "YOUR_UNITY_ADS_GAME_ID"; } }

    /// <summary>
    /// Implemented explicitly, so these members are reachable only through an IAdvertisement
    /// reference.
    /// </summary>
    void IAdvertisement.Initialize()
    {
        Advertisement.Initialize(GameID);
    }

    void IAdvertisement.ShowInterstitialAd(Action<bool, bool> CallBack)
    {
        // When the placement isn't ready, the callback gets (false, false) at once and nothing is
        // shown.
        if (Advertisement.IsReady("Video"))
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback = result =>
                {
                    if (CallBack != null)
                    {
                        // Any show result reports true first; the second flag is true only for
                        // Finished, so a skipped or failed ad gives false.
                        CallBack(true, result == ShowResult.Finished);
                    }
                }
            };
            Advertisement.Show("Video", options);
        }
        else
        {
            if (CallBack != null)
            {
                CallBack(false, false);
            }
        }
    }

    void IAdvertisement.ShowRewardAd(Action<bool, bool> CallBack)
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions
            {
                resultCallback = result =>
                {
                    if (CallBack != null)
                    {
                        CallBack(true, result == ShowResult.Finished);
                    }
                }
            };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            if (CallBack != null)
            {
                CallBack(false, false);
            }
        }
    }
}
