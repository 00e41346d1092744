using System;
using System.Linq;
using Xunit;

public class PuzzleSetTests
{
    private static void RunFrames(Scene scene, int count)
    {
        for (int i = 0; i < count; i++)
        {
            scene.RunFrame();
        }
    }

    [Fact]
    public void ClickingATileTurnsItsGlyphAndASolvedPuzzleSaysSo()
    {
        // Difficulty 2 is a start and an end alone, so any click solves it.
        var scene = new Scene(60f, 2);
        var puzzle = scene.Puzzles[0];
        bool completed = false;
        puzzle.PuzzleCompleted += () => completed = true;
        puzzle.gameObject.SetActive(true);
        scene.RunFrame();
        var glyphs = Enumerable.Range(0, 100).Select(i => Scene.Tile(puzzle, i).text).ToList();
        Assert.Single(glyphs, "S");
        Assert.Single(glyphs, "E");
        Assert.Single(glyphs, "X");

        // Each glyph that turns is followed by the one it turns into.
        const string turns = "│─│└┌┐┘└";
        int tile = glyphs.FindIndex(g => turns.Contains(g));
        Scene.Click(puzzle, tile);
        Assert.Equal(turns[turns.IndexOf(glyphs[tile]) + 1].ToString(), Scene.Tile(puzzle, tile).text);
        Assert.True(completed);
    }

    [Fact]
    public void JackingInPlaysThePuzzlesInTurnThenReturnsToThePlayer()
    {
        var scene = new Scene(60f, 2, 2, 2);
        int completed = 0;
        foreach (var puzzle in scene.Puzzles)
        {
            puzzle.PuzzleCompleted += () => completed++;
        }
        scene.JackInPoint.JackIn();
        scene.RunFrame();
        Assert.False(scene.BeaconLocator.enabled);
        Assert.True(scene.Glitch.enabled);
        Assert.Null(scene.VirtualCamera.Follow);

        for (int frame = 0; frame < 30 * 30 && !scene.Ended; frame++)
        {
            var shown = scene.ShownPuzzle;
            // A puzzle is played once it has faded in at the end of its camera path.
            if (shown != null && Array.IndexOf(scene.Puzzles, shown) == completed && shown.GetComponent<UnityEngine.CanvasGroup>().alpha > .9f)
            {
                Assert.Equal(scene.CameraPaths[completed].Points[1].position, scene.VirtualCamera.transform.position);
                Scene.Click(shown, 0);
            }
            scene.RunFrame();
        }
        Assert.Equal(scene.Puzzles.Length, completed);
        Assert.True(scene.JackInPoint.IsComplete);
        Assert.Equal(scene.Player.position, scene.VirtualCamera.transform.position);
        Assert.Same(scene.Player, scene.VirtualCamera.Follow);
        Assert.False(scene.Glitch.enabled);
        Assert.False(scene.PuzzleSet.gameObject.activeSelf);

        // The countdown has stopped, and a completed point does not start the set again.
        RunFrames(scene, 61 * 30);
        Assert.False(scene.JackInPoint.Locked);
        scene.JackInPoint.JackIn();
        Assert.False(scene.PuzzleSet.gameObject.activeSelf);
    }

    [Fact]
    public void TheCountdownWarnsAtTenAndFiveSecondsThenLocksThePoint()
    {
        var scene = new Scene(12f, 2);
        scene.JackInPoint.JackIn();
        RunFrames(scene, 55);
        Assert.False(scene.TenSecondWarning.isPlaying);

        RunFrames(scene, 10);
        Assert.Equal(9.9f, float.Parse(scene.Countdown.text));
        Assert.True(scene.TenSecondWarning.isPlaying);
        Assert.False(scene.FiveSecondWarning.isPlaying);

        RunFrames(scene, 150);
        Assert.True(scene.FiveSecondWarning.isPlaying);
        // Once started, a warning plays on and is not started over each frame.
        Assert.True(scene.TenSecondWarning.time > 4f);
        Assert.True(scene.FiveSecondWarning.time > 0f);
        Assert.True(scene.Glitch.enabled);
        Assert.False(scene.JackInPoint.Locked);

        RunFrames(scene, 150);
        Assert.True(scene.JackInPoint.Locked);
        Assert.False(scene.JackInPoint.IsComplete);
        Assert.False(scene.Glitch.enabled);

        // Solving the puzzle that is still shown does not complete the locked point.
        Scene.Click(scene.ShownPuzzle, 0);
        RunFrames(scene, 60);
        Assert.False(scene.JackInPoint.IsComplete);
    }

    [Fact]
    public void ALockedPointDoesNotStartTheSet()
    {
        var scene = new Scene(60f, 2);
        scene.JackInPoint.Locked = true;
        scene.JackInPoint.JackIn();
        scene.RunFrame();
        Assert.False(scene.PuzzleSet.gameObject.activeSelf);
        Assert.True(scene.BeaconLocator.enabled);
    }
}
