/*
 * Ad provider contract: initialize, then show reward or interstitial ads, with a two-bool callback
 * for each.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public interface IAdvertisement
{
    void Initialize();
    void ShowRewardAd(Action<bool,bool> CallBack);
    void ShowInterstitialAd(Action<bool,bool> CallBack);
}
