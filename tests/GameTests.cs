/*
 * Plays the game scene frame by frame with held keys, the way a player would, and checks the
 * scene's text snapshot of each part of the screen. Each fact gets a fresh scene. WalkTo, Press,
 * Pull and Selected build on Engine.Frame and scene.Hold. They keep the player moving, interacting
 * and mashing until the snapshot shows the expected state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, on the example's scene, played as a player would: keys held for frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit creates a new GameTests instance for each fact, so every test starts from its own
    /// Scene.Build().
    /// </summary>
    readonly Scene scene = Scene.Build();

    /// <summary>
    /// The snapshot is indexed by part name, such as "icon", "player", "camera" or "dialogue".
    /// Whole snapshots are compared with Assert.Equal to prove that nothing changed.
    /// </summary>
    string Show(string part) => scene.Screen()[part];

    /// <summary>
    /// Holds the key until the interact icon shows over the target, then lets go.
    /// </summary>
    void WalkTo(KeyCode key, string target)
    {
        // The 600-frame cap makes a target that is never reached fail at the assert below instead
        // of looping forever.
        for (int i = 0; i < 600 && !Show("icon").StartsWith("over " + target); i++) Engine.Frame(key);
        // One frame with no key held releases the arrow. The assert then checks that the icon
        // stays on the target after the player stops.
        scene.Hold(1);
        Assert.StartsWith("over " + target, Show("icon"));
    }

    void Press(KeyCode key) => scene.Hold(1, key);

    /// <summary>
    /// Waits out beginDelay, mashes the selected key until progress is full, then waits out endDelay.
    /// </summary>
    void Pull()
    {
        scene.Hold(30);
        // This stops as soon as progress is full, and gives up after 20 presses. With Mandrake 1's
        // maxValue of 10, that takes ten presses.
        for (int i = 0; i < 20 && scene.Progress.value < scene.Progress.maxValue; i++) Press(Selected());
        scene.Hold(61);
    }

    /// <summary>
    /// The key label wrapped in brackets is the one that counts, so "[O]" parses to KeyCode.O.
    /// First throws if no label is bracketed.
    /// </summary>
    KeyCode Selected() => System.Enum.Parse<KeyCode>(scene.Keys.First(key => key.StartsWith("[")).Trim('[', ']'));

    [Fact]
    public void ArrowKeysWalkTheInteractBoxAhead()
    {
        for (int i = 0; i < 60; i++) Engine.Frame(KeyCode.RightArrow);
        Assert.EndsWith("moving", Show("player"));
        Assert.InRange(scene.player.position.x, 1.5f, 2.5f);
        // The interact box sits 0.6 ahead of the player in the direction last walked. After
        // walking down it moves to 0.6 below.
        Assert.Equal(0.6f, scene.interactBox.position.x - scene.player.position.x, 3);

        scene.Hold(30, KeyCode.DownArrow);
        Assert.EndsWith("standing", Show("player"));
        Assert.True(scene.player.position.y < -0.5f);
        Assert.Equal(-0.6f, scene.interactBox.position.y - scene.player.position.y, 3);
    }

    [Fact]
    public void TheIconShowsOverWhatIsAheadUntilThePlayerWalksAway()
    {
        var before = scene.Screen();
        // Pressing E with nothing ahead must leave every part of the snapshot unchanged.
        Press(KeyCode.E);
        Assert.Equal(before, scene.Screen());

        WalkTo(KeyCode.RightArrow, "Mandrake 1");
        Assert.Matches(@"^over Mandrake 1 at \(1\d\d\d, 6\d\d\)$", Show("icon"));
        scene.Hold(60, KeyCode.LeftArrow);
        Assert.Equal("hidden", Show("icon"));
    }

    [Fact]
    public void InteractingWithAMandrakeStartsItsMinigame()
    {
        WalkTo(KeyCode.RightArrow, "Mandrake 1");
        Press(KeyCode.E);
        // While the minigame runs, arrows don't move the player. The camera lens goes from 4.xx
        // right after the press to 3.00 thirty frames later.
        Assert.Equal("(3.00, -0.60) standing", Show("player"));
        Assert.Matches(@"^follows Minigame Camera Pivot, lens 4\.\d\d, confiner off$", Show("camera"));
        Assert.Equal("shown, keys [J] [K] [L], progress 0/10", Show("minigame"));

        scene.Hold(30, KeyCode.LeftArrow);
        Assert.Equal("(3.00, -0.60) standing", Show("player"));
        Assert.Equal("follows Minigame Camera Pivot, lens 3.00, confiner off", Show("camera"));
    }

    [Fact]
    public void MashingTheKeysPullsThePlantAndGivesControlBack()
    {
        WalkTo(KeyCode.RightArrow, "Mandrake 1");
        Press(KeyCode.E);
        // A press before the 30-frame begin delay is ignored.
        Press(KeyCode.J);
        Assert.Equal(0, scene.Progress.value);

        scene.Hold(30);
        Press(KeyCode.J);
        // K and L held in the same frame raise progress by only one, from 1 to 2.
        scene.Hold(1, KeyCode.K, KeyCode.L);
        Assert.Equal(2, scene.Progress.value);
        for (int i = 0; i < 8; i++) Press(KeyCode.L);
        // Reaching 10/10 scores the plant and puts it in the player's hands before the minigame
        // closes.
        Assert.Equal("1", Show("score"));
        Assert.Equal("Mandrake", Show("holding"));
        Assert.Equal("shown, keys [J] [K] [L], progress 10/10", Show("minigame"));

        // After 90 frames the camera, minigame and held item are all back to normal, and walking
        // works again.
        scene.Hold(90);
        Assert.Equal("follows Player, lens 5.00, confiner on", Show("camera"));
        Assert.Equal("hidden", Show("minigame"));
        Assert.Equal("nothing", Show("holding"));
        scene.Hold(5, KeyCode.UpArrow);
        Assert.True(scene.player.position.y > -0.6f);
        Assert.Equal("hidden", Show("icon"));
    }

    [Fact]
    public void TheRandomMashCountsOnlyTheSelectedKey()
    {
        WalkTo(KeyCode.RightArrow, "Mandrake 2");
        Press(KeyCode.E);
        scene.Hold(30);
        Assert.Equal(new[] { "U", "I", "O", "P" }, scene.Keys.Select(key => key.Trim('[', ']')));
        // Exactly one of the four keys is bracketed. Pressing any other key leaves progress at 0.
        Assert.Single(scene.Keys, key => key.StartsWith("["));

        KeyCode selected = Selected();
        Press(new[] { KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P }.First(key => key != selected));
        Assert.Equal(0, scene.Progress.value);
        Press(selected);
        Assert.Equal(1, scene.Progress.value);
    }

    [Fact]
    public void PullingBothPlantsWins()
    {
        WalkTo(KeyCode.RightArrow, "Mandrake 1");
        Press(KeyCode.E);
        Pull();
        // The win screen stays hidden after one pull and shows only after the second.
        Assert.Equal("hidden", Show("win"));

        WalkTo(KeyCode.RightArrow, "Mandrake 2");
        Press(KeyCode.E);
        Pull();
        Assert.Equal("2", Show("score"));
        Assert.Equal("shown", Show("win"));
    }

    [Fact]
    public void TalkingToTheWitchStepsThroughHerLines()
    {
        WalkTo(KeyCode.UpArrow, "Witch");
        Press(KeyCode.E);
        Assert.Equal("[Witch] Welcome to my garden, dear.", Show("dialogue"));
        // Witch lines frame the Witch pivot, the narration line frames the player, and left-arrow
        // frames don't move the player. Talking again restarts from her first line.
        Assert.Matches(@"^follows Witch Camera Pivot, lens 4\.\d\d, confiner on$", Show("camera"));
        scene.Hold(30);
        Vector3 at = scene.player.position;
        scene.Hold(10, KeyCode.LeftArrow);
        Assert.Equal(at.x, scene.player.position.x);

        Press(KeyCode.E);
        Assert.Equal("The Witch points at the mandrakes.", Show("dialogue"));
        Assert.StartsWith("follows Player", Show("camera"));
        Press(KeyCode.E);
        Assert.Equal("[Witch] Pull two of them for me.", Show("dialogue"));
        Assert.StartsWith("follows Witch Camera Pivot", Show("camera"));
        Press(KeyCode.E);
        Assert.Equal("hidden", Show("dialogue"));
        scene.Hold(30);
        Assert.Equal("follows Player, lens 5.00, confiner on", Show("camera"));

        WalkTo(KeyCode.UpArrow, "Witch");
        Press(KeyCode.E);
        Assert.Equal("[Witch] Welcome to my garden, dear.", Show("dialogue"));
    }

    [Fact]
    public void TheSignIsReadAsNarrationUntilThePlayerWalksAway()
    {
        WalkTo(KeyCode.LeftArrow, "Sign");
        Press(KeyCode.E);
        // Walking away ends the sign's narration and hides the icon.
        Assert.Equal(Scene.SignText, Show("dialogue"));

        scene.Hold(60, KeyCode.RightArrow);
        Assert.Equal("hidden", Show("dialogue"));
        Assert.Equal("hidden", Show("icon"));
    }

    [Fact]
    public void ACutsceneWithNoDataChangesNothing()
    {
        var before = scene.Screen();
        // Null cutscene data changes nothing on screen and leaves walking enabled.
        CutsceneManager.Instance.StartCutscene(null, scene.player, null);
        scene.Hold(1);
        Assert.Equal(before, scene.Screen());

        scene.Hold(10, KeyCode.RightArrow);
        Assert.True(scene.player.position.x > 0.1f);
    }

    [Fact]
    public void AMinigameNameThatMatchesNothingLeavesThePlayerWalking()
    {
        WalkTo(KeyCode.RightArrow, "Mandrake 1");
        Press(KeyCode.E);
        Pull();
        // A name that matches no minigame, started after a finished pull, keeps the minigame
        // hidden and the player free to walk.
        MinigameManager.Instance.StartMinigame("No Such Minigame");

        scene.Hold(10, KeyCode.LeftArrow);
        Assert.True(scene.player.position.x < 2.9f);
        Assert.Equal("hidden", Show("minigame"));
    }
}
