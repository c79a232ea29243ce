/// <summary>
/// Delegate for handlers that take a single string argument.
/// </summary>
public delegate void NotificationHandler(string arg);
