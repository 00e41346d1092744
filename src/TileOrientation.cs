/// <summary>
/// Cell states; PuzzleMaker's arithmetic depends on these numbers, e.g. corners 3 to 6.
/// </summary>
public enum TileOrientation {
    AnyTile = 0,
    UpDown = 1,
    LeftRight = 2,
    UpRight = 3,
    UpLeft = 4,
    DownRight = 5,
    DownLeft = 6,
    Nothing = 7,
    StartTile = 8,
    EndTile = 9,
    DeathTile = 10
}
