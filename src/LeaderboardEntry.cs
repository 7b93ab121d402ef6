/// <summary>
/// One leaderboard row: a player's display name and score.
/// </summary>
public class LeaderboardEntry
{
    public string Name;
    public long Score;
}
