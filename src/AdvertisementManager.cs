/*
 * Keeps an ordered list of ad providers and shows reward or interstitial ads as a waterfall. A
 * request goes to the first provider, and whenever one reports that it displayed nothing, the next
 * one is tried, until one displays or the list runs out. Initialize must run first, since it fills
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class AdvertisementManager {
    private static List<IAdvertisement> InstanceCol = new List<IAdvertisement>();

    public static void Initialize() {
        Create();
        for (int i = 0; i < InstanceCol.Count; i++)
        {
            InstanceCol[i].Initialize();
        }
    }

    static void Create() {
        // List order is the fallback order, so the provider added first is asked first.
        InstanceCol.Add(new UnityAD());
        InstanceCol.Add(new ViidleAD());
    }
    
	public static void ShowRewardAd(Action<bool,bool> CallBack)
    {
        int Index = 0;
        Action Show = null;
        // Show is declared as null first so the lambda can call itself, and Index is shared by the
        // closure so each retry moves down the list. Example: with two providers, isDisplay false
        // from the first sets Index to 1 and asks the second; a second false makes Index 2 and
        // ends with CallBack(false, false).
        Show = () =>
        {
            if (Index >= InstanceCol.Count) {
                if (CallBack != null) {
                    CallBack(false,false);
                }
                return;
            }
            var Instance = InstanceCol[Index];
            Instance.ShowRewardAd((bool isDisplay, bool isSuccess) => {
                if (isDisplay)
                {
                    if (CallBack != null)
                    {
                        CallBack(isDisplay, isSuccess);
                    }
                }
                else {
                    ++Index;
                    Show();
                }

            });
        };
        Show();
    }
    
	public static void ShowInterstitialAd(Action<bool, bool> CallBack)
    {
        int Index = 0;
        Action Show = null;
        Show = () =>
        {
            if (Index >= InstanceCol.Count)
            {
                if (CallBack != null)
                {
                    CallBack(false, false);
                }
                return;
            }
            var Instance = InstanceCol[Index];
            Instance.ShowInterstitialAd((bool isDisplay, bool isSuccess) =>
            {
                if (isDisplay)
                {
                    if (CallBack != null)
                    {
                        CallBack(isDisplay, isSuccess);
                    }
                }
                else
                {
                    ++Index;
                    Show();
                }

            });
        };
        Show();
    }
}
