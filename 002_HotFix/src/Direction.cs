/// <summary>
/// Nine directions, with Center as the zero default and the diagonals numbered 5 to 8.
/// </summary>
public enum Direction
{
    Center,
    Up,
    Down,
    Left,
    Right,
    LeftUp,
    LeftDown,
    RightUp,
    RightDown,
}
