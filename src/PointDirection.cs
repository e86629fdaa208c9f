/// <summary>
/// Four directions, numbered 0 to 3 in the order declared.
/// </summary>
public enum PointDirection
{
    Up,
    Down,
    Left,
    Right
}
