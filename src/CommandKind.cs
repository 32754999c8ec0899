/// <summary>
/// Kinds of timed commands kept by CommandQueue and InputRecorder.
/// </summary>
public enum CommandKind
{
    なし = 0
}
