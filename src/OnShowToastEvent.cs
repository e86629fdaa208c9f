/// <summary>
/// Callback type that takes the toast's message as one string.
/// </summary>
public delegate void OnShowToastEvent(string msg);
