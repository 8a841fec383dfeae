/// <summary>
/// Lists cursor states; None is -1, so Normal takes the value zero.
/// </summary>
public enum CursorState
{
    None = -1,
    Normal,
    Loading,
    Scissors,
    Film,
    Brush,
    Exit,
    Scalpel,
    Rotate,
}
