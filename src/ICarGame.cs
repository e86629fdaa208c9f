/// <summary>
/// Marks the objects of the driving game: the cars, stations and lines.
/// </summary>
public interface ICarGame
{
}
