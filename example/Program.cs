// The console start: plays the host's part for the game's scene on the engine stand-in. It jacks in,
// runs frames of 1/30 s and delivers the player's clicks, typed as tile numbers.
using System;
using System.Linq;

// Three puzzles, of difficulty 6, 8 and 10, share one 60-second countdown.
var scene = new Scene(60f, 6, 8, 10);
int completed = 0;
foreach (var puzzle in scene.Puzzles)
{
    // Counts completions in the order they fire, so it equals the next puzzle's index only while
    // puzzles are solved in turn, which the check below needs.
    puzzle.PuzzleCompleted += () => Console.WriteLine($"Puzzle {++completed} done.");
}
bool reading = true, tenSecondWarning = false, fiveSecondWarning = false;
scene.JackInPoint.JackIn();
while (!scene.Ended)
{
    scene.RunFrame();
    // The assignment latches the flag, so each warning prints once although the source stays
    // playing.
    if (!tenSecondWarning && (tenSecondWarning = scene.TenSecondWarning.isPlaying))
    {
        Console.WriteLine("Ten-second warning.");
    }
    if (!fiveSecondWarning && (fiveSecondWarning = scene.FiveSecondWarning.isPlaying))
    {
        Console.WriteLine("Five-second warning.");
    }
    var shown = scene.ShownPuzzle;
    int number = Array.IndexOf(scene.Puzzles, shown);
    // No prompt is given once input has ended, while no puzzle with tiles is shown (number is -1),
    // while the shown puzzle is not the next unsolved one, or once the point has ended.
    if (!reading || number != completed || scene.Ended)
    {
        continue;
    }
    Console.WriteLine($"Puzzle {number + 1} of {scene.Puzzles.Length}, time left {scene.Countdown.text}");
    Console.WriteLine("   0123456789");
    for (int row = 0; row < 10; row++)
    {
        // Row 3 shows tiles 30 to 39, so the grid expects 100 tiles.
        Console.WriteLine($"{row}  " + string.Concat(Enumerable.Range(row * 10, 10).Select(i => Scene.Tile(shown, i).text)));
    }
    string line;
    while (true)
    {
        Console.Write("Tile to turn (row and column, 00 to 99): ");
        line = Console.ReadLine()?.Trim();
        // Only exactly two ASCII digits pass; null means the input has ended.
        if (line == null || line.Length == 2 && line.All(char.IsAsciiDigit))
        {
            break;
        }
        Console.WriteLine($"'{line}' is not a tile number.");
    }
    if (line == null)
    {
        Console.WriteLine();
        Console.WriteLine("No more input: the countdown runs on.");
        reading = false;
    }
    else
    {
        // Reads as row times ten plus column: '37' clicks tile 37.
        Scene.Click(shown, int.Parse(line));
    }
}

Console.WriteLine(scene.JackInPoint.IsComplete ? "Jack-in point complete." : "Jack-in point locked.");
Console.WriteLine($"Camera at {scene.VirtualCamera.transform.position}, player at {scene.Player.position}, " +
    $"camera follows {(scene.VirtualCamera.Follow == scene.Player ? "the player" : "nothing")}.");
Console.WriteLine($"Glitch {(scene.Glitch.enabled ? "on" : "off")}, beacon locator {(scene.BeaconLocator.enabled ? "on" : "off")}, " +
    $"puzzle set {(scene.PuzzleSet.gameObject.activeSelf ? "active" : "inactive")}.");
bool wasActive = scene.PuzzleSet.gameObject.activeSelf;
// The loop ended with the point locked or complete, and JackIn activates the set only when it is
// neither.
scene.JackInPoint.JackIn();
Console.WriteLine(!wasActive && scene.PuzzleSet.gameObject.activeSelf ? "Jacked in again: the set started." : "Jacked in again: refused.");
