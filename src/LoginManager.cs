/*
 * Runs the sign-in panel. On enable it resets the panel to the signed-out look and subscribes to
 * the dispatcher's authentication signal, disconnect event and achievements signal. A session that
 * is already open is treated as connected at once. Connecting shows the player's name, stores the
 * new player ID in saved data when it differs, then loads the leaderboards. Once they load, the
 * local and remote scores are reconciled and the rank icon is set from XP, and OnDisable removes
 * the same subscriptions.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class LoginManager : MonoBehaviour
{
    [SerializeField] private GameObject     AchievementsButton;
    [SerializeField] private GameObject     PlayersTop;
    [SerializeField] private GameObject     UserInfo;
    [SerializeField] private GameObject     Leaderboard;
    [SerializeField, Space(10f)] private GameObject Login;
    [SerializeField] private GameObject     LoginTip;
    [SerializeField] private GameObject     LogoutTip;
    [SerializeField] private RankIcon       Icon;
    [SerializeField] private Text           PlayerName;
    [SerializeField] private UpdatePanelSize SizeUpdater;

    private int _playerScore;
    private int _arenaScore;




    [SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    private void OnEnable()
    {
        UserInfo.SetActive(false);
        Login.SetActive(true);
        AchievementsButton.SetActive(false);
        PlayersTop.SetActive(false);

        Singleton<StatisticsManager>.GetInstance().time = 0;



        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GS_AuthentificationDone, Connected);
        Singleton<Dispather>.GetInstance().PlayerServices.Disconnected += Disconnected;
        // Covers a session that finished signing in before the listener was added.
        if (Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow)
        {
            Connected();
        }

        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GPG_AchievementsShow, ShowAchievements);
    }

    // Drops what OnEnable subscribed, so enabling again adds them once more and a destroyed panel
    // is not called. At quit the dispatcher may be gone first: asking for it then would start a new
    // one, whose logger writes a new log file over the old.
    private void OnDisable()
    {
        if (FindObjectOfType<Dispather>() == null) return;
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.GS_AuthentificationDone, Connected);
        Singleton<Dispather>.GetInstance().PlayerServices.Disconnected -= Disconnected;
        Singleton<Dispather>.GetInstance().Signal.RemoveListener(Signal.GPG_AchievementsShow, ShowAchievements);
    }


    private void LoginLogout()
    {
        Singleton<Dispather>.GetInstance().PlayerServices.LoginLogout();
    }
    private void ShowAchievements()
    {
        Singleton<Dispather>.GetInstance().PlayerServices.ShowAchievements();
    }

    private void Connected()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Connected");
        
        // Each object is null-checked because the signal can arrive while panel objects are
        // missing or destroyed.
        if (LoginTip != null) LoginTip.SetActive(false);
        if (LogoutTip != null) LogoutTip.SetActive(true);
        if (PlayerName != null) PlayerName.text = Singleton<Dispather>.GetInstance().PlayerServices.GetPlayerName();
        if (UserInfo != null) UserInfo.SetActive(true);
        if (SizeUpdater != null) SizeUpdater.SetTransform();

        string id = Singleton<Dispather>.GetInstance().PlayerServices.GetPlayerID();
        // On a different account, only PlayerID is replaced and saved here, before the
        // leaderboards load.
        if (PlayerBinaryDataManager.PlayerData.PlayerID != id)
        {
            Debug.LogWarning(id);
            Debug.LogWarning(PlayerBinaryDataManager.PlayerData.PlayerID);

            Singleton<Dispather>.GetInstance().Logger.WriteLog("Player id not match - wipe all data");
            PlayerBinaryDataManager.PlayerData.PlayerID = id;
            PlayerBinaryDataManager.SaveBinaryPrefs();
        }
        Singleton<Dispather>.GetInstance().Leaderboards.LoadLeaderboards(OnLeaderBoardsLoaded, OnLeaderBoardsFailed);
    }

    
    private void OnLeaderBoardsLoaded()
    {
        Singleton<PlayServices>.GetInstance().HideLoader();

        _playerScore = 0;
        _arenaScore = 0;
        _playerScore = (int)Singleton<Dispather>.GetInstance().Leaderboards.GetCurrentPlayerScore(LeaderboardID.PlayersTop);
        _arenaScore = (int)Singleton<Dispather>.GetInstance().Leaderboards.GetCurrentPlayerScore(LeaderboardID.ArenaTop);
        Singleton<Dispather>.GetInstance().Leaderboards.PostScore(0L, LeaderboardID.PlayersTop);
        Singleton<Dispather>.GetInstance().Leaderboards.PostScore(0L, LeaderboardID.ArenaTop);
        // If either local score beats its remote score, both local values are posted; otherwise
        // both remote values overwrite the local ones. Example: local XP 500 and arena 10 against
        // remote 400 and 20 posts 500 and 10. Local 300 and 10 against the same remote values sets
        // local to 400 and 20.
        if (PlayerBinaryDataManager.PlayerData.XP > _playerScore ||
            PlayerBinaryDataManager.PlayerData.Arena > _arenaScore)
        {
            _playerScore = PlayerBinaryDataManager.PlayerData.XP;
            _arenaScore = PlayerBinaryDataManager.PlayerData.Arena;
            Singleton<Dispather>.GetInstance().Leaderboards.PostScore(_playerScore, LeaderboardID.PlayersTop);
            Singleton<Dispather>.GetInstance().Leaderboards.PostScore(_arenaScore, LeaderboardID.ArenaTop);
        }
        else
        {
            // These values change in memory only, since this method saves nothing.
            PlayerBinaryDataManager.PlayerData.XP = _playerScore;
            PlayerBinaryDataManager.PlayerData.Arena = _arenaScore;
        }

        if (Icon != null)
        {
            // The rank uses the reconciled XP, so it matches whichever side won.
            Icon.Value = Singleton<StatisticsManager>.GetInstance().GetLevelByXP(_playerScore);
        }
    }

    private void OnLeaderBoardsFailed()
    {
        // A failed load logs the player out.
        Singleton<Dispather>.GetInstance().PlayerServices.Logout();
    }

    private void Disconnected()
    {
        // Hides the signed-in panels and switches back to the login tip.
        if (AchievementsButton != null) AchievementsButton.SetActive(false);
        if (PlayersTop != null) PlayersTop.SetActive(false);
        if (UserInfo != null) UserInfo.SetActive(false);
        if (Leaderboard != null) Leaderboard.SetActive(false);
        if (LoginTip != null) LoginTip.SetActive(true);
        if (LogoutTip != null) LogoutTip.SetActive(false);
    }
}
