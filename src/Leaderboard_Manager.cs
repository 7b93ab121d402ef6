using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard_Manager : MonoBehaviour
{
    private const string D = "Leaderboard_Manager ";

    [SerializeField] private GameObject Table;
    [SerializeField] private GameObject TopPlayersTitle;
    [SerializeField] private GameObject TopArenaTitle;
    [SerializeField] private Button     Today, Week, AllTime, Friends, Global;


    /// <summary>
    /// These are readonly, so the lists can't be reassigned. Clear them instead.
    /// </summary>
    private readonly List<GPGRow>         _rows   = new List<GPGRow>();
    private readonly List<SetUIColor>     _colors = new List<SetUIColor>();




    private void Awake()
    {
    }
    private void GetComponents()
    {

    }
    private void ResetTable()
    {

    }



    public void UpdatePlayersLeaderboard()
    {

    }
    private void OnPlayersLeaderBoardsLoaded()
    {


    }



    public void UpdateArenaLeaderboard()
    {

    }
    private void OnArenaLeaderBoardsLoaded()
    {

    }

    private void FillTable(LeaderboardID id)
    {

    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetToday()
    {

    }

	[SuppressMessage("ReSharper", "UnusedMember.Local")]
	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
    public void SetWeek()
    {

    }

	[SuppressMessage("ReSharper", "UnusedMember.Local")]
	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
    public void SetAllTime()
    {

    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetFriends()
    {

    }

	[SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    public void SetAllUsers()
    {

    }

    private void UpdateCurrentLeaderboard()
    {

    }
}
