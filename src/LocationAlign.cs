/// <summary>
/// Set as a Location's TxtAlign; the host level uses each value once.
/// </summary>
public enum LocationAlign
{
    Left,
    Right
}
