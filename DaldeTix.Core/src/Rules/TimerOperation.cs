namespace DaldeTix.Core.Rules;

/// <summary>
/// Was eine Aktion mit einem Timer tut.
/// </summary>
public enum TimerOperation
{
    /// <summary>
    /// Start is 0, the default when no operation is set.
    /// </summary>
    Start,
    Stop,
    Set,
    Add,
    Reset,
}
