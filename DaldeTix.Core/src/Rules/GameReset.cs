namespace DaldeTix.Core.Rules;

/// <summary>The story has been reset to its very first state.</summary>
public sealed record GameReset : GameEvent
{
    /// <summary>
    /// Carries no data; the log gets this fixed text only.
    /// </summary>
    public override string Describe() => "Story reset";
}
