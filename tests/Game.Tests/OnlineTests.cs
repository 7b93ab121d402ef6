/*
 * Tests of the online layer against the server state that GS exposes: sign-up and login through
 * the dialog, the menu panel, the leaderboards, the session events, the achievements and the dummy
 * providers. Small builders wire each UI the way a scene holds it. They keep the object inactive
 * while assigning fields by name, then activate it so its components start fully wired. Accounts
 * are made through SignUp, which fills the saved PlayerData and then calls Register. Services and
 * Boards are fetched from the singletons on every use, so tests can switch providers mid-test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Api.Requests;
using GameSparks.Core;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    public OnlineTests()
    {
        // xUnit builds a new instance for every test, so this reset runs before each one; the
        // tests reuse logins such as "ann" and assert on GS.ServerEvents, so they depend on it.
        GS.ResetServer();
    }

    /// <summary>
    /// Services is looked up on every access rather than cached, so each use goes through
    /// Singleton.GetInstance.
    /// </summary>
    static GameSparksServices Services { get { return Singleton<GameSparksServices>.GetInstance(); } }
    /// <summary>
    /// Resolved through Dispather on each access, so after a test sets CurrentLeaderboards to
    /// Dummy, Boards already returns the dummy provider.
    /// </summary>
    static ILeaderboadrs Boards { get { return Singleton<Dispather>.GetInstance().Leaderboards; } }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        // Makes a named GameObject, parents it under parent and returns the component added to it.
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        // Gives the GameObject of the component Add made, for a plain named child of parent.
        return Add<Transform>(parent, name).gameObject;
    }

    static void Set(object target, string field, object value)
    {
        // Looks up instance fields, public or not, on the runtime type; a misspelt name makes
        // GetField return null and the SetValue call then throws, so the names in Panel and Board
        // must match the component's fields.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void Tap(Button button)
    {
        // Calls the click handler directly with a fresh PointerEventData instead of routing a real
        // pointer; a Button that is not interactable ignores it, which the tests rely on.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    static void SignUp(string login, string name)
    {
        // Credentials go into the saved PlayerData before Register is called; every account made
        // here shares the password "pw", so a test can switch player by changing only UserName and
        // calling Login.
        PlayerBinaryDataManager.PlayerData.UserName = login;
        PlayerBinaryDataManager.PlayerData.PlayerPass = "pw";
        PlayerBinaryDataManager.PlayerData.PlayerName = name;
        Services.Register();
    }

    static RankIcon Pips(GameObject parent)
    {
        var go = Child(parent, "Rank");
        // Five SVGImage pips under a layout group; RankIcon is added last, after its pips exist.
        go.AddComponent<VerticalLayoutGroup>();
        for (int i = 0; i < 5; i++)
            Add<SVGImage>(go, "Pip");
        return go.AddComponent<RankIcon>();
    }

    static int Shown(RankIcon icon)
    {
        // GetComponentsInChildren without includeInactive counts only active pips, so the result
        // is how many pips the icon leaves shown.
        return icon.GetComponentsInChildren<SVGImage>().Length;
    }

    // The login/register dialog as the scene holds it, its OK buttons calling the send methods.
    static GS_Canvas_Manager Dialog()
    {
        var root = new GameObject("GS_Canvas");
        // Kept inactive while fields are assigned so the manager's Awake and OnEnable run only
        // once the whole dialog is wired by SetActive(true).
        root.SetActive(false);
        var d = root.AddComponent<GS_Canvas_Manager>();
        d.Choise = Child(root, "Choise");
        d.Login = Child(root, "Login");
        d.Register = Child(root, "Register");
        d.Error = Child(root, "Error");
        d.Login_LoginField = Add<InputField>(d.Login, "Login");
        d.Login_PassField = Add<InputField>(d.Login, "Pass");
        d.LoginOK = Add<Button>(d.Login, "OK");
        // Both OK buttons call the send methods through onClick, so Tap exercises the same path as
        // the scene.
        d.LoginOK.onClick.AddListener(d.SendLoginRequest);
        d.RememberMe = Add<Toggle>(d.Login, "Remember");
        d.LinkGPG = Add<Toggle>(d.Login, "LinkGPG");
        d.Register_NameField = Add<InputField>(d.Register, "Name");
        d.Register_LoginField = Add<InputField>(d.Register, "Login");
        d.Register_PassField = Add<InputField>(d.Register, "Pass");
        d.Register_Pass2Field = Add<InputField>(d.Register, "Pass2");
        d.RegisterOK = Add<Button>(d.Register, "OK");
        d.RegisterOK.onClick.AddListener(d.SendRegiserRequest);
        d.ErrorText = Add<Text>(d.Error, "Text");
        // The error panel starts hidden; tests check it becomes active after a failed request.
        d.Error.SetActive(false);
        root.SetActive(true);
        // One frame lets Start run before the test fills fields.
        Frames(1);
        return d;
    }

    static LoginManager Panel()
    {
        var go = new GameObject("Menu");
        go.SetActive(false);
        var m = go.AddComponent<LoginManager>();
        // Each name is a GameObject field of LoginManager set by reflection through Set; Icon gets
        // a five-pip RankIcon and PlayerName a Text.
        foreach (string f in new[] { "AchievementsButton", "PlayersTop", "UserInfo", "Leaderboard", "Login", "LoginTip", "LogoutTip" })
            Set(m, f, Child(go, f));
        Set(m, "Icon", Pips(go));
        Set(m, "PlayerName", Add<Text>(go, "PlayerName"));
        go.SetActive(true);
        return m;
    }

    static Leaderboard_Manager Board(int rows, out List<GPGRow> list)
    {
        var go = new GameObject("Leaderboard");
        go.SetActive(false);
        var m = go.AddComponent<Leaderboard_Manager>();
        var table = Child(go, "Table");
        list = new List<GPGRow>();
        for (int i = 0; i < rows; i++)
        {
            // Each row gets Position, Rank pips, Name and Score children in that order; the list
            // keeps rows in table order so rows[0] is the top visible line.
            var row = Add<GPGRow>(table, "Row");
            Add<Text>(row.gameObject, "Position");
            Pips(row.gameObject);
            Add<Text>(row.gameObject, "Name");
            Add<Text>(row.gameObject, "Score");
            list.Add(row);
        }
        Set(m, "Table", table);
        Set(m, "TopPlayersTitle", Child(go, "Players"));
        Set(m, "TopArenaTitle", Child(go, "Arena"));
        // The five filter fields are Buttons so tests can read their interactable state.
        foreach (string f in new[] { "Today", "Week", "AllTime", "Friends", "Global" })
            Set(m, f, Add<Button>(go, f));
        go.SetActive(true);
        return m;
    }

    // Register in the dialog, log out, log in again; the menu then shows the name.
    [Fact]
    public void DialogRegistersThenLogsInAndTheMenuShowsThePlayer()
    {
        var panel = Panel();
        var d = Dialog();
        // Registering signs in at once: the dialog closes and the session is connected.
        d.ShowRegisterUI();
        d.Register_NameField.text = "Ann";
        d.Register_LoginField.text = "ann";
        d.Register_PassField.text = "secret";
        d.Register_Pass2Field.text = "secret";
        Tap(d.RegisterOK);
        Assert.False(d.gameObject.activeSelf);
        Assert.True(Services.ConnectedNow);

        // Opening the dialog while connected logs out, as the next assert shows; the second call
        // opens it for the login.
        d.OpenGS_Canvas();
        Assert.False(Services.ConnectedNow);
        d.OpenGS_Canvas();
        d.ShowLoginUI();
        d.Login_LoginField.text = "ann";
        d.Login_PassField.text = "secret";
        Tap(d.LoginOK);

        Assert.False(d.gameObject.activeSelf);
        Assert.Equal("Ann", panel.transform.Find("PlayerName").GetComponent<Text>().text);
        Assert.True(panel.transform.Find("UserInfo").gameObject.activeSelf);
        Assert.Equal(Services.GetPlayerID(), PlayerBinaryDataManager.PlayerData.PlayerID);
        Assert.NotEmpty(PlayerBinaryDataManager.PlayerData.PlayerID);
        // Remember-me was off: the password is not saved.
        ReloadSavedData();
        Assert.Empty(PlayerBinaryDataManager.PlayerData.PlayerPass);
    }

    [Fact]
    public void DialogKeepsOkOffForAnEmptyFieldAndShowsTheErrorOfAWrongPassword()
    {
        SignUp("ann", "Ann");
        Services.Logout();
        var d = Dialog();
        d.ShowLoginUI();
        d.Login_LoginField.text = "ann";
        // Only the login field is filled, so Login OK stays off; the register fields below are
        // filled but the passwords differ ("x" against "y"), so Register OK stays off too.
        Assert.False(d.LoginOK.interactable);
        d.Register_NameField.text = d.Register_LoginField.text = d.Register_PassField.text = "x";
        d.Register_Pass2Field.text = "y";
        Assert.False(d.RegisterOK.interactable);

        d.Login_PassField.text = "wrong";
        // With both login fields filled OK turns on; the wrong password keeps the dialog open and
        // shows the server's message.
        Assert.True(d.LoginOK.interactable);
        Tap(d.LoginOK);
        Assert.True(d.gameObject.activeSelf);
        Assert.True(d.Error.activeSelf);
        Assert.Equal("Wrong login or password", d.ErrorText.text);
        Assert.False(Services.ConnectedNow);

        d.ShowRegisterUI();
        // Pass2 now matches "x", so Register OK can be tapped; the login "ann" already exists from
        // SignUp.
        d.Register_Pass2Field.text = "x";
        d.Register_LoginField.text = "ann";
        Tap(d.RegisterOK);
        Assert.Equal("This login is already taken", d.ErrorText.text);
    }

    // The menu scene loaded again: only its new dialog hears a failed login.
    [Fact]
    public void DialogGoneWithItsSceneHearsNoLaterError()
    {
        var old = Dialog();
        // The first dialog is destroyed before the failed login, and its error text stays empty.
        UnityEngine.Object.Destroy(old.gameObject);
        var d = Dialog();
        d.Login_LoginField.text = "ann";
        d.Login_PassField.text = "wrong";
        Tap(d.LoginOK);
        Assert.Empty(old.ErrorText.text);
        Assert.NotEmpty(d.ErrorText.text);
    }

    // On sign-in the menu reconciles saved and online scores and shows the rank.
    [Fact]
    public void MenuPostsHigherLocalScoresOnSignInAndHidesThePlayerOnLogout()
    {
        // Local XP 7000 and Arena 12 exist before any online score, so signing in posts them.
        PlayerBinaryDataManager.PlayerData.XP = 7000;
        PlayerBinaryDataManager.PlayerData.Arena = 12;
        SignUp("ann", "Ann");
        Services.Logout();
        var panel = Panel();
        Services.Login();
        Boards.LoadLeaderboards(null, null);

        Assert.Equal(7000, Boards.GetCurrentPlayerScore(LeaderboardID.PlayersTop));
        // Ann is the only player, so her rank is 1; the menu's RankIcon shows value 8 for 7000 XP.
        Assert.Equal(1, Boards.GetCurrentPlayerRank(LeaderboardID.PlayersTop));
        Assert.Equal(8, panel.GetComponentsInChildren<RankIcon>(true)[0].Value);

        // LoginLogout while connected signs out; the panel hides UserInfo and shows LoginTip.
        Services.LoginLogout();
        Assert.False(panel.transform.Find("UserInfo").gameObject.activeSelf);
        Assert.True(panel.transform.Find("LoginTip").gameObject.activeSelf);
    }

    [Fact]
    public void MenuSwitchedOffAndOnAnswersSignInOnlyWhileOnAndOnce()
    {
        SignUp("ann", "Ann");
        Services.Logout();
        var panel = Panel();
        var name = panel.transform.Find("PlayerName").GetComponent<Text>();
        // The panel is inactive during Login, so its name stays empty; re-enabling it shows "Ann",
        // so the panel reads the signed-in state when it comes back on.
        panel.gameObject.SetActive(false);
        Services.Login();
        Assert.Empty(name.text);
        panel.gameObject.SetActive(true);
        Assert.Equal("Ann", name.text);
        // Exactly one Disconnected handler targets the panel after the off/on cycle.
        Assert.Single(Services.Disconnected.GetInvocationList(), d => d.Target == panel);
        // At quit the panel goes after the dispatcher and starts no new one over the log.
        Debug.Log("menu row");
        Engine.Reset();
        // The row logged before Engine.Reset is still in Log.csv after the reset.
        Assert.Contains("menu row", System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "Log.csv")));
    }

    [Fact]
    public void MenuTakesHigherOnlineScoresOnTheFirstLoad()
    {
        SignUp("ann", "Ann");
        // Online 9000 and 20 beat the saved 100 and 5, so the first load after login replaces the
        // local values.
        Boards.PostScore(9000, LeaderboardID.PlayersTop);
        Boards.PostScore(20, LeaderboardID.ArenaTop);
        Services.Logout();
        PlayerBinaryDataManager.PlayerData.XP = 100;
        PlayerBinaryDataManager.PlayerData.Arena = 5;
        Panel();
        Services.Login();
        Assert.Equal(9000, PlayerBinaryDataManager.PlayerData.XP);
        Assert.Equal(20, PlayerBinaryDataManager.PlayerData.Arena);
    }

    // Posted scores fill the leaderboard rows in order, with rank pips for XP; each board
    // shows its own scores.
    [Fact]
    public void LeaderboardScreenShowsPostedScoresWithRankPips()
    {
        // Three players post XP and arena scores; Bob signs up last and is the current player.
        foreach (var (name, xp, arena) in new[] { ("Gus", 800, 70), ("Ann", 3000, 40), ("Bob", 12000, 10) })
        {
            SignUp(name, name);
            Boards.PostScore(xp, LeaderboardID.PlayersTop);
            Boards.PostScore(arena, LeaderboardID.ArenaTop);
        }
        List<GPGRow> rows;
        var board = Board(4, out rows);

        board.UpdatePlayersLeaderboard();

        // PlayersTop sorts descending: Bob 12000, Ann 3000, Gus 800; Bob's row shows 3 pips and
        // Ann's 4.
        Assert.Equal(new[] { "1", "Bob", "12000" }, new[] { rows[0].Position.text, rows[0].Name.text, rows[0].Score.text });
        Assert.Equal(3, Shown(rows[0].Rank));
        Assert.Equal(new[] { "2", "Ann", "3000" }, new[] { rows[1].Position.text, rows[1].Name.text, rows[1].Score.text });
        Assert.Equal(4, Shown(rows[1].Rank));
        // Only three players fill four rows, so row 3 has empty text and no active pips.
        Assert.Equal(string.Empty, rows[3].Score.text);
        Assert.Equal(0, Shown(rows[3].Rank));

        board.UpdateArenaLeaderboard();
        // Arena order reverses to Gus 70, Ann 40, Bob 10; the fourth row joins two empty strings
        // into " ".
        Assert.Equal(new[] { "Gus 70", "Ann 40", "Bob 10", " " }, rows.Select(r => r.Name.text + " " + r.Score.text));
    }

    [Fact]
    public void LeaderboardScreenOpensForTheNinthOfTwelvePlayers()
    {
        for (int i = 0; i < 12; i++)
        {
            SignUp("p" + i, "P" + i);
            // p0..p10 post 100..1100 and p11 posts 350; p11 signs up last, and 1100 down to 400
            // are eight scores above 350, so p11 is rank 9.
            Boards.PostScore(i < 11 ? (i + 1) * 100 : 350, LeaderboardID.PlayersTop);
        }
        List<GPGRow> rows;
        var board = Board(10, out rows);
        board.UpdatePlayersLeaderboard();
        Assert.Equal(9, Boards.GetCurrentPlayerRank(LeaderboardID.PlayersTop));
        // The ten rows start at rank 1 (P10, 1100) and P11 lands in rows[8].
        Assert.Equal("P10", rows[0].Name.text);
        Assert.Equal("P11", rows[8].Name.text);

        // The twelfth is more than ten places from the top: rank 1 is not loaded.
        Services.Logout();
        PlayerBinaryDataManager.PlayerData.UserName = "p0";
        // p0 with 100 is last of twelve, so the rows loaded around it start below rank 1 and
        // rows[0] stays empty.
        Services.Login();
        board.UpdatePlayersLeaderboard();
        Assert.Equal(12, Boards.GetCurrentPlayerRank(LeaderboardID.PlayersTop));
        Assert.Equal(string.Empty, rows[0].Name.text);
    }

    [Fact]
    public void LeaderboardFilterSwitchesItsButtonOffAndSignedOutLeavesTheTableBlank()
    {
        List<GPGRow> rows;
        var board = Board(1, out rows);
        // SetToday turns its own button off and leaves the others on; signed out, no rows load and
        // GetTop gives null.
        board.SetToday();
        Assert.False(board.transform.Find("Today").GetComponent<Button>().interactable);
        Assert.True(board.transform.Find("AllTime").GetComponent<Button>().interactable);
        Assert.Equal(string.Empty, rows[0].Name.text);
        Assert.Null(Boards.GetTop(LeaderboardID.PlayersTop, 5));
    }

    // Around-me load, post, getters and the top list through GameSparks.
    [Fact]
    public void GameSparksLeaderboardsPostLoadAndRankAroundThePlayer()
    {
        SignUp("ann", "Ann");
        Boards.PostScore(500, LeaderboardID.PlayersTop);
        Services.Logout();
        SignUp("bob", "Bob");
        bool loaded = false;
        // The load callback has run by the time LoadLeaderboards returns; Bob has posted nothing
        // yet, so his score reads -1.
        Boards.LoadLeaderboards(() => loaded = true, null);
        Assert.True(loaded);
        Assert.Equal(-1, Boards.GetCurrentPlayerScore(LeaderboardID.PlayersTop));

        bool posted = false;
        Boards.PostScore(800, LeaderboardID.PlayersTop, () => posted = true);
        Boards.LoadLeaderboards(null, null);
        // The post callback has fired by now; Bob's 800 tops Ann's 500, so he is rank 1 and first
        // in GetTop.
        Assert.True(posted);
        Assert.Equal(800, Boards.GetCurrentPlayerScore(LeaderboardID.PlayersTop));
        Assert.Equal(1, Boards.GetCurrentPlayerRank(LeaderboardID.PlayersTop));
        Assert.Equal(new[] { "Bob", "Ann" }, Boards.GetTop(LeaderboardID.PlayersTop, 10).Select(e => e.Name));
    }

    [Fact]
    public void DummyLeaderboardsAnswerAfterTwoSeconds()
    {
        // The dummy provider answers by timer: not yet at 1.9 s, done by 2.1 s, with fixed scores
        // 100500, 20000, 10000.
        Singleton<Dispather>.GetInstance().CurrentLeaderboards = Dispather.LeaderboardsProviders.Dummy;
        bool loaded = false;
        Boards.LoadLeaderboards(() => loaded = true, null);
        Engine.Run(1.9f, 0.1f);
        Assert.False(loaded);
        Engine.Run(0.2f, 0.1f);
        Assert.True(loaded);
        Assert.Equal(new long[] { 100500, 20000, 10000 }, Boards.GetTop(LeaderboardID.PlayersTop, 3).Select(e => e.Score));
    }

    // The session toggles with its callbacks; events reach the server only while signed in.
    [Fact]
    public void LoginLogoutTogglesTheSessionAndEventsReachTheServerWhileSignedIn()
    {
        SignUp("ann", "Ann");
        Services.Logout();
        // Counters check that each toggle raises its event exactly once.
        int connected = 0, disconnected = 0;
        Services.Connected += () => connected++;
        Services.Disconnected += () => disconnected++;

        Services.LoginLogout();
        Assert.True(Services.ConnectedNow);
        // Sent while connected; Count goes in as int 3 and is read back from the attributes as a
        // long.
        Services.EventAttributed("Kill", new Dictionary<string, object> { { "Weapon", "scar" }, { "Count", 3 } });
        Services.LoginLogout();
        // Sent after logging out, so GS.ServerEvents still holds only "Kill".
        Services.Event("Late");

        Assert.False(Services.AlreadyConnected());
        Assert.Equal(1, connected);
        Assert.Equal(1, disconnected);
        var e = Assert.Single(GS.ServerEvents);
        Assert.Equal(("Kill", Services.GetPlayerID(), 3L, "scar"), (e.EventKey, e.UserId, e.Attributes.GetLong("Count").Value, e.Attributes.GetString("Weapon")));
    }

    // The services made at boot live for the whole run: a level's load keeps the session and the log.
    [Fact]
    public void SignedInPlayerStaysSignedInAndTheLogKeepsItsRowsAfterALevelLoads()
    {
        // The dispatcher is created before sign-in, as at boot.
        Singleton<Dispather>.GetInstance();
        SignUp("ann", "Ann");
        Debug.Log("menu row");
        // After loading Level_2 and a frame the session is still connected, and the log row
        // written before the load survives Engine.Reset.
        Singleton<Levels_Manager>.GetInstance().LoadLevel("Level_2");
        Frames(1);
        Assert.True(Services.ConnectedNow);
        Engine.Reset();
        Assert.Contains("menu row", System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "Log.csv")));
    }

    [Fact]
    public void TransferPurchasesLinksGoogleSoAGoogleSignInReachesTheSameAccount()
    {
        SignUp("ann", "Ann");
        string id = Services.GetPlayerID();
        // TransferPurchases links the Google account to Ann's; the saved PlayerID is then cleared.
        Singleton<GPGToGamesparksHelper>.GetInstance().TransferPurchases();
        Services.Logout();
        PlayerBinaryDataManager.PlayerData.PlayerID = string.Empty;

        var gpg = Singleton<GPGHelper>.GetInstance();
        gpg.InitializeGPG();
        // The token from GPGHelper is sent in a GooglePlayConnectRequest; after Login the id and
        // name match Ann's original account.
        gpg.GetAuthToken(token => new GooglePlayConnectRequest().SetCode(token).Send(r => { }));
        Services.Login();

        Assert.True(gpg.IsConnected());
        Assert.Equal(id, Services.GetPlayerID());
        Assert.Equal("Ann", Services.GetPlayerName());
    }

    [Fact]
    public void DummyServicesConnectAfterTwoSeconds()
    {
        Singleton<Dispather>.GetInstance().CurrentPlayerServices = Dispather.PlayerServicesProviders.Dummy;
        var s = Singleton<Dispather>.GetInstance().PlayerServices;
        int connected = 0;
        s.Connected += () => connected++;
        s.LoginLogout();
        // The dummy does not connect on the call itself; 2.1 s of engine time connects it and
        // raises Connected once.
        Assert.False(s.ConnectedNow);
        Engine.Run(2.1f, 0.1f);
        Assert.True(s.ConnectedNow);
        Assert.Equal(1, connected);
    }

    // An unlock is a server event; the earned message raises AchievementUnlocked and
    // the achievements screen shows every shipped achievement, the earned ones unlocked.
    [Fact]
    public void UnlockedAchievementIsAnnouncedAndShowsEarnedOnTheScreen()
    {
        SignUp("ann", "Ann");
        var achievements = Singleton<Dispather>.GetInstance().Achievements;
        var unlocked = new List<string>();
        // unlocked.Add is the handler, so the list records names in the order AchievementUnlocked
        // fires.
        achievements.AchievementUnlocked += unlocked.Add;

        achievements.UnlockAchievement(AchievementListZD1.achievement_eat_this);
        // The increment of 2 reaches the server as an event keyed by the achievement id with
        // attribute Value 2.
        achievements.IncrementAchievement(AchievementListZD1.achievement_i_believe_i_can_fly, 2);
        Singleton<Dispather>.GetInstance().Signal.AddListener(Signal.GPG_AchievementsShow, Services.ShowAchievements);
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.GPG_AchievementsShow);

        var screen = new GameObject("Achievements");
        // Kept inactive while the template, sizer and list are wired; one frame after activation
        // the screen has built its entries.
        screen.SetActive(false);
        var load = screen.AddComponent<LoadAchievements>();
        var content = Child(screen, "Content");
        load.sizer = content.AddComponent<UpdatePanelSize>();
        var template = Add<AchievementTemplate>(content, "Template");
        template.Name = Add<Text>(template.gameObject, "Name");
        template.Description = Add<Text>(template.gameObject, "Description");
        template.Icon = Add<Image>(template.gameObject, "Icon");
        template.Progress = Add<Slider>(template.gameObject, "Progress");
        template.Lock = Child(template.gameObject, "Lock");
        template.UnlockDate = Add<Text>(template.gameObject, "Date");
        // The template itself is hidden, so GetComponentsInChildren below counts only the active
        // entries built from it.
        template.gameObject.SetActive(false);
        load.Template = template.gameObject;
        load.list = ScriptableObject.CreateInstance<AchievementsList>();
        screen.SetActive(true);
        Frames(1);

        Assert.Equal(new[] { "Eat this", "I believe I can fly" }, unlocked);
        Assert.Equal(2, GS.ServerEvents.Single(e => e.EventKey == "achievement_i_believe_i_can_fly").Attributes.GetInt("Value"));
        // Entries appear in the order of the AchievementsList asset; " +" marks those whose Lock
        // is hidden, the two earned above.
        var shown = content.GetComponentsInChildren<AchievementTemplate>().Select(t => t.Name.text + (t.Lock.activeSelf ? "" : " +"));
        Assert.Equal(new[] { "I do not know when I die", "Now let's play", "I believe I can fly +", "It does not change anything", "Eat this +", "I gave birth to you I'll kill you" }, shown);
    }

    [Fact]
    public void AchievementsAreSkippedWhileSignedOut()
    {
        // Nobody is signed in, so the unlock sends no server event.
        Singleton<Dispather>.GetInstance().Achievements.UnlockAchievement(AchievementListZD1.achievement_eat_this);
        Assert.Empty(GS.ServerEvents);
    }

    [Fact]
    public void DummyAchievementsOnlyLogFromAnotherThread()
    {
        var d = Singleton<Dispather>.GetInstance();
        d.CurrentAchievements = Dispather.AchievementsProviders.Dummy;
        d.CurrentLogger = Dispather.Loggers.Debug;
        d.Logger.WriteLog("start");
        // The dummy logs from another thread, so lines are collected in a concurrent queue.
        var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
        Application.LogCallback log = (text, stack, type) => lines.Enqueue(text);
        Application.logMessageReceived += log;
        d.Achievements.UnlockAchievement(AchievementListZD1.achievement_eat_this);
        // Polls up to 2000 ms for the unlock line; the handler is removed before asserting so it
        // does not outlive the test.
        bool logged = System.Threading.SpinWait.SpinUntil(() => lines.Any(l => l.StartsWith("Unlock achievement_eat_this")), 2000);
        Application.logMessageReceived -= log;
        Assert.True(logged);
        Assert.Empty(GS.ServerEvents);
    }

    [Fact]
    public void KillsRaiseOnFragAndResetClearsThem()
    {
        var stats = Singleton<StatisticsManager>.GetInstance();
        int frags = 0;
        stats.OnFrag += () => frags++;
        // Each Kills increment raises OnFrag, giving 2; Reset sets Kills back to 0 without raising
        // it again.
        stats.Kills++;
        stats.Kills++;
        stats.Reset();
        Assert.Equal(2, frags);
        Assert.Equal(0, stats.Kills);
    }
}
