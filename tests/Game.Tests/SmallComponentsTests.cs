/*
 * Exercises small game components by building GameObjects, toggling their activation to fire
 * enable and start hooks, and advancing time with Engine.Run or Frames before checking transforms,
 * activity, quality settings or label text. Some tests set shared static state, such as
 * PlayerBinaryDataManager fields, before the component reads it. Two helpers build a parent with
 * children and count how many children are active.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallComponentsTests : GameTest
{
    [Fact]
    public void RotatorTurnsByItsRatePerSecond()
    {
        var rotator = new GameObject("Spinner").AddComponent<Rotator>();
        rotator.Rotate = new Vector3(0, 90, 0);
        // The expected y of about 90 matches one second at the 90 degrees-per-second rate; the
        // range absorbs float error.
        Engine.Run(1f, 0.1f);
        Assert.InRange(rotator.transform.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void ResetTransformResetsTheChosenPartsOnEnable()
    {
        var go = new GameObject("Door");
        // Deactivating first means enabling happens only at the later SetActive(true), after
        // ResetPosition has been set.
        go.SetActive(false);
        go.transform.localPosition = new Vector3(1, 2, 3);
        go.transform.localScale = new Vector3(2, 2, 2);
        var reset = go.AddComponent<ResetTransform>();
        reset.ResetPosition = true;
        go.SetActive(true);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
        // Scale is left alone because ResetScale is still false at this point.
        Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
        reset.ResetScale = true;
        // Toggling off and on fires enabling again, now with ResetScale set.
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(Vector3.one, go.transform.localScale);
    }

    [Fact]
    public void ShowHideListHidesLastSoAnObjectInBothListsEndsHidden()
    {
        var shown = new GameObject("Shown");
        shown.SetActive(false);
        var both = new GameObject("Both");
        var holder = new GameObject("List");
        // The holder stays inactive so ShowHideOnStart is set before the component starts.
        holder.SetActive(false);
        var list = holder.AddComponent<ShowHideList>();
        list.ToShow = new[] { shown, both };
        list.ToHide = new[] { both };
        list.ShowHideOnStart = true;
        holder.SetActive(true);
        Frames(1);
        Assert.True(shown.activeSelf);
        Assert.False(both.activeSelf);
    }

    [Fact]
    public void SetResolutionHalvesTheScreenWithFourTimesAntiAliasing()
    {
        // The width is read before the component is added, since adding it is what changes
        // Screen.width.
        int width = Screen.width;
        new GameObject("Settings").AddComponent<SetResolution>();
        // Integer halving, e.g. a width of 1920 becomes 960.
        Assert.Equal(width / 2, Screen.width);
        Assert.Equal(4, QualitySettings.antiAliasing);
    }

    [Fact]
    public void CameraSettingsDrawsOpaqueObjectsFrontToBack()
    {
        var go = new GameObject("Camera");
        var cam = go.AddComponent<Camera>();
        go.AddComponent<CameraSettings>();
        Frames(1);
        Assert.Equal(UnityEngine.Rendering.OpaqueSortMode.FrontToBack, cam.opaqueSortMode);
    }

    [Fact]
    public void FpsCounterShowsTheFrameRateAndColoursIt()
    {
        var label = new GameObject("Label").AddComponent<Text>();
        var counter = new GameObject("Fps").AddComponent<RuntimeFPSCounter>();
        counter.counter = label;
        // With 2 and 1/20 passed to Run, the label is expected to read 20 fps and be coloured
        // yellow.
        Engine.Run(2f, 1f / 20f);
        Assert.Equal("20 fps", label.text);
        Assert.Equal(Color.yellow, label.color);
    }

    [Fact]
    public void VersionInfoShowsTheVersionOnceAndBlanksLaterLabels()
    {
        var first = new GameObject("V1").AddComponent<Text>();
        // The first VersionInfo runs a frame on its own, so it receives the version text.
        new GameObject("Info1").AddComponent<VersionInfo>().version = first;
        Frames(1);
        var second = new GameObject("V2").AddComponent<Text>();
        second.text = "old";
        // A second VersionInfo, added later, is expected to blank its label even though it held
        // "old".
        new GameObject("Info2").AddComponent<VersionInfo>().version = second;
        Frames(1);
        Assert.Equal(Application.version, first.text);
        Assert.Equal(string.Empty, second.text);
    }

    [Fact]
    public void SenderForwardsHitsToItsDestination()
    {
        var target = new GameObject("Zombie");
        var agent = target.AddComponent<AI_Agent>();
        agent.Health = 50;
        var limb = new GameObject("Limb").AddComponent<Sender>();
        limb.Destination = target;
        // The message is sent to the limb, not the zombie, so the 20 damage reaches the agent only
        // through Sender: 50 - 20 = 30.
        limb.gameObject.SendMessage("TakeDamage", 20);
        Assert.Equal(30, agent.Health);
    }

    /// <summary>
    /// Passing active=false lets a component be added before the test activates the parent and
    /// fires its enable hook.
    /// </summary>
    static Transform WithChildren(string name, int count, bool active = true)
    {
        var parent = new GameObject(name);
        parent.SetActive(active);
        for (int i = 0; i < count; i++)
            new GameObject(name + i).transform.SetParent(parent.transform);
        return parent.transform;
    }

    /// <summary>
    /// Uses activeSelf rather than activeInHierarchy, so the count works while the parent is
    /// inactive.
    /// </summary>
    static int ActiveChildren(Transform parent)
    {
        int count = 0;
        foreach (Transform child in parent)
            if (child.gameObject.activeSelf) count++;
        return count;
    }

    [Fact]
    public void RandomChildrenShowsExactlyOneChild()
    {
        Transform parent = WithChildren("Props", 4, false);
        parent.gameObject.AddComponent<RandomChildren>();
        parent.gameObject.SetActive(true);
        Assert.Equal(1, ActiveChildren(parent));
    }

    [Fact]
    public void RandomHairsNeverPicksTheHatUnlessItIsHalloween()
    {
        Transform hairs = WithChildren("Hairs", 3, false);
        hairs.gameObject.AddComponent<RandomHairs>();
        // Ten rounds because the choice is random; child 0, the hat, must stay hidden each time.
        for (int i = 0; i < 10; i++)
        {
            hairs.gameObject.SetActive(true);
            Assert.False(hairs.GetChild(0).gameObject.activeSelf);
            Assert.Equal(1, ActiveChildren(hairs));
            hairs.gameObject.SetActive(false);
        }
        // With the Haloween flag set, the next enable is expected to show child 0.
        PlayerBinaryDataManager.SettingsData.Haloween = true;
        hairs.gameObject.SetActive(true);
        Assert.True(hairs.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ShowRndChildrenNeverRepeatsTheLastSoundtrack()
    {
        // With two tracks and track 1 marked as last played, only track 0 is left to pick, and it
        // becomes the new last soundtrack.
        PlayerBinaryDataManager.PlayerData.LastSoundtrack = 1;
        Transform tracks = WithChildren("Soundtracks", 2);
        // Children are created active, so they are hidden first to leave only the component's
        // choice visible.
        foreach (Transform track in tracks) track.gameObject.SetActive(false);
        tracks.gameObject.AddComponent<ShowRndChildren>();
        Frames(1);
        Assert.True(tracks.GetChild(0).gameObject.activeSelf);
        Assert.False(tracks.GetChild(1).gameObject.activeSelf);
        Assert.Equal(0, PlayerBinaryDataManager.PlayerData.LastSoundtrack);
    }
}
