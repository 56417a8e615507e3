/*
 * Sends the score with the account ID to the game server and never invokes the callback. Showing
 * the leaderboard does nothing.
 */
using BT.Network.Protocols;
using UnityEngine;

public class ServerRank : Rank
{
    public override void ReportScore(long Score, System.Action<bool> CallBack)
    {
        TalvoviaTool.Send(new BT.Network.Protocols.ReportScore() { Aid = GData.g_PlayerData.AccountData.lAID, GamePoint = Score });
    }

    public override void ShowLeaderboardUI(System.Action<bool> CallBack)
    {

    }
}
