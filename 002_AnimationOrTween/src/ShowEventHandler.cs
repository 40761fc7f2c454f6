/// <summary>
/// Callback signature for handlers that receive a single isShow flag and return nothing.
/// </summary>
public delegate void ShowEventHandler(bool isShow);
