/*
 * Drives the game through Program, which takes one typed line per frame and returns a status
 * string, and checks that string along with objects found by name and the saved settings file.
 * Program, Engine and PlayerPrefs are static, so the assembly attribute stops the tests from
 * running in parallel. A test opens a scene with Open or Level and then feeds frames with Play.
 * Turns are given in mouse units: at the default sensitivity, 450 units are 180 degrees and -225
 * units are -90 degrees.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes as the start builds them, a typed line a frame, with saved settings of the test's own.</summary>
public class GameTests
{
    /// <summary>
    /// GetTempFileName makes a new empty file, and xUnit builds a new instance for each test, so
    /// every test starts with no saved settings.
    /// </summary>
    private readonly string prefs = Path.GetTempFileName();

    public GameTests() => PlayerPrefs.path = prefs;

    /// <summary>
    /// Only the status after the last line is kept, and with no lines the result is null.
    /// </summary>
    private static string Play(params string[] lines)
    {
        string status = null;
        foreach (var line in lines) status = Program.Play(line);
        return status;
    }

    /// <summary>
    /// The empty line plays one frame with no input after the scene opens, so the status shows the
    /// scene as it starts.
    /// </summary>
    private static string Open(System.Action scene)
    {
        Program.Open(scene);
        return Play("");
    }

    /// <summary>The level as a player reaches it: the menu, then Return. Sensitivity 0.5 turns 0.4 degrees a mouse unit.</summary>
    private static string Level() => Open(Program.Menu) + Play("Return", "");

    /// <summary>
    /// Player and Stats look the object up again on each use, so they follow a scene that has been
    /// opened anew.
    /// </summary>
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    private static Player Player => Find<Player>("Player");
    private static StatsMain Stats => Find<StatsMain>("Stats");
    /// <summary>
    /// Reads a member by name that the game does not expose, such as uiDepthLayer below.
    /// </summary>
    private static T Field<T>(object target, string name) => Program.Get<T>(target, name);

    /// <summary>
    /// This must be called right after Level, from the start position. It presses F ten times, each
    /// with a frame between, then turns 180 degrees, presses F twice more, and opens the quest
    /// panel to craft.
    /// </summary>
    private static void GatherRope()
    {
        for (int i = 0; i < 10; i++) Play("F", "");
        Play("mouse:450,0", "F", "", "F", "", "Tab", "Tab click:CraftRope", "");
    }

    [Fact]
    public void FirstLaunchSavesDefaultsAndPlaysTheSoundsAtBaseTimesVolume()
    {
        // At volume 0.5 the sources read 0.40, 0.25 and 0.50, so their bases are 0.8, 0.5 and 1.
        // At 0.8 the next test gets 0.64, 0.40 and 0.80.
        Assert.Contains("sens 0.50 volume 0.50 | theme 0.40 wind 0.25 sfx 0.50", Open(Program.Menu));
        // The first launch writes the two defaults and then the first-launch mark, in that order.
        Assert.Equal(new[] { "sens=0.5", "volume=0.5", "first=1" }, File.ReadAllLines(prefs));
        Assert.True(Find<AudioSource>("Theme").isPlaying);
    }

    [Fact]
    public void MovingASliderSavesItAtOnceForTheLevelAndALaterRun()
    {
        Open(Program.Menu);
        Assert.Contains("volume 0.80 | theme 0.64 wind 0.40 sfx 0.80", Play("click:Settings", "slider:Volume=0.8 slider:Sensitivity=0.3"));
        Assert.Contains("volume=0.8", File.ReadAllText(prefs));

        Play("Return", "");
        // The listener's volume takes the saved value, 0.8, as well.
        Assert.Equal((0.3f, 0.8f, 0.8f), (Stats.sens, Stats.volume, AudioListener.volume));

        // The path is set again to the same file before the menu reads it, as a later run of the
        // game would.
        PlayerPrefs.path = prefs;
        Assert.Contains("sens 0.30 volume 0.80", Open(Program.Menu));
    }

    [Fact]
    public void GoButtonOrAKeyLoadsTheLevel()
    {
        Open(Program.Menu);
        Assert.StartsWith("level", Play("click:Go"));
        Open(Program.Menu);
        Assert.StartsWith("level", Play("Space"));
    }

    [Fact]
    public void SettingsButtonTogglesThePanelEscapeHidesItThenQuitsAndExitQuits()
    {
        Open(Program.Menu);
        Assert.Contains("settings shown", Play("click:Settings"));
        Assert.Contains("settings hidden", Play("click:Settings", "click:Settings", "Escape"));
        Assert.False(Engine.quit);
        Assert.Equal("quit", Play("", "Escape"));

        Open(Program.Menu);
        Assert.Equal("quit", Play("click:Exit"));
    }

    [Fact]
    public void ResetProgressPutsBothSettingsBack()
    {
        Open(Program.Menu);
        Play("click:Settings", "slider:Volume=0.9 slider:Sensitivity=0.2");
        Assert.Contains("sens 0.50 volume 0.50 | theme 0.40", Play("click:ResetProgress"));
        // Reset writes the two settings back without the first-launch mark.
        Assert.Equal(new[] { "sens=0.5", "volume=0.5" }, File.ReadAllLines(prefs));
    }

    [Fact]
    public void LevelStartThinsTheGroupsLoadsTheSettingsAndLocksTheCursor()
    {
        File.WriteAllText(prefs, "first=1\nsens=0.3\nvolume=0.6");
        Assert.Contains("roots 10 mushrooms 2 bushes 1 oils 1 flints 3 | panels none | cursor locked", Level());
        // The count in the status matches the children left under the group.
        Assert.Equal(10, GameObject.Find("Roots").transform.childCount);
        Assert.Equal((0.3f, 0.6f), (Stats.sens, Stats.volume));
    }

    [Fact]
    public void WalkMovesAlongTheFacingAndShiftRunsFaster()
    {
        Level();
        var rb = Player.GetComponent<Rigidbody>();
        // Turning -90 degrees makes W move along negative x. Twenty frames reach the walk speed of
        // 5, running reaches 6, and D strafes along positive z at 4.
        Play("mouse:-225,0", "W x20");
        Assert.Equal(-5f, rb.velocity.x, 1);
        Assert.True(Player.transform.position.x < 16.5f);
        Play("W LeftShift x20");
        Assert.Equal(-6f, rb.velocity.x, 1);
        Play("D x20");
        Assert.Equal(4f, rb.velocity.z, 1);
        Assert.Equal(0f, rb.velocity.x, 1);
    }

    [Fact]
    public void CrouchHalvesTheSpeedShrinksTheBodyAndHoldsUnderAGroundCeiling()
    {
        Level();
        Play("S x60");
        Assert.Equal(-5.7f, Player.transform.position.z, 1);
        Play("C S x30");
        var body = Player.transform.Find("body");
        Assert.Equal(0.4f, body.localScale.y);
        // Crouched walking is half of the walk speed of 5.
        Assert.Equal(-2.5f, Player.GetComponent<Rigidbody>().velocity.z, 1);
        // Five frames further the player is still crouched. Forty more frames end the crouch and
        // return the body to scale 1.
        Assert.Contains("crouched", Play("S x5"));
        Assert.DoesNotContain("crouched", Play("S x40"));
        Assert.Equal(1f, body.localScale.y);
    }

    [Fact]
    public void JumpOnTheGroundOrJustAfterLeavingItThrowsThePlayerUp()
    {
        Level();
        // Ten frames after Space the player is in the air above 0.5. Forty more bring it back to
        // rest at height 0.
        Play("Space", "x10");
        var states = Player.GetComponent<VarStates>();
        Assert.True(Player.transform.position.y > 0.5f);
        Assert.False(states.isGrounded);
        Play("x40");
        Assert.Equal(0f, Player.transform.position.y, 2);
        Assert.True(states.isGrounded);
        Assert.Equal(GameStates.playing, Stats.gameState);

        // Walking left for 75 and then 9 frames takes the player off the ground. Space on the next
        // frame still jumps, faster than 3 upward.
        Play("A x75", "A x9");
        Assert.False(states.isGrounded);
        Play("A Space");
        Assert.True(Player.GetComponent<Rigidbody>().velocity.y > 3f);
    }

    [Fact]
    public void MouseTurnsTheCameraByTheBaseTimesTheSavedSensitivity()
    {
        File.WriteAllText(prefs, "first=1\nsens=0.25\nvolume=0.5");
        Level();
        // With sensitivity 0.25, 100 units give 20 degrees of yaw, which is 0.8 degrees per unit
        // times the sensitivity. The -50 units give 10 degrees of pitch, and the player's body
        // takes the same yaw.
        Play("mouse:100,-50", "");
        var angles = GameObject.Find("Camera").transform.eulerAngles;
        Assert.Equal(20f, angles.y, 2);
        Assert.Equal(10f, angles.x, 2);
        Assert.Equal(20f, Player.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void FTakesARootThatGrowsBack()
    {
        Level();
        Assert.Contains("roots 9", Play("F"));
        Assert.InRange(Player.root, 1, 3);
        // The root is still gone 241 frames after it was taken and is back within 20 more.
        Assert.Contains("roots 9", Play("x240"));
        Assert.Contains("roots 10", Play("x20"));
    }

    [Fact]
    public void FlintRemovesItsHolderAndAPickedBushGivesAStickAndIsGone()
    {
        Level();
        // After a 180 degree turn, taking the flint leaves two of the three flint holders.
        Play("mouse:450,0", "F", "");
        Assert.Equal(1, Player.flint);
        Assert.Equal(2, GameObject.Find("Flints").transform.childCount);

        Play("x500", "mouse:337.5,0", "F", "");
        Assert.True(Player.hunger > 95f);
        // The first F after the 135 degree turn raises hunger above 95. The second gives the stick
        // and removes the only bush.
        Play("F", "");
        Assert.Equal(1, Player.stick);
        Assert.Equal(0, GameObject.Find("Bushes").transform.childCount);
    }

    [Fact]
    public void TorchLightsWithFuelBurnsASpareStickThenGoesOutWithItsSound()
    {
        Level();
        // With no fuel, R leaves the torch off.
        Play("R", "");
        Assert.False(Player.torchOn);
        Play("mouse:-225,0", "F", "", "mouse:450,0", "F", "");
        Assert.Equal(1, Player.stick);
        Assert.InRange(Player.torch, 29.5f, 30f);
        Assert.Contains("burning", Play("R"));
        // A burning torch sets fog to 30 and the spotlight to 5. Putting it out brings the fog
        // back to 20.
        Assert.Equal((30f, 5f), (RenderSettings.fogEndDistance, Find<Light>("Spot Light").intensity));
        Assert.Contains("out", Play("", "R"));
        Assert.Equal(20f, RenderSettings.fogEndDistance);

        // After 1510 frames the torch still burns and the spare stick is used up. After 1510 more
        // it is out and its sound plays.
        Play("", "R", "x1510");
        Assert.True(Player.torchOn);
        Assert.Equal(0, Player.stick);
        Play("x1510");
        Assert.False(Player.torchOn);
        Assert.True(Find<AudioSource>("TorchOffSound").isPlaying);
    }

    [Fact]
    public void QuestPanelStopsThePlayerAndItsButtonsCraftTheRopeAndATorch()
    {
        Level();
        // While the panel is up, W and the mouse do nothing: the player stays at z -3.7 with
        // camera yaw 0, and crafting without parts gives no rope.
        Assert.Contains("panels quest | cursor free", Play("Tab", "Tab click:CraftRope W mouse:100,0 x20"));
        Assert.False(Player.hasRope);
        Assert.Equal(-3.7f, Player.transform.position.z, 2);
        Assert.Equal(0f, GameObject.Find("Camera").transform.eulerAngles.y);

        Play("");
        GatherRope();
        Assert.True(Player.hasRope);
        Play("mouse:-225,0", "F", "", "Tab", "Tab click:CraftTorch", "");
        Assert.Equal((0, true), (Player.stick, Player.torchOn));
        Assert.InRange(Player.torch, 29f, 30f);
    }

    [Fact]
    public void RopeIsPutUpAndClimbedToTheCliffTopWhereTheWinPanelShows()
    {
        Level();
        GatherRope();
        Play("mouse:-225,0", "W x40", "F", "");
        Assert.True(GameObject.Find("Rope"));
        Play("F", "");
        // The climb ends at a height of about 32.3, and five frames later the level is finished.
        Assert.Equal(32.3f, Player.transform.position.y, 1);
        Assert.Contains("level finished", Play("x5"));
        Assert.Contains("panels end win | cursor free", Play("Escape"));
    }

    [Fact]
    public void FOnTheRopeTriggerWithoutTheRopeDoesNothing()
    {
        Level();
        // Turning 90 degrees leads to the rope trigger, but without a rope F puts nothing up.
        Play("mouse:225,0", "W x40", "F", "");
        Assert.False(GameObject.Find("Rope"));
        Assert.False(Player.inRope);
    }

    [Fact]
    public void ColdShowsTheEndPanelOnceAndReGoLoadsTheLevelAnew()
    {
        Level();
        // Twenty-five frames bring warmth and hunger down to 99. The level ends 4980 frames later,
        // at 0.
        Assert.Contains("Warm x99 Hunger x99", Play("x25"));
        Assert.Contains("level ended", Play("x4980"));
        Assert.Contains("Warm x0 Hunger x0", Play(""));
        Assert.Contains("panels settings end | cursor free", Play("click:Settings", ""));
        // With the settings panel over the end panel, two panels are open, so the depth is 2.
        Assert.Equal(2, Field<int>(Stats, "uiDepthLayer"));
        Play("click:ReGo", "");
        Assert.InRange(Player.warm, 99.9f, 100f);
        Assert.Equal(GameStates.playing, Stats.gameState);
    }

    [Fact]
    public void DeadMarkMakesTheLandingDeadlyAndEscapeThenGoesToTheMenu()
    {
        Level();
        Play("A x75");
        Assert.False(Player.dieOnLand);
        // Eighty more frames of walking left set the dead mark, and the landing then ends the
        // level.
        Assert.Contains("level ended", Play("A x80"));
        Assert.True(Player.dieOnLand);
        Assert.Contains("panels end", Play(""));
        Assert.StartsWith("menu", Play("Escape", ""));
    }

    [Fact]
    public void EscapePausesAndResumesAndExitGoesToTheMenu()
    {
        Level();
        Assert.Contains("level paused", Play("W x10", "Escape"));
        Assert.Contains("panels pause | cursor free", Play(""));
        // Pausing stops the animator and the pausable sounds.
        Assert.Equal(0f, Stats.anim.speed);
        Assert.False(Stats.soundsPausable[0].isPlaying);
        Assert.Contains("panels pause settings", Play("click:Settings"));
        Assert.Contains("level playing", Play("Escape"));
        Assert.Contains("panels none | cursor locked", Play(""));
        Play("Escape", "click:Resume");
        Assert.Equal(GameStates.playing, Stats.gameState);
        Assert.StartsWith("menu", Play("", "Escape", "click:Exit", ""));
    }

    [Fact]
    public void DropdownSampleWritesBothPicksOrAnErrorWithoutOne()
    {
        // Before a pick the button writes the error. After index 2 is picked on the placeholder
        // dropdown, it writes the other dropdown's 0 and then 2.
        Assert.Contains("Error: Please make a selection", Open(Program.Sample) + Play("click:Button"));
        Assert.Contains("text \"Selected values:\\n0 - 2\"", Play("pick:PlaceholderDropdown=2", "click:Button"));
    }
}
