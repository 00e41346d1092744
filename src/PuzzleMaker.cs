/*
 * Builds and runs a rotate-the-pieces path puzzle on a square grid stored row by row in lists of
 * NumTiles cells. Generate picks a random start cell and walks a solution path of difficulty
 * cells. It then walks a six-cell death route from the same start. Both walks avoid cells in the
 * shared _closedTiles, and each walk is turned into pipe pieces chosen from every cell's
 * neighbours on the path. _tiles holds the solution, _deathtiles the death route, and _scrambles
 * the state that GetTileOrientationAtIndex reports and OnTileClicked turns. Scramble reads what
 * Generate fills, so the calls need the order SetDifficulty, Generate, Scramble, and only then
 * clicks and the two checks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values come from casting Random.value * 4, so the declared order maps 0 to 3 onto the four
/// moves.
/// </summary>
public enum Direction {Top, Bottom, Left, Right}

public class PuzzleMaker {
    public int NumTiles {
        get { return _numTiles;}
    }

    /// <summary>
    /// Cells not yet taken by either walk, kept in step with _closedTiles.
    /// </summary>
    private List<int> _openTiles;
    /// <summary>
    /// Cells already taken by a walk; HeadbuttWall refuses any step onto them, so neither path
    /// crosses itself or the other.
    /// </summary>
    private List<int> _closedTiles;
    /// <summary>
    /// Grid cell count; gridsize is its integer square root, so 100 gives a 10 by 10 grid with
    /// indexes 0 to 99, and rows only line up when this is a perfect square.
    /// </summary>
    private int _numTiles = 100;

    /// <summary>
    /// Solved orientation of each main-path cell, Nothing elsewhere.
    /// </summary>
    List<TileOrientation> _tiles = new List<TileOrientation>();
    /// <summary>
    /// Solved pieces of the death route, with DeathTile on its fifth cell.
    /// </summary>
    List<TileOrientation> _deathtiles = new List<TileOrientation>();
    /// <summary>
    /// Current orientations, returned by GetTileOrientationAtIndex and changed by RotateTile.
    /// </summary>
    List<TileOrientation> _scrambles = new List<TileOrientation>();

    /// <summary>
    /// Number of cells in the solution path, start and end included.
    /// </summary>
    private int difficulty = 10;

    public void SetDifficulty(int diff) {
        this.difficulty = diff;
    }

    public void Generate() {
        bool generatePath = true;
        
        
        // Retries until both paths are built without an IndexOutOfRangeException, which a walk
        // throws when it is boxed in. Each attempt starts from fresh lists and a new start cell.
        while(generatePath) {
            try {
                _openTiles = new List<int>();
                _tiles = new List<TileOrientation>();
                _deathtiles = new List<TileOrientation>();
                _scrambles = new List<TileOrientation>();
                for (int i = 0; i < NumTiles; i++) {
                    _openTiles.Add(i);
                    _tiles.Add(TileOrientation.Nothing);
                    _deathtiles.Add(TileOrientation.Nothing);
                }
                _closedTiles = new List<int>();
                // Random.value lies in 0 to 1, so this lands in 0 to NumTiles-1; e.g. 0.5 gives
                // (int)49.5 = 49.
                int startIndex = (int) (Random.value * (NumTiles-1));
                _closedTiles.Add(startIndex);
                _openTiles.Remove(startIndex);
                // The main path is walked first, so the death walk must route around all its
                // cells.
                GeneratePath(startIndex);
                GenerateDeathPath(startIndex);
                generatePath = false;
            } catch (System.IndexOutOfRangeException) {
                generatePath = true;
            }
        }
    }

    /// <summary>
    /// Returns the current, possibly rotated state, not the solution; index must lie in 0 to
    /// NumTiles-1 after Generate.
    /// </summary>
    public TileOrientation GetTileOrientationAtIndex(int index) {
        return _scrambles[index];
    }

    private void GeneratePath(int startIndex) {
        int gridsize = (int)Mathf.Sqrt(NumTiles);
        int currentIndex = startIndex;
        _tiles[currentIndex] = TileOrientation.StartTile;
        List<int> path = new List<int>();
        path.Add(startIndex);
        while(path.Count < difficulty) {
            // Must run before the retry loop below, which would spin forever if all four
            // neighbours were blocked.
            ThrowIfBoxedIn(currentIndex, gridsize);
            // A Random.value of exactly 1 gives 4, which matches no Direction; HeadbuttWall treats
            // it as blocked and a new direction is drawn.
            Direction movement = (Direction) ((int) (Random.value * 4));
            while (HeadbuttWall(currentIndex, movement, gridsize)) {
                movement = (Direction) ((int) (Random.value * 4));
            }
            currentIndex = NewIndex(currentIndex, movement, gridsize);
            path.Add(currentIndex);

            _closedTiles.Add(currentIndex);
            _openTiles.Remove(currentIndex);
        }
       

        //generate the actual tiles, dependent where it came from and where it's headed
        for (int i = 1; i <path.Count-1; i++) {
            // Only interior cells are shaped; a neighbour at minus or plus gridsize is above or
            // below, at minus or plus 1 is left or right.
            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] + gridsize)) ||
                (path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] - gridsize))) {
                _tiles[path[i]] = TileOrientation.UpDown;
            }

            if ((path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] - 1))) {
                _tiles[path[i]] = TileOrientation.LeftRight;
            }

            // E.g. with gridsize 10 and path 15, 25, 26: cell 25 has 15 = 25 - 10 above and 26 =
            // 25 + 1 to its right, so it becomes UpRight.
            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] - gridsize))) {
                _tiles[path[i]] = TileOrientation.UpRight;
            }

            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] - 1)) ||
                (path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] - gridsize))) {
                _tiles[path[i]] = TileOrientation.UpLeft;
            }

            if ((path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] - 1)) ||
                (path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] + gridsize))) {
                _tiles[path[i]] = TileOrientation.DownLeft;
            }

            if ((path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] + gridsize))) {
                _tiles[path[i]] = TileOrientation.DownRight;
            }
        }

        // Set after the walk, so with difficulty 1 or less the path is only the start cell and the
        // start is overwritten with EndTile.
        _tiles[path[path.Count - 1]] = TileOrientation.EndTile;
        // Generate emptied _scrambles, so this gives it exactly NumTiles entries; death cells are
        // still Nothing here and get pieces only in Scramble.
        _scrambles.AddRange(_tiles);
    }
    
    private void GenerateDeathPath(int startIndex) {
        int gridsize = (int)Mathf.Sqrt(NumTiles);
        int currentIndex = startIndex;
        List<int> path = new List<int>();
        path.Add(startIndex);
        // Six cells: the shared start, which is already closed, then five new cells that are not
        // on the main path.
        while(path.Count < 6) {
            ThrowIfBoxedIn(currentIndex, gridsize);
            Direction movement = (Direction) ((int) (Random.value * 4));
            while (HeadbuttWall(currentIndex, movement, gridsize)) {
                movement = (Direction) ((int) (Random.value * 4));
            }
            currentIndex = NewIndex(currentIndex, movement, gridsize);
            path.Add(currentIndex);

            _closedTiles.Add(currentIndex);
            _openTiles.Remove(currentIndex);
        }
       

        //generate the actual tiles, dependent where it came from and where it's headed
        for (int i = 1; i <path.Count-1; i++) {
            // Same shaping as the main path, for path[1] to path[4]; path[5] only closes its cell
            // and stays Nothing, as does the start in _deathtiles.
            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] + gridsize)) ||
                (path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] - gridsize))) {
                _deathtiles[path[i]] = TileOrientation.UpDown;
            }

            if ((path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] - 1))) {
                _deathtiles[path[i]] = TileOrientation.LeftRight;
            }

            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] - gridsize))) {
                _deathtiles[path[i]] = TileOrientation.UpRight;
            }

            if ((path[i - 1] == (path[i] - gridsize) && path[i + 1] == (path[i] - 1)) ||
                (path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] - gridsize))) {
                _deathtiles[path[i]] = TileOrientation.UpLeft;
            }

            if ((path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] - 1)) ||
                (path[i - 1] == (path[i] - 1) && path[i + 1] == (path[i] + gridsize))) {
                _deathtiles[path[i]] = TileOrientation.DownLeft;
            }

            if ((path[i - 1] == (path[i] + gridsize) && path[i + 1] == (path[i] + 1)) ||
                (path[i - 1] == (path[i] + 1) && path[i + 1] == (path[i] + gridsize))) {
                _deathtiles[path[i]] = TileOrientation.DownRight;
            }
        }

        // Replaces the piece just computed for the fifth cell, so the route is three pieces ending
        // at DeathTile.
        _deathtiles[path[4]] = TileOrientation.DeathTile;

    }

    /// <summary>
    /// Returns false only when the step stays on the grid and lands on a cell not in _closedTiles;
    /// every other case, including a value outside the four directions, returns true.
    /// </summary>
    private bool HeadbuttWall(int currentIndex, Direction movement, int gridsize) {
        switch (movement) {
            case Direction.Top:
                if (currentIndex - gridsize >= 0 && !_closedTiles.Contains(currentIndex - gridsize)) {
                    return false;
                }
                break;
            case Direction.Bottom:
                if (currentIndex + gridsize < NumTiles && !_closedTiles.Contains(currentIndex + gridsize)) {
                    return false;
                }
                break;
            case Direction.Left:
                // Float division with FloorToInt puts index -1 on row -1, so from cell 0 a left
                // step is refused; from 20 with gridsize 10, floor(1.9) = 1 differs from 2 and the
                // step is refused too.
                if (Mathf.FloorToInt((currentIndex - 1) / (float)gridsize) == Mathf.FloorToInt(currentIndex / (float)gridsize) && !_closedTiles.Contains(currentIndex - 1)) {
                    return false;
                }
                break;
            case Direction.Right:
                // Indexes here are never negative, so integer division works: from 29, 30/10 = 3
                // differs from 29/10 = 2 and the step is refused.
                if ((currentIndex + 1) / gridsize == currentIndex / gridsize && !_closedTiles.Contains(currentIndex + 1)) {
                    return false;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Throws when no direction is open; Generate catches this exception type and retries with new
    /// lists and a new start cell.
    /// </summary>
    private void ThrowIfBoxedIn(int currentIndex, int gridsize) {
        if (HeadbuttWall(currentIndex, Direction.Top, gridsize) && HeadbuttWall(currentIndex, Direction.Bottom, gridsize) &&
            HeadbuttWall(currentIndex, Direction.Left, gridsize) && HeadbuttWall(currentIndex, Direction.Right, gridsize)) {
            throw new System.IndexOutOfRangeException();
        }
    }

    /// <summary>
    /// No bounds checks here; both walks test the step with HeadbuttWall first, and an unknown
    /// direction returns the same index.
    /// </summary>
    private int NewIndex(int currentIndex, Direction movement, int gridsize) {
        switch (movement) {
            case Direction.Top:
                return currentIndex - gridsize;
            case Direction.Bottom:
                return currentIndex + gridsize;
            case Direction.Left:
                return currentIndex - 1;
            case Direction.Right:
                return currentIndex + 1;
        }

        return currentIndex;
    }

    /// <summary>
    /// The two loops write different cells, because the walks share only the start, which is
    /// Nothing in _deathtiles.
    /// </summary>
    public void Scramble() {
        // StartTile, EndTile and Nothing cells keep their solved values.
        for (int i = 0; i < _tiles.Count; i++) {
            if (_tiles[i] == TileOrientation.UpDown) { //up down
                // UpDown + round(value) gives UpDown or LeftRight.
                _scrambles[i] = TileOrientation.UpDown + Mathf.RoundToInt(Random.value);
            }

            // Both straight kinds get the same draw, so the result does not depend on the solved
            // piece.
            if (_tiles[i] == TileOrientation.LeftRight) { //left right
                _scrambles[i] = TileOrientation.UpDown + Mathf.RoundToInt(Random.value);
            }

            // This range test relies on the four corners being numbered 3 to 6 in TileOrientation.
            if (_tiles[i] <= TileOrientation.DownLeft &&
                _tiles[i] >= TileOrientation.UpRight) {
                // (int)(value * 4) adds 0 to 3; e.g. value 0.6 gives 2.4, truncated to 2, so 3 + 2
                // = DownRight.
                _scrambles[i] = TileOrientation.UpRight + (int) (Random.value * (TileOrientation.DownLeft + 1 - TileOrientation.UpRight));
            }
        }
        
        // Death cells are Nothing in _tiles, so only this loop gives them pieces.
        for (int i = 0; i < _deathtiles.Count; i++) {
            if (_deathtiles[i] == TileOrientation.UpDown) { //up down
                _scrambles[i] = TileOrientation.UpDown + Mathf.RoundToInt(Random.value);
            }

            if (_deathtiles[i] == TileOrientation.LeftRight) { //left right
                _scrambles[i] = TileOrientation.UpDown + Mathf.RoundToInt(Random.value);
            }

            if (_deathtiles[i] <= TileOrientation.DownLeft &&
                   _deathtiles[i] >= TileOrientation.UpRight) {
                _scrambles[i] = TileOrientation.UpRight + (int) (Random.value * (TileOrientation.DownLeft + 1 - TileOrientation.UpRight));
            }

            // This cell got Nothing from _tiles, so _scrambles holds DeathTile only after this
            // runs.
            if (_deathtiles[i] == TileOrientation.DeathTile) {
                _scrambles[i] = TileOrientation.DeathTile;
            }
        }
    }

    /// <summary>
    /// Does not test whether the puzzle is solved or lost; CheckIfDone and CheckIfDead are separate
    /// calls.
    /// </summary>
    public void OnTileClicked(int index) {
        RotateTile(index);
    }

    /// <summary>
    /// True when each cell with a solution piece matches _scrambles; Start and End tiles are never
    /// scrambled or rotated, so they match. With both lists empty, before Generate, the result is
    /// true.
    /// </summary>
    public bool CheckIfDone() {
        for (int i = 0; i < _scrambles.Count; i++) {
            if (_scrambles[i] != _tiles[i] &&
                _tiles[i] != TileOrientation.Nothing) {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Until Scramble writes DeathTile into _scrambles, that cell still holds Nothing there and the
    /// result is false; after that, the three death pieces decide it.
    /// </summary>
    public bool CheckIfDead() {
        for (int i = 0; i < _scrambles.Count; i++) {
            if (_scrambles[i] != _deathtiles[i] &&
                _deathtiles[i] != TileOrientation.Nothing) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Corners turn a quarter clockwise, UpRight to DownRight to DownLeft to UpLeft and back, and
    /// straights swap, so four clicks or two bring a piece back; Start, End, Nothing and DeathTile
    /// match no case and stay as they are.
    /// </summary>
    private void RotateTile(int currentIndex) {
        if (_scrambles[currentIndex] == TileOrientation.AnyTile) {
            return;
        }
        
        switch (_scrambles[currentIndex]) {
            case TileOrientation.UpDown:
                _scrambles[currentIndex] = TileOrientation.LeftRight;
                break;
            case TileOrientation.LeftRight:
                _scrambles[currentIndex] = TileOrientation.UpDown;
                break;
            case TileOrientation.UpRight:
                _scrambles[currentIndex] = TileOrientation.DownRight;
                break;
            case TileOrientation.UpLeft:
                _scrambles[currentIndex] = TileOrientation.UpRight;
                break;
            case TileOrientation.DownRight:
                _scrambles[currentIndex] = TileOrientation.DownLeft;
                break;
            case TileOrientation.DownLeft:
                _scrambles[currentIndex] = TileOrientation.UpLeft;
                break;
        }
    }
}
