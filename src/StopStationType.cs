/// <summary>
/// Begin picks a passenger up, End drops one off.
/// </summary>
public enum StopStationType
{
    Begin,
    End
}
