/*
 * Reads and posts scores through GameSparks. LoadLeaderboards fetches the entries around the
 * player on every board into five parallel lists, one request per board. The rank, score and
 * top-list getters read the cached rows of the board they are given. Every call first checks
 * that player services report a live connection, and otherwise does nothing or returns -1 or null;
 * a player without an entry also gets -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GameSparksLeaderboards : Singleton<GameSparksLeaderboards>, ILeaderboadrs
{
    /// <summary>
    /// Parallel lists filled together in LoadLeaderboards: index i in each describes the same row,
    /// so they must keep the same length and order. LeaderboardIDs holds the row's board.
    /// </summary>
    List<string> LeaderboardNames = new List<string>();
    List<long> LeaderboardRanks = new List<long>();
    List<long> LeaderboardValues = new List<long>();
    List<string> LeaderboardUserIDs = new List<string>();
    List<LeaderboardID> LeaderboardIDs = new List<LeaderboardID>();
	bool leaderboardsloaded = false;

	/// <summary>
	/// JSON attribute that holds the score, both in posted events and in loaded entries.
	/// </summary>
	readonly string ScoreAttribute = "Score";

    public void LoadLeaderboards(Action onLoad, Action onFailed)
    {
       if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;

        Array ids = Enum.GetValues(typeof(LeaderboardID));
        int answers = 0;
        foreach (LeaderboardID id in ids)
        new AroundMeLeaderboardRequest()
        .SetLeaderboardShortCode(id.ToString())
        .SetEntryCount(10)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Singleton<Dispather>.GetInstance().Logger.WriteLog(response.Errors.JSON);
                    if (onFailed != null) onFailed();
                    return;
                }

                // Removing this board's rows from all five lists together keeps their indices aligned.
                for (int i = LeaderboardIDs.Count - 1; i >= 0; i--)
                {
                    if (LeaderboardIDs[i] != id) continue;
                    LeaderboardNames.RemoveAt(i);
                    LeaderboardRanks.RemoveAt(i);
                    LeaderboardValues.RemoveAt(i);
                    LeaderboardUserIDs.RemoveAt(i);
                    LeaderboardIDs.RemoveAt(i);
                }

                foreach (var leaderboardEntry in response.Data)
                {
                    LeaderboardNames.Add(leaderboardEntry.UserName);
                    LeaderboardRanks.Add(leaderboardEntry.Rank.Value);
                    // The score is read from the entry's Score attribute as text and parsed to a
                    // long.
                    LeaderboardValues.Add(Convert.ToInt64(leaderboardEntry.JSONData[ScoreAttribute].ToString()));
                    LeaderboardUserIDs.Add(leaderboardEntry.UserId);
                    LeaderboardIDs.Add(id);
                }
				leaderboardsloaded = true;
                if (++answers == ids.Length && onLoad != null)
                    onLoad();

            });
    }

    public long GetCurrentPlayerScore(LeaderboardID leaderboardId)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return -1;
        if (!leaderboardsloaded) return -1;
        // Finds the player's row by comparing each stored user id with the locally saved PlayerID.
        int i = FindRow(leaderboardId, row => LeaderboardUserIDs[row] == PlayerBinaryDataManager.PlayerData.PlayerID);
        return i < 0 ? -1 : LeaderboardValues[i];
    }

    public long GetCurrentPlayerRank(LeaderboardID leaderboardId)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return -1;
        if (!leaderboardsloaded) return -1;
        int i = FindRow(leaderboardId, row => LeaderboardUserIDs[row] == PlayerBinaryDataManager.PlayerData.PlayerID);
        return i < 0 ? -1 : LeaderboardRanks[i];
    }

    int FindRow(LeaderboardID leaderboardId, Predicate<int> match)
    {
        for (int i = 0; i < LeaderboardIDs.Count; i++)
            if (LeaderboardIDs[i] == leaderboardId && match(i)) return i;
        return -1;
    }

    public void PostScore(long score, LeaderboardID leaderboardId, Action onPost)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;

        // Posts the score as an event named after the leaderboard id, carrying the score
        // attribute. onPost runs only on success; errors are only logged.
        new LogEventRequest().SetEventKey(leaderboardId.ToString())
        .SetEventAttribute(ScoreAttribute, score)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Singleton<Dispather>.GetInstance().Logger.WriteLog(response.Errors.JSON);
                }
                else
                {
                    if (onPost != null)
                        onPost();
                }
            });
    }

    public LeaderboardEntry[] GetTop(LeaderboardID leaderboardId, int count, string timeSpan = null, string group = null)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return null;
		// Starts a fresh asynchronous load; the loop below reads the lists left by the last
		// completed load.
		LoadLeaderboards(null, null);
        List<LeaderboardEntry> list = new List<LeaderboardEntry>();
        for (int i = 0; i < LeaderboardUserIDs.Count; i++)
        {
            // Orders the board's rows by rank from 1 and stops at the first rank not loaded. For
            // ranks [3,1,2] the output takes rows 1, 2, 0. count, timeSpan and group are not used.
            int index = FindRow(leaderboardId, row => LeaderboardRanks[row] == (i + 1));
            if (index < 0) break;
            LeaderboardEntry entry = new LeaderboardEntry();
            entry.Name = LeaderboardNames[index];
            entry.Score = LeaderboardValues[index];
            list.Add(entry);
        }
        return list.ToArray();
    }
}
