/// <summary>
/// Marks the game's windows.
/// </summary>
public interface IUI
{
}
