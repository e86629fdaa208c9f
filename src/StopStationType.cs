/// <summary>
/// Begin (also Start) picks a passenger up, End drops one off.
/// </summary>
public enum StopStationType
{
    Begin,
    End,
    Start = Begin
}
