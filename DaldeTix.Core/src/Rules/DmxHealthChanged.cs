namespace DaldeTix.Core.Rules;

/// <summary>The DMX link went from healthy to broken or the other way round.</summary>
public sealed record DmxHealthChanged(bool Ok, string Message) : GameEvent
{
    /// <summary>
    /// Message is shown only for the broken case; recovery ignores it.
    /// </summary>
    public override string Describe() =>
        Ok ? "DMX works again" : $"DMX problem: {Message}";
}
