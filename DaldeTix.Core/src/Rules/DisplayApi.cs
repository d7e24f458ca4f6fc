namespace DaldeTix.Core.Rules;

/// <summary>
/// What a rule asks a display to do.
/// </summary>
public sealed record DisplayCommand(
    string Display,
    DisplayCommandKind Kind,
    string File = "",
    string Name = "",
    string Value = "",
    bool Loop = false,
    double Volume = 100,
    bool Muted = false);

/// <summary>Sends commands to displays.</summary>
public interface IDisplayController
{
    void Send(DisplayCommand command);
}

/// <summary>A controller that discards everything.</summary>
public sealed class NullDisplayController : IDisplayController
{
    /// <summary>
    /// A shared instance for when no displays are wired up. Every command sent to it is dropped.
    /// </summary>
    public static readonly NullDisplayController Instance = new();
    public void Send(DisplayCommand command) { }
}
