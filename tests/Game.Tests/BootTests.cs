/*
 * Checks the game's start-up and its service providers from end to end. Fetching
 * Singleton<Dispather> is expected to pick one provider per service, log each choice, send the
 * "Main Menu" analytics event and load the shop. Each test instance clears the shared analytics
 * event list and hooks Application.logMessageReceived in its constructor, so assertions can search
 * messages in logs and events in Sent. Dispose unhooks the handler before the base cleanup. The
 * remaining tests drive the file, debug and network loggers, analytics, ad mediation and the
 * loader overlay, using DataPath and Frames from GameTest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;
using UnityAnalyticsApi = UnityEngine.Analytics.Analytics;

public class BootTests : GameTest
{
    /// <summary>
    /// Every message raised through the log event, in arrival order; the tests match it by prefix
    /// or by exact text.
    /// </summary>
    private readonly List<string> logs = new List<string>();

    public BootTests()
    {
        // Sent is reached through the type, so it is shared by all tests; clearing it keeps events
        // from earlier tests from satisfying Single or Contains here.
        UnityAnalyticsApi.Sent.Clear();
        Application.logMessageReceived += Collect;
    }

    public override void Dispose()
    {
        // The event is static, so without this the handler would keep this instance alive and go
        // on collecting later tests' messages.
        Application.logMessageReceived -= Collect;
        base.Dispose();
    }

    private void Collect(string message, string stack, LogType type)
    {
        logs.Add(message);
    }

    [Fact]
    public void BootChoosesTheProvidersLogsEachAndStartsAnalyticsAndShop()
    {
        Dispather dispather = Singleton<Dispather>.GetInstance();

        // Each entry only has to begin some log line, since StartsWith lets text follow the
        // provider name.
        string[] expected = { "Respawner - RespawnManagerMain", "Logger - FileLogger", "Ad -AdMediator", "Analytics - UnityAnalytics",
            "Leaderboards - GameSparksLeaderboards", "PlayServices - GameSparksServices", "Achievements - GameSparksAchievements",
            "Shop - UnityGSShop", "Signals - Signals" };
        foreach (string line in expected)
            Assert.Contains(logs, l => l.StartsWith(line));
        Assert.Contains(UnityAnalyticsApi.Sent, e => e.Name == "Main Menu");
        Assert.IsType<UnityGSShop>(dispather.Shop);
        Assert.True(dispather.Shop.Loaded);
    }

    [Fact]
    public void BootOnADeviceInALanguageOutsideTheAllowedListChoosesThePlainUnityShop()
    {
        // Set before this test first fetches the dispatcher; with Chinese the shop is expected to
        // be UnityShop, not the UnityGSShop that the first test expects.
        Application.systemLanguage = SystemLanguage.Chinese;
        Assert.IsType<UnityShop>(Singleton<Dispather>.GetInstance().Shop);
        Assert.Contains(logs, l => l.StartsWith("Shop - UnityShop"));
    }

    [Fact]
    public void FileLoggerWritesRowsAndSendsTheLogAsACrashOnTheFirstError()
    {
        Singleton<Dispather>.GetInstance();
        Debug.Log("player entered the hospital");
        Debug.LogError("boom");
        Debug.LogError("second error");
        Singleton<Dispather>.GetInstance().Logger.WriteLog("still logging");

        // Single fails on zero or on two matches, so this also proves the second LogError sent no
        // further crash event.
        var crash = UnityAnalyticsApi.Sent.Single(e => e.Name == "Error Message");
        string report = (string)crash.Data["Error Message"];
        Assert.Contains("player entered the hospital", report);
        // The report holds the first error as a quoted CSV row of type and message, after the
        // earlier info line.
        Assert.Contains("\"Error\",\"boom\"", report);
        Assert.DoesNotContain("second error", report);
        Assert.True(File.Exists(Path.Combine(DataPath, "Log.csv")));
    }

    [Fact]
    public void DebugLoggerPrintsItsArgumentsJoined()
    {
        Singleton<DebugLogger>.GetInstance().WriteLog("Score ", 42, "!");
        // The arguments are joined with no separator ("Score " + 42 + "!"), and the text must end
        // with exactly two newlines.
        Assert.Contains("Score 42!\n\n", logs);
    }

    [Fact]
    public void NetworkLoggerQueuesLinesUntilConnectedThenSendsThemInOrder()
    {
        // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint below.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            var logger = new GameObject("NetworkLogger").AddComponent<NetworkLogger>();
            logger.DebugPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Written before the singleton is fetched, so this line has to wait in the queue.
            logger.WriteLog("queued ", 1);
            Singleton<NetworkLogger>.GetInstance();
            // AcceptTcpClient blocks until the logger has connected.
            using (TcpClient server = listener.AcceptTcpClient())
            {
                NetworkStream stream = server.GetStream();
                // Lines written before the client sees its connection are queued behind "queued 1".
                for (int i = 0; i == 0 || i < 100 && !stream.DataAvailable; i++)
                {
                    logger.WriteLog("live");
                    System.Threading.Thread.Sleep(50);
                }
                // A 5000 ms timeout makes a missing frame fail the test instead of blocking it.
                stream.ReadTimeout = 5000;
                Assert.Equal("queued 1", ReadLogEntry(stream));
                Assert.Equal("live", ReadLogEntry(stream));
            }
        }
        finally
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// One frame: [ushort length][short type 48][ushort text length][text].
    /// </summary>
    private static string ReadLogEntry(NetworkStream stream)
    {
        var reader = new BinaryReader(stream);
        // The frame length is read and dropped; the entry is cut by its own text length instead.
        reader.ReadUInt16();
        Assert.Equal(NetworkLogger.DebugMsgType.DebugMsg, reader.ReadInt16());
        // BinaryReader reads little-endian, so the length is two low-first bytes and that many
        // UTF-8 bytes follow. The reader is not disposed, since disposing it would close the
        // stream needed for the next entry.
        return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadUInt16()));
    }

    [Fact]
    public void UnityAnalyticsSendsViewsAndEventsWithoutTheCategory()
    {
        var analytics = Singleton<UnityAnalytics>.GetInstance();
        analytics.SendView("Shop");
        analytics.SendEvent("Shop", "Open");
        analytics.SendEvent("Shop", "Buy", "Sword");
        // A view is sent as an event under its own name, and events carry only the action, so
        // "Shop" appears just once.
        Assert.Equal(new[] { "Shop", "Open", "Buy" }, UnityAnalyticsApi.Sent.Select(e => e.Name));
        // With a label, the event data maps the action name to the label.
        Assert.Equal("Sword", UnityAnalyticsApi.Sent[2].Data["Buy"]);

        Singleton<DummyAnalytics>.GetInstance().SendEvent("Shop", "Buy", "Sword");
        // The dummy provider only writes a log line.
        Assert.Contains("Analytics send event Buy in Shop with Sword", logs);
    }

    [Fact]
    public void AdMediatorSendsEveryFourthInterstitialToUnity()
    {
        Singleton<Dispather>.GetInstance();
        var mediator = Singleton<AdMediator>.GetInstance();
        mediator.LoadAD();
        // Calls one to three must not reach the Unity ad; the fourth call below must.
        for (int i = 0; i < 3; i++)
            mediator.ShowAD(null);
        Assert.DoesNotContain("Loader - Show AD", logs);
        mediator.ShowAD(null);
        Assert.Contains("Loader - Show AD", logs);
    }

    [Fact]
    public void RewardedAdPausesTimeWhileShownAndRewardsWhenFinished()
    {
        Singleton<Dispather>.GetInstance();
        float scaleDuringAd = -1;
        bool rewarded = false;
        // Both callbacks run before ShowRewardedAD returns: the first sees timeScale 0, and
        // afterwards it is back at 1.
        Singleton<AdMediator>.GetInstance().ShowRewardedAD(() => scaleDuringAd = Time.timeScale, () => rewarded = true);
        Assert.Equal(0f, scaleDuringAd);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(rewarded);

        bool dummyRewarded = false;
        // The dummy provider accepts a null start callback and still pays the reward.
        Singleton<DummyAdProvider>.GetInstance().ShowRewardedAD(null, () => dummyRewarded = true);
        Assert.True(dummyRewarded);
    }

    [Fact]
    public void LoaderOverlayIsRemovedOnlyByTheRequesterThatOpenedIt()
    {
        Singleton<Dispather>.GetInstance();
        var ui = Singleton<RuntimeUIManager>.GetInstance();
        ui.BuildLoader("Shop");
        ui.BuildLoader("Login");
        // One frame passes before each check, so creation and destruction have taken effect.
        Frames(1);
        // Two requesters still give one overlay canvas.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Canvas>(), c => c.name == "RuntimeLoader");
        // Login did not open the overlay, so it must stay.
        ui.DestroyLoader("Login");
        Frames(1);
        Assert.NotNull(GameObject.Find("RuntimeLoader"));
        ui.DestroyLoader("Shop");
        Frames(1);
        Assert.Null(GameObject.Find("RuntimeLoader"));

        // PlayServices goes through the same overlay; HideLoader needs no requester name.
        Singleton<PlayServices>.GetInstance().ShowLoader("Dummy login");
        Frames(1);
        Assert.NotNull(GameObject.Find("RuntimeLoader"));
        Singleton<PlayServices>.GetInstance().HideLoader();
        Frames(1);
        Assert.Null(GameObject.Find("RuntimeLoader"));
    }
}
