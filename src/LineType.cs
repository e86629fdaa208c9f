/// <summary>
/// Picks a StartEndLine's kind; the host level puts Start at x 10 and End at x 185.
/// </summary>
public enum LineType
{
    Start,
    End
}
