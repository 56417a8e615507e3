/// <summary>
/// Holds the Play Games leaderboard ID string for the rush ranking.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_rush_ranking = "YOUR_LEADERBOARD_ID";
}
