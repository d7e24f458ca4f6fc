namespace DaldeTix.Core.Rules;

/// <summary>The story clock has changed by at least a whole second.</summary>
public sealed record TimerTicked(TimeSpan Remaining) : GameEvent
{
    /// <summary>
    /// Example: 59 minutes 59 seconds prints as 00:59:59.
    /// </summary>
    public override string Describe() =>
        $"clock: {Remaining:hh\\:mm\\:ss}";
}
