/*
 * Debug window whose three buttons, wired in Ini, open the leaderboard UI, report a fixed score of
 * 100 through Rank.Instance, and clear GameMainObj.text. Results are only written to the console.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Test : GeneralWnd<Test>
{
    public GameObject RewardBtn;
    public GameObject InterstitialBtn;
    public GameObject ClearBtn;

    public Text Tt;

    protected override void Ini()
    {
        base.Ini();




        UIEventListener.Get(RewardBtn).onClick = () =>
        {
            Rank.Instance.ShowLeaderboardUI((bool success) =>
            {
                Console.Write("ShowLeaderboardUI : " + success);
            });
        };

        UIEventListener.Get(InterstitialBtn).onClick = () =>
        {
            // When Rank is the server-backed version, this callback is never invoked, so no log
            // line appears.
            Rank.Instance.ReportScore(100, (bool success) =>
            {
                Console.Write("ReportScore : " + success);
            });
        };

        UIEventListener.Get(ClearBtn).onClick = () =>
        {
            GameMainObj.text = string.Empty;
        };
    }
}
