/*
 * Exercises PuzzleMaker alone at difficulty 10. Generate sets the difficulty and builds a board,
 * and Board snapshots every tile's orientation. Taken before Scramble, that snapshot serves as the
 * solution that the other tests turn tiles back to or compare against. The checks cover board
 * shape, solving, click cycles and the trap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static TileOrientation;

// The scene tests share the stand-in's one frame loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PuzzleMakerTests
{
    private static PuzzleMaker Generate(int difficulty)
    {
        var maker = new PuzzleMaker();
        maker.SetDifficulty(difficulty);
        maker.Generate();
        return maker;
    }

    private static TileOrientation[] Board(PuzzleMaker maker) =>
        Enumerable.Range(0, maker.NumTiles).Select(maker.GetTileOrientationAtIndex).ToArray();

    [Fact]
    public async Task GenerateAlwaysReturnsABoardWithOneStartEndAndTrap()
    {
        // Runs on a pool thread so that a generator stuck in a loop fails the test after 30
        // seconds through WhenAny instead of hanging; the work itself is not stopped.
        var boards = Task.Run(() => Enumerable.Range(0, 300).Select(_ =>
        {
            var maker = Generate(10);
            maker.Scramble();
            return Board(maker);
        }).ToList());
        Assert.Same(boards, await Task.WhenAny(boards, Task.Delay(TimeSpan.FromSeconds(30))));
        foreach (var board in await boards)
        {
            Assert.Single(board, t => t == StartTile);
            Assert.Single(board, t => t == EndTile);
            Assert.Single(board, t => t == DeathTile);
            // Ten path cells and the trap path's four beside the start.
            Assert.Equal(14, board.Count(t => t != Nothing));
        }
        // Paths step right too, so some boards end right of their start.
        Assert.Contains(await boards, b => Array.IndexOf(b, EndTile) % 10 > Array.IndexOf(b, StartTile) % 10);
    }

    [Fact]
    public void TurningEachPathTileBackToTheSolutionSolvesThePuzzle()
    {
        var maker = Generate(10);
        var solution = Board(maker);
        maker.Scramble();
        for (int i = 0; i < solution.Length; i++)
        {
            // At most four clicks, the longest cycle; a tile that does not turn stops after four
            // unchanged tries.
            for (int turns = 0; turns < 4 && maker.GetTileOrientationAtIndex(i) != solution[i]; turns++)
            {
                maker.OnTileClicked(i);
            }
        }
        Assert.True(maker.CheckIfDone());

        // One click on the first solution tile that sorts below Nothing turns a path tile away and
        // unsolves the board.
        maker.OnTileClicked(Array.FindIndex(solution, t => t < Nothing));
        Assert.False(maker.CheckIfDone());
    }

    [Fact]
    public void ClicksTurnStraightsAndCornersInTheirCyclesAndNothingElse()
    {
        var next = new Dictionary<TileOrientation, TileOrientation>
        {
            [UpDown] = LeftRight, [LeftRight] = UpDown,
            [UpRight] = DownRight, [DownRight] = DownLeft, [DownLeft] = UpLeft, [UpLeft] = UpRight,
        };
        var maker = Generate(10);
        maker.Scramble();
        for (int i = 0; i < maker.NumTiles; i++)
        {
            for (int turn = 0; turn < 4; turn++)
            {
                var before = maker.GetTileOrientationAtIndex(i);
                maker.OnTileClicked(i);
                // Tiles missing from the map, such as start, end, trap and empty ones, must stay
                // as they were.
                Assert.Equal(next.GetValueOrDefault(before, before), maker.GetTileOrientationAtIndex(i));
            }
        }
    }

    [Fact]
    public void JoiningTheTrapPathToTheTrapIsDeath()
    {
        var maker = Generate(10);
        var solution = Board(maker);
        maker.Scramble();
        // Scramble adds the trap path beside the solution: three tiles that turn, then the trap.
        var trapPath = Enumerable.Range(0, maker.NumTiles)
            .Where(i => solution[i] == Nothing && maker.GetTileOrientationAtIndex(i) < Nothing).ToArray();
        Assert.Equal(3, trapPath.Length);
        // Counts through every way of turning the three, four turns each, until they join.
        for (int step = 1; step <= 64 && !maker.CheckIfDead(); step++)
        {
            // Counts in base four like an odometer: every step clicks tile 0, every fourth step
            // also tile 1, and every sixteenth also tile 2. Step 16 clicks all three, and 64 steps
            // pass through all 4^3 settings.
            for (int digit = 0, period = 1; digit < 3 && step % period == 0; digit++, period *= 4)
            {
                maker.OnTileClicked(trapPath[digit]);
            }
        }
        Assert.True(maker.CheckIfDead());

        // One more turn breaks the join.
        maker.OnTileClicked(trapPath[0]);
        Assert.False(maker.CheckIfDead());
    }
}
