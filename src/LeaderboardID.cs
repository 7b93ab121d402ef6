/// <summary>
/// Leaderboards; each name is the server's short code.
/// </summary>
public enum LeaderboardID
{
    PlayersTop,
    ArenaTop,
}
