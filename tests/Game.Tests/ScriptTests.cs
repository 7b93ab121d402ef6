/*
 * Builds level scenes by hand and runs game scripts through ScriptEditor, then checks what the
 * steps do to objects, dialogue, objectives, saves, sound and lighting. BuildLevel serializes the
 * script with MessagePack's typeless serializer and registers it as a resource under the scene's
 * name. It then creates the objects that step parameters name, such as Crate, Siren, Spawn1 and
 * Exit, adds ScriptEditor and runs three frames. The interaction tests build doors, barricades and
 * a prompt and send trigger messages with SendMessage. The tip tests step MessageBox frame by
 * frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MessagePack;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScriptTests : GameTest
{
    /// <summary>
    /// The main camera's sound receiver, as the scene holds it.
    /// </summary>
    sealed class Speaker : MonoBehaviour
    {
        public List<string> Played = new List<string>();

        /// <summary>
        /// Private, so it is reached only by message name. The timer test reads Played to see which
        /// countdown sounds were sent to the main camera.
        /// </summary>
        void PlaySound(string name)
        {
            Played.Add(name);
        }
    }

    /// <summary>
    /// Three sentences of 121 characters each. The dialogue box shows the first two on one page and
    /// the third on the next, each followed by a space.
    /// </summary>
    static readonly string S1 = new string('a', 120) + ".", S2 = new string('b', 120) + ".", S3 = new string('c', 120) + ".";

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        // Objects made with active false, such as Crate, Panel, Prompt and Handler, start hidden.
        // Their activeSelf tells the tests whether code has shown them.
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    static void Tap(Button button)
    {
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// parameters is left null for steps that take none, such as WaitForAction and EndOfLevel.
    /// </summary>
    static ScriptEditor.Script Step(ScriptEditor.Methods method, string parameters = null)
    {
        return new ScriptEditor.Script { methodname = method, parameters = parameters };
    }

    static MessageBox BuildMessageBox()
    {
        var box = Go("MessageBox").AddComponent<MessageBox>();
        box.UI = Ui<Text>("Text", box.transform);
        // Handler starts hidden. The tip tests treat it turning active as a tip appearing, with
        // its text in UI.
        box.Handler = Go("Handler", box.transform, false);
        box.Info = Go("Info", box.transform);
        box.Warning = Go("Warning", box.transform);
        box.Done = Go("Done", box.transform);
        box.BigMessage = Go("Big", box.transform, false);
        box.BigMessageText = Ui<Text>("BigText", box.BigMessage.transform);
        return box;
    }

    static InteractionManager BuildPrompt()
    {
        var manager = Go("InteractionManager").AddComponent<InteractionManager>();
        manager.Prompt = Go("Prompt", manager.transform, false);
        manager.PromptText = Ui<Text>("PromptText", manager.Prompt.transform);
        manager.UseButton = Ui<Button>("Use", manager.Prompt.transform);
        manager.Fill = Ui<Image>("Fill", manager.Prompt.transform);
        return manager;
    }

    /// <summary>
    /// A level scene as it holds the script: player with camera and weapons, dialogue box, objectives,
    /// message box, blackout, the interaction root with a hidden crate, a siren and the points.
    /// </summary>
    sealed class Level
    {
        public GameObject Player, Blackout, Crate, Arrow;
        public Dialogue Dialogue;
        public Text Counter;
        public AudioSource Siren;
    }

    static Level BuildLevel(string scene, BinaryGameScript script, System.Action addToScene = null)
    {
        SceneManager.LoadScene(scene);
        // The script is stored under the scene's name, so a level named Level_1 runs the script
        // registered as Level_1.
        Resources.Register(scene, new TextAsset(MessagePackSerializer.Typeless.Serialize(script)));
        var level = new Level();
        level.Player = Go("Player");
        level.Player.tag = "Player";
        level.Player.AddComponent<CharacterController>();
        var camera = Go("Camera", level.Player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var human = camera.AddComponent<Agent_Human>();
        // The human agent stays disabled; only its flashlight and two weapon slots are wired.
        human.enabled = false;
        human.Flashlight = Go("Flashlight", null, false).AddComponent<Weapon_Flashlight>();
        human.WeaponSlots = new List<Agent_Human.WeaponSlot>
        {
            new Agent_Human.WeaponSlot { SlotWeapon = Go("Pistol", null, false).AddComponent<Weapon>() },
            new Agent_Human.WeaponSlot { SlotWeapon = Go("Shotgun", null, false).AddComponent<Weapon>() },
        };
        Singleton<LoadGameplayComponent>.GetInstance().PlayerGO = level.Player;
        // The gameplay loader is marked loaded with this player, so the scene is treated as ready
        // without a real load.
        Singleton<LoadGameplayComponent>.GetInstance().isLoaded = true;

        var ground = Go("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(100, 1, 100);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // Spawn1 is the position Checkpoint1 names. On restart the player is expected at (5, 1,
        // 5).
        Go("Spawn1").transform.position = new Vector3(5, 0.5f, 5);
        Go("Exit").transform.position = new Vector3(20, 0, 0);
        level.Blackout = Go("Blackout");
        // The crate and siren sit under this root and are looked up by name by the ShowObject,
        // HideObject and PlayLoop steps.
        var interaction = Go("05_Interaction");
        level.Crate = Go("Crate", interaction.transform, false);
        var siren = Go("Siren", interaction.transform);
        level.Siren = siren.AddComponent<AudioSource>();
        siren.AddComponent<AudioLoopPlayer>();

        level.Dialogue = Go("Dialogue").AddComponent<Dialogue>();
        var panel = Go("Panel", level.Dialogue.transform, false);
        level.Dialogue.Panel = panel;
        level.Dialogue.Line = Ui<Text>("Line", panel.transform);
        level.Dialogue.Portraits = new[] { Go("PlayerFace", panel.transform), Go("RadioFace", panel.transform) };
        level.Dialogue.NextButton = Ui<Button>("Next", panel.transform);
        level.Dialogue.SkipButton = Ui<Button>("Skip", panel.transform);

        var objectives = Go("ObjectiveManager").AddComponent<ObjectiveManager>();
        level.Arrow = objectives.Arrow = Go("Arrow", objectives.transform, false);
        level.Counter = objectives.Counter = Ui<Text>("Counter", objectives.transform);
        BuildMessageBox();
        // ScriptEditor is added after every object its steps name. Extra objects from addToScene
        // are still added before the first frames run.
        Go("ScriptEditor").AddComponent<ScriptEditor>();
        addToScene?.Invoke();
        // Three frames let the script run its steps up to the first wait.
        Frames(3);
        return level;
    }

    static BinaryGameScript Script(params ScriptEditor.Script[] steps)
    {
        var script = new BinaryGameScript();
        script.Script.AddRange(steps);
        // Dialogue 0 is the radio's "<Intro>" key and 1 is the player's line; ShowDialogue
        // parameters index this list.
        script.Dialogues.Add(new ScriptEditor.DialogueEntry { actor = Dialogue.Actors.Radio, Text = "<Intro>" });
        script.Dialogues.Add(new ScriptEditor.DialogueEntry { actor = Dialogue.Actors.Player, Text = "Roger." });
        return script;
    }

    /// <summary>
    /// A localisation table whose one dialogue line is three sentences too long for one box.
    /// </summary>
    static void RegisterLongIntro()
    {
        // Maps the "<Intro>" key to the three long sentences for the one listed language.
        Resources.Register("Localization", new TextAsset("{\"Languages\": [\"English\"], \"LocalizationDictionary\": ["
            + "{\"ID\": \"<Intro>\", \"Localized\": [\"" + S1 + " " + S2 + " " + S3 + "\"]}]}"));
    }

    [Fact]
    public void LevelScriptRunsStepByStepAndARestartResumesAtTheCheckpoint()
    {
        RegisterLongIntro();
        var script = Script(
            Step(ScriptEditor.Methods.ShowObject, "Crate"),
            Step(ScriptEditor.Methods.PlayLoop, "Siren"),
            Step(ScriptEditor.Methods.ShowDialogue, "0"),
            Step(ScriptEditor.Methods.WaitForTimer, "1"),
            Step(ScriptEditor.Methods.Checkpoint1, "Spawn1"),
            Step(ScriptEditor.Methods.SetFragGoal, "2"),
            Step(ScriptEditor.Methods.HideObject, "Crate"),
            Step(ScriptEditor.Methods.GoTo, "Exit"));
        var level = BuildLevel("Level_1", script);

        // The blackout object is already off once the level has started.
        Assert.False(level.Blackout.activeSelf);
        Assert.True(level.Crate.activeSelf);
        Assert.True(level.Siren.isPlaying);
        // The first page holds S1 and S2, and Portraits[1] (RadioFace) is shown for the radio's
        // line.
        Assert.Equal(S1 + " " + S2 + " ", level.Dialogue.Line.text);
        Assert.True(level.Dialogue.Portraits[1].activeSelf);
        Tap(level.Dialogue.NextButton);
        Assert.Equal(S3 + " ", level.Dialogue.Line.text);
        Tap(level.Dialogue.NextButton);
        Assert.False(level.Dialogue.Panel.activeSelf);

        // Running 1.1 seconds passes the one-second timer, so Checkpoint1 and SetFragGoal run.
        Engine.Run(1.1f, 1f / 30f);
        var saved = PlayerBinaryDataManager.GetLevelData("Level_1").Checkpoints;
        // Checkpoint1 is saved with ID 0 as the last entry in the level's checkpoint list.
        Assert.Equal(0, saved[saved.Count - 1].CheckpointID);
        Assert.Equal("2", level.Counter.text);
        // Two kills meet the goal of 2, so the script hides the crate and GoTo shows the arrow
        // toward Exit.
        Singleton<StatisticsManager>.GetInstance().Kills += 2;
        Frames(1);
        Assert.False(level.Crate.activeSelf);
        Assert.True(level.Arrow.activeSelf);
        // (19, 0, 0) is one unit from Exit at (20, 0, 0), close enough for the arrow to go away.
        level.Player.transform.position = new Vector3(19, 0, 0);
        Frames(1);
        Assert.False(level.Arrow.activeSelf);

        // Rebuilding the level with the same script stands for a restart.
        level = BuildLevel("Level_1", script);
        // On restart the crate and siren come back and the dialogue does not open. The player is
        // at Spawn1 raised by half a unit, and the frag goal reads 2 again.
        Assert.True(level.Crate.activeSelf);
        Assert.True(level.Siren.isPlaying);
        Assert.False(level.Dialogue.Panel.activeSelf);
        Assert.Equal(new Vector3(5, 1, 5), level.Player.transform.position);
        Assert.Equal("2", level.Counter.text);
    }

    [Fact]
    public void DecimalScriptValuesReadTheSameUnderACommaDecimalCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // With a comma decimal culture, "1.5" must still read as one and a half seconds, so
            // the crate shows within the two seconds run below.
            var level = BuildLevel("Level_1", Script(Step(ScriptEditor.Methods.WaitForTimer, "1.5"), Step(ScriptEditor.Methods.ShowObject, "Crate")));
            Engine.Run(2f, 1f / 30f);
            Assert.True(level.Crate.activeSelf);
        }
        finally
        {
            // The culture is restored even when an assert throws, so other tests keep their
            // culture.
            CultureInfo.CurrentCulture = culture;
        }
    }

    // The end of a level saves the next one's start; saved again, it goes last, where loading looks.
    [Fact]
    public void EndingALevelPlayedAgainStartsTheNextOneFromItsBeginning()
    {
        // Level_2 already holds checkpoint 0. Ending Level_1 appends -1 after it rather than
        // replacing it, giving { 0, -1 }.
        PlayerBinaryDataManager.GetLevelData("Level_2").Checkpoints.Add(new LevelData.Checkpoint { CheckpointID = 0 });
        BuildLevel("Level_1", Script(Step(ScriptEditor.Methods.EndOfLevel)));
        Assert.Equal(new[] { 0, -1 }, PlayerBinaryDataManager.GetLevelData("Level_2").Checkpoints.Select(c => c.CheckpointID));
    }

    static InteractionTarget_Door BuildDoor(string name, Transform leaf)
    {
        var go = Go(name);
        // The door's object is given a NavMeshObstacle and an OcclusionPortal; the two-wing test
        // checks the portal.
        go.AddComponent<NavMeshObstacle>();
        go.AddComponent<OcclusionPortal>();
        var door = go.AddComponent<InteractionTarget_Door>();
        door.TimeToFill = 0.5f;
        door.Buttons = new MeshRenderer[0];
        // The leaf moves between local (0, 0, 0) closed and (0, 3, 0) open. TimeToFill is half a
        // second.
        door.MovingObjects = new[] { leaf };
        door.MovingObjectsClosed = new[] { Vector3.zero };
        door.MovingObjectsOpen = new[] { new Vector3(0, 3, 0) };
        door.RotatingObjects = new Transform[0];
        return door;
    }

    static Collider BuildPlayerBody()
    {
        // Marks the gameplay as loaded before the trigger messages below are sent. The Player tag
        // identifies the collider.
        Singleton<LoadGameplayComponent>.GetInstance().isLoaded = true;
        var body = Go("Player").AddComponent<CapsuleCollider>();
        body.gameObject.tag = "Player";
        return body;
    }

    [Fact]
    public void AnInteractionTargetAdvancesTheScriptOnlyWhenSetTo()
    {
        // WaitForAction halts the script until an interaction advances it; BuildPrompt runs
        // through addToScene before the first frames.
        var level = BuildLevel("Level_1", Script(Step(ScriptEditor.Methods.WaitForAction), Step(ScriptEditor.Methods.ShowObject, "Crate")), () => BuildPrompt());
        var target = Go("Button").AddComponent<InteractionTarget_SendMessage>();
        // SelfDestruct is false so the same target can be used a second time.
        target.SelfDestruct = false;
        // With NextScriptStep unset, interacting leaves the script waiting and the crate hidden.
        target.Interact();
        Assert.False(level.Crate.activeSelf);
        target.NextScriptStep = true;
        target.Interact();
        Assert.True(level.Crate.activeSelf);
    }

    [Fact]
    public void DoorOpensAndClosesALockedOneRefusesAndABarricadeIsBrokenAndRebuilt()
    {
        SceneManager.LoadScene("Arena");
        var prompt = BuildPrompt();
        var player = BuildPlayerBody();
        var leaf = Go("Leaf").transform;
        var door = BuildDoor("Door", leaf);
        var barricade = Go("Barricade");
        var agent = barricade.AddComponent<AI_Agent>();
        agent.BaseHealth = 300;
        var parts = barricade.AddComponent<InteractionTarget_Barricade>();
        parts.TimeToFill = 0.5f;
        parts.Full = Go("Full", barricade.transform);
        parts.Half = Go("Half", barricade.transform);
        parts.Destroyed = Go("Destroyed", barricade.transform);
        Frames(1);

        // Sending OnTriggerEnter with the player's collider stands in for the player walking into
        // the door's trigger.
        door.SendMessage("OnTriggerEnter", player);
        Assert.Equal("Open", prompt.PromptText.text);
        Tap(prompt.UseButton);
        // Two seconds covers the half-second fill and the leaf's travel.
        Engine.Run(2f, 1f / 30f);
        Assert.Equal(new Vector3(0, 3, 0), leaf.localPosition);
        Assert.Equal("Close", prompt.PromptText.text);
        Tap(prompt.UseButton);
        Engine.Run(2f, 1f / 30f);
        Assert.Equal(Vector3.zero, leaf.localPosition);
        // Locking hides the prompt. Later entering and a direct Interact do not show it or move
        // the leaf.
        door.SendMessage("Lock");
        Assert.False(prompt.Prompt.activeSelf);
        door.SendMessage("OnTriggerEnter", player);
        door.Interact();
        Engine.Run(2f, 1f / 30f);
        Assert.False(prompt.Prompt.activeSelf);
        Assert.Equal(Vector3.zero, leaf.localPosition);

        // The barricade starts destroyed, so its prompt offers "Construct".
        Assert.True(parts.Destroyed.activeSelf);
        barricade.SendMessage("OnTriggerEnter", player);
        Assert.Equal("Construct", prompt.PromptText.text);
        Tap(prompt.UseButton);
        Engine.Run(1f, 1f / 30f);
        Assert.True(parts.Full.activeSelf);
        Assert.Equal("Destroy", prompt.PromptText.text);
        // Once full, the prompt reads "Destroy" but its button cannot be pressed.
        Assert.False(prompt.UseButton.interactable);
        // Against a base health of 300, 200 damage shows the half model and the next 100 shows the
        // destroyed one and hides the prompt.
        agent.TakeDamage(200);
        Assert.True(parts.Half.activeSelf);
        agent.TakeDamage(100);
        Assert.True(parts.Destroyed.activeSelf);
        Assert.False(prompt.Prompt.activeSelf);
    }

    [Fact]
    public void ATwoWingDoorSwingsToItsOpenAnglesAndItsPortalOpensWithIt()
    {
        Singleton<LoadGameplayComponent>.GetInstance().isLoaded = true;
        var door = BuildDoor("Door", Go("Frame").transform);
        Transform left = Go("Left").transform, right = Go("Right").transform;
        door.RotatingObjects = new[] { left, right };
        door.RotatingObjectsClosed = new[] { Vector3.zero, Vector3.zero };
        door.RotatingObjectsOpen = new[] { new Vector3(0, 90, 0), new Vector3(0, -90, 0) };
        Frames(1);
        var portal = door.GetComponent<OcclusionPortal>();
        Assert.False(portal.open);
        // Opening sets the portal open at once; closing it again is checked only after the wings
        // finish moving.
        door.Interact(true);
        Assert.True(portal.open);
        Engine.Run(2f, 1f / 30f);
        // Quaternion == compares approximately, so small float error from the swing still passes.
        Assert.True(left.localRotation == Quaternion.Euler(0, 90, 0) && right.localRotation == Quaternion.Euler(0, -90, 0));
        door.Interact(true);
        Engine.Run(2f, 1f / 30f);
        Assert.False(portal.open);
    }

    [Fact]
    public void LeavingAnotherTargetKeepsThePromptOfTheOneThePlayerStandsAt()
    {
        var prompt = BuildPrompt();
        var player = BuildPlayerBody();
        var near = BuildDoor("Near", Go("NearLeaf").transform);
        var far = BuildDoor("Far", Go("FarLeaf").transform);
        Frames(1);
        near.SendMessage("OnTriggerEnter", player);
        // Exiting the far door's trigger must not hide the prompt the near door showed.
        far.SendMessage("OnTriggerExit", player);
        Assert.True(prompt.Prompt.activeSelf);
        near.SendMessage("OnTriggerExit", player);
        Assert.False(prompt.Prompt.activeSelf);
    }

    [Fact]
    public void TutorialTipsShowOnceEachInOrder()
    {
        SceneManager.LoadScene("Level_1");
        var box = BuildMessageBox();
        var shown = new List<string>();
        // 480 frames, i.e. 16 seconds at 30 frames per second.
        for (int frame = 0; frame < 30 * 16; frame++)
        {
            if (frame == 45)
            {
                box.ShowFireTip();
                box.ShowInteractTip();
                // The interact tip queued twice appears only once. The tips in the list that are
                // not queued here are shown by the box on its own in this scene.
                box.ShowInteractTip();
            }
            // Queued when the tips ahead have left the list but the interact tip still waits.
            if (frame == 372)
                box.ShowMedkitTip();
            bool wasShown = box.Handler.activeSelf;
            Frames(1);
            // A tip counts when Handler turns active during this frame, and its text is captured
            // then.
            if (box.Handler.activeSelf && !wasShown)
                shown.Add(box.UI.text);
        }
        Assert.Equal(new[]
        {
            "Release the stick to stop.", "Drag on the right side of the screen to aim.",
            "Aim at a zombie and your weapon fires by itself.", "Follow the arrow to your objective.",
            "Change controls and sound in the settings.", "Tap the use button to open doors and build barricades.",
            "Press the medkit button to heal.",
        }, shown);
    }

    [Fact]
    public void TipsWaitWhileTheTutorialIsOffAndShowOnceItIsOn()
    {
        SceneManager.LoadScene("Level_1");
        var box = BuildMessageBox();
        // With the tutorial off, the first call brings no tip within two frames. The call made
        // after turning it on shows the tip.
        PlayerBinaryDataManager.SettingsData.Tutorial = false;
        box.ShowInteractTip();
        Frames(2);
        Assert.False(box.Handler.activeSelf);
        PlayerBinaryDataManager.SettingsData.Tutorial = true;
        box.ShowInteractTip();
        Frames(2);
        Assert.Equal("Tap the use button to open doors and build barricades.", box.UI.text);
    }

    [Fact]
    public void ScriptGoesOnPastHidingAHiddenObjectAndSkipJumpsOverTheWholeDialogue()
    {
        RegisterLongIntro();
        // Hiding the already hidden crate still lets the script go on, and Skip closes both
        // dialogue steps, so the siren step runs.
        var level = BuildLevel("Level_1", Script(
            Step(ScriptEditor.Methods.HideObject, "Crate"),
            Step(ScriptEditor.Methods.ShowDialogue, "0"),
            Step(ScriptEditor.Methods.ShowDialogue, "1"),
            Step(ScriptEditor.Methods.PlayLoop, "Siren")));
        Assert.True(level.Dialogue.Panel.activeSelf);
        Tap(level.Dialogue.SkipButton);
        Assert.False(level.Dialogue.Panel.activeSelf);
        Assert.True(level.Siren.isPlaying);
    }

    [Fact]
    public void TimerGoalCountsOutItsLastTenSecondsThenTheScriptGoesOn()
    {
        // Tutorial tips are turned off for this run.
        PlayerBinaryDataManager.SettingsData.Tutorial = false;
        var level = BuildLevel("Level_1", Script(
            Step(ScriptEditor.Methods.SetTimerGoal, "12"),
            Step(ScriptEditor.Methods.ShowObject, "Crate")));
        // Camera.main finds the camera tagged MainCamera in BuildLevel, so the speaker receives
        // the countdown sounds.
        var speaker = Camera.main.gameObject.AddComponent<Speaker>();
        Engine.Run(12.2f, 1f / 30f);
        // One sound per second for the last ten seconds of the twelve-second goal, from "10" down
        // to "1".
        Assert.Equal(new[] { "10", "9", "8", "7", "6", "5", "4", "3", "2", "1" }, speaker.Played);
        Assert.True(level.Crate.activeSelf);
    }

    [Fact]
    public void SwitchToLMLoadsTheNamedLightmapsAndProbes()
    {
        var night = new Texture2D(4, 4);
        var probes = ScriptableObject.CreateInstance<LightProbeData>();
        // 27 values fill one probe's spherical harmonics: 9 coefficients for each of 3 colour
        // channels. The first value is checked below.
        probes.ProbesValues = new float[27];
        probes.ProbesValues[0] = 0.5f;
        // A probe set is assigned so the switch has baked probes to write into.
        LightmapSettings.lightProbes = new LightProbes();
        BuildLevel("Level_1", Script(Step(ScriptEditor.Methods.SwitchToLM, "Night")), () =>
        {
            var lightmaps = Go("Lightmaps").AddComponent<Lightmap_Controller>();
            lightmaps.Lightmaps.Add(new Lightmap_Controller.LightmapEntry { Name = "Day", Textures = new[] { new Texture2D(4, 4) } });
            lightmaps.Lightmaps.Add(new Lightmap_Controller.LightmapEntry { Name = "Night", Textures = new[] { night }, Probes = probes });
        });
        // Switching to "Night" puts its texture into lightmap slot 0 and copies its probe values.
        Assert.Same(night, LightmapSettings.lightmaps[0].lightmapFar);
        Assert.Equal(0.5f, LightmapSettings.lightProbes.bakedProbes[0][0, 0]);
    }
}
