/// <summary>
/// What a respawn point sends; a car beeps, a train sounds its horn.
/// </summary>
public enum SendCarType
{
    Car,
    Train
}
