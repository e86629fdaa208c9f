/// <summary>
/// How a garage car is unlocked. ByVideo comes first so cars given no rule are not sold at price 0.
/// </summary>
public enum UnlockCondition
{
    ByVideo,
    ByPrice
}
