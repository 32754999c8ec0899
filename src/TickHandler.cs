/// <summary>
/// Callback taking one int; GameForm uses it when the player panel completes.
/// </summary>
public delegate void TickHandler(int value);
