/// <summary>
/// Result code with Success first, so a default ReturnCode value is Success.
/// </summary>
public enum ReturnCode
{
    Success,
    AllCarUnlocked,
    NotEnoughMoney
}
