/// <summary>
/// What a respawn point sends; an ordinary car (also Bus) beeps, a train sounds its horn.
/// </summary>
public enum SendCarType
{
    Car,
    Train,
    Bus = Car
}
