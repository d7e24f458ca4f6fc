namespace DaldeTix.Core.Rules;

/// <summary>
/// Fires when a display reports a value. Given a display, optionally a name and
/// optionally a value, it answers whether the display reports something — and optionally
/// a specific thing.
/// </summary>
public sealed class DisplayEventTrigger : Trigger
{
    public const string KindName = "display-event";
    public override string Kind => KindName;

    /// <summary>
    /// The display's name, compared without regard to case. Empty matches any display.
    /// </summary>
    public string Display { get; set; } = string.Empty;

    /// <summary>
    /// What the display reports, compared without regard to case. Empty is the wildcard:
    /// the display reports anything.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The exact value the display must report. Empty fires for every value.
    /// </summary>
    public string Value { get; set; } = string.Empty;

    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        // Only display events can fire this trigger; every other event kind is a miss.
        if (gameEvent is not DisplayEvent displayEvent)
            return false;

        // Blank, not just empty, counts as the wildcard for Display and Name, so a Display of
        // spaces matches every display.
        if (!string.IsNullOrWhiteSpace(Display) &&
            !string.Equals(displayEvent.Display, Display, StringComparison.OrdinalIgnoreCase))
            return false;

        if (!string.IsNullOrWhiteSpace(Name) &&
            !string.Equals(displayEvent.Name, Name, StringComparison.OrdinalIgnoreCase))
            return false;

        // Value alone uses IsNullOrEmpty and ordinal comparison: a value of spaces must be
        // reported exactly, and case counts.
        return string.IsNullOrEmpty(Value) ||
               string.Equals(displayEvent.Value, Value, StringComparison.Ordinal);
    }

    public override string Describe()
    {
        var display = string.IsNullOrWhiteSpace(Display) ? "a display" : $"display \"{Display}\"";
        var report = string.IsNullOrWhiteSpace(Name) ? "reports anything" : $"reports \"{Name}\"";
        return string.IsNullOrEmpty(Value) ? $"{display} {report}" : $"{display} {report} = \"{Value}\"";
    }
}
