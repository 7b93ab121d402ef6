/*
 * Leaderboard contract: loading with success and failure callbacks, the player's score and rank,
 * posting scores, and top lists by span or group.
 */
using System;

public interface ILeaderboadrs
{
    void LoadLeaderboards(Action onLoad, Action onFailed);
    long GetCurrentPlayerScore(LeaderboardID leaderboardId);
    long GetCurrentPlayerRank(LeaderboardID leaderboardId);
    void PostScore(long score, LeaderboardID leaderboardId, Action onPost = null);
    LeaderboardEntry[] GetTop(LeaderboardID leaderboardId, int count, string timeSpan = null, string group = null);
}
