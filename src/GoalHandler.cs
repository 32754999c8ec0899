/// <summary>
/// Callback taking one int; GameForm gets the team list's choice through it.
/// </summary>
public delegate void GoalHandler(int value);
