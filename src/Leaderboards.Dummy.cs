/*
 * Offline leaderboard back-end that answers with fixed data, so UI flows can run without a server.
 * Load, post and top-score requests each start a coroutine that waits two seconds and then calls
 * the success callback. The getters return constants.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DummyLeaderboards : Singleton<DummyLeaderboards>, ILeaderboadrs
{
	/// <summary>
	/// onFailed is never called; the load always succeeds.
	/// </summary>
	public void LoadLeaderboards(Action onLoad, Action onFailed)
	{
		StartCoroutine(LoadingLeaderboards(onLoad));
	}

	private IEnumerator LoadingLeaderboards(Action onLoad)
	{
		yield return new WaitForSeconds(2);
		if (onLoad != null)
			onLoad();
	}

	public long GetCurrentPlayerScore(LeaderboardID leaderboardId)
	{
		return 100500;
	}

	public void PostScore(long score, LeaderboardID leaderboardId, Action onPost)
	{
		StartCoroutine(PostingScore(onPost));
	}

	private IEnumerator PostingScore(Action onPost)
	{
		yield return new WaitForSeconds(2);
		if (onPost != null)
			onPost();
	}

	public void LoadTopScores(LeaderboardID leaderboardId, int count, Action onLoad, string timeSpan = null, string group = null)
	{
		StartCoroutine(LoadingTopLeaderboards(onLoad));
	}

	private IEnumerator LoadingTopLeaderboards(Action onLoad)
	{
		yield return new WaitForSeconds(2);
		if (onLoad != null)
			onLoad();
	}

	public long GetCurrentPlayerRank(LeaderboardID leaderboardId)
	{
		return 1;
	}


	/// <summary>
	/// Builds count fake rows. Row 0 is the current player with score 100500, and row i scores
	/// 10000*(count-i). For example, count 3 gives 100500, 20000, 10000. A count of 0 or less gives
	/// an empty array.
	/// </summary>
	public LeaderboardEntry[] GetTop(LeaderboardID leaderboardId, int count, string timeSpan = null, string group = null)
	{
		List<LeaderboardEntry> list = new List<LeaderboardEntry>();
		for (int i = 0; i < count; i++)
		{
			LeaderboardEntry entry = new LeaderboardEntry();
			if (i == 0)
			{
				entry.Name = Singleton<Dispather>.GetInstance().PlayerServices.GetPlayerName();
				entry.Score = GetCurrentPlayerScore(leaderboardId);
			}
			else
			{
				entry.Name = "SampleStudio";
				entry.Score = 10000 * (count - i);
			}
			list.Add(entry);
		}
		return list.ToArray();
	}

	public string GetLeaderboardId(LeaderboardID id)
	{
		return "Leadeboard";
	}
}
