/*
 * Drives a leaderboard table for either the players board or the arena board. Awake collects every
 * GPGRow under Table, inactive ones included, and binds each one. Each update clears the rows,
 * shows the matching title, and asks the dispatcher to load the boards. The load callback then
 * fills the rows from GetTop with the current time span and group filters. The filter buttons
 * store a filter and reload whichever board is showing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard_Manager : MonoBehaviour
{
    /// <summary>
    /// Prefix for this class's log lines.
    /// </summary>
    private const string D = "Leaderboard_Manager ";

    [SerializeField] private GameObject Table;
    [SerializeField] private GameObject TopPlayersTitle;
    [SerializeField] private GameObject TopArenaTitle;
    [SerializeField] private Button     Today, Week, AllTime, Friends, Global;


    private readonly List<GPGRow>         _rows   = new List<GPGRow>();
    private readonly List<SetUIColor>     _colors = new List<SetUIColor>();

    // Board on screen and its filters; null means all time and all users.
    private LeaderboardID _board;
    private string        _timeSpan, _group;




    private void Awake()
    {
        GetComponents();
    }
    private void GetComponents()
    {
        // Clearing first keeps a second call from listing the rows twice.
        _rows.Clear();
        _rows.AddRange(Table.GetComponentsInChildren<GPGRow>(true));
        foreach (GPGRow row in _rows) row.Init();
    }
    private void ResetTable()
    {
        // -1 blanks the score and false sets rank 0, which hides the pips.
        foreach (GPGRow row in _rows) row.SetRow(string.Empty, string.Empty, -1, false);
    }



    public void UpdatePlayersLeaderboard()
    {
        _board = LeaderboardID.PlayersTop;
        TopPlayersTitle.SetActive(true);
        TopArenaTitle.SetActive(false);
        ResetTable();
        // The table fills only when the load callback runs, and the cleared rows stay empty until
        // then.
        Singleton<Dispather>.GetInstance().Leaderboards.LoadLeaderboards(OnPlayersLeaderBoardsLoaded, null);
    }
    private void OnPlayersLeaderBoardsLoaded()
    {
        FillTable(LeaderboardID.PlayersTop);
    }



    public void UpdateArenaLeaderboard()
    {
        _board = LeaderboardID.ArenaTop;
        TopPlayersTitle.SetActive(false);
        TopArenaTitle.SetActive(true);
        ResetTable();
        Singleton<Dispather>.GetInstance().Leaderboards.LoadLeaderboards(OnArenaLeaderBoardsLoaded, null);
    }
    private void OnArenaLeaderBoardsLoaded()
    {
        FillTable(LeaderboardID.ArenaTop);
    }

    private void FillTable(LeaderboardID id)
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog(D, "Fill " + id);
        // Example: with 10 rows and 4 entries, rows 1 to 4 get positions "1" to "4", and rows 5 to
        // 10 stay blank from ResetTable.
        LeaderboardEntry[] top = Singleton<Dispather>.GetInstance().Leaderboards.GetTop(id, _rows.Count, _timeSpan, _group);
        // Only the players board holds XP, so only its rows show rank pips.
        for (int i = 0; top != null && i < top.Length && i < _rows.Count; i++)
            _rows[i].SetRow((i + 1).ToString(), top[i].Name, (int)top[i].Score, id == LeaderboardID.PlayersTop);
    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetToday()
    {
        _timeSpan = "Today";
        UpdateCurrentLeaderboard();
    }

	[SuppressMessage("ReSharper", "UnusedMember.Local")]
	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
    public void SetWeek()
    {
        _timeSpan = "Week";
        UpdateCurrentLeaderboard();
    }

	[SuppressMessage("ReSharper", "UnusedMember.Local")]
	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
    public void SetAllTime()
    {
        _timeSpan = null;
        UpdateCurrentLeaderboard();
    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetFriends()
    {
        _group = "Friends";
        UpdateCurrentLeaderboard();
    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetAllUsers()
    {
        _group = null;
        UpdateCurrentLeaderboard();
    }

    private void UpdateCurrentLeaderboard()
    {
        // The chosen filters can't be pressed again.
        Today.interactable   = _timeSpan != "Today";
        Week.interactable    = _timeSpan != "Week";
        AllTime.interactable = _timeSpan != null;
        // Friends is pressable only when no group is chosen, and Global only when one is, so the
        // two act as a toggle.
        Friends.interactable = _group == null;
        Global.interactable  = _group != null;
        // Any board other than PlayersTop reloads the arena board.
        if (_board == LeaderboardID.PlayersTop) UpdatePlayersLeaderboard();
        else UpdateArenaLeaderboard();
    }
}
