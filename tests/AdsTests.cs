/*
 * Checks that a rewarded ad and then an interstitial ad are both shown, by Viidle when Unity Ads
 * is unavailable, and that both report neither displayed nor successful when both providers are
 * unavailable.
 */
using System.Collections.Generic;
using UnityEngine.Advertisements;
using ViidleUnityPlugin.AD;
using Xunit;

public class AdsTests
{
    [Theory]
    [InlineData(true, true, true)]
    [InlineData(false, true, true)]
    [InlineData(false, false, false)]
    public void AnAdNotReadyFallsToTheNextProvider(bool unityReady, bool viidleReady, bool shown)
    {
        World.Fresh();
        AdvertisementManager.Initialize();
        Advertisement.Unavailable = !unityReady;
        // IsReady reads Unavailable when it is asked, so setting it after Initialize still takes
        // effect.
        ViidleAd.Unavailable = !viidleReady;
        List<bool> results = new List<bool>();
        AdvertisementManager.ShowRewardAd((display, success) => results.AddRange(new[] { display, success }));
        AdvertisementManager.ShowInterstitialAd((display, success) => results.AddRange(new[] { display, success }));
        Assert.Equal(new[] { shown, shown, shown, shown }, results);
    }
}
