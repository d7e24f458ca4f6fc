using System;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Zündet, wenn eine Marke einen bestimmten Wert annimmt.
/// </summary>
public sealed class MarkerTrigger : Trigger
{
    public const string KindName = "marker";

    public string Marker { get; set; } = string.Empty;
    public string ExpectedValue { get; set; } = string.Empty;

    public override string Kind => KindName;

    /// <summary>
    /// Marker name and expected value are both compared ignoring case, so "Open" and "OPEN" fire
    /// the same rule.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is MarkerChanged changed
        && string.Equals(changed.Marker, Marker, StringComparison.OrdinalIgnoreCase)
        && string.Equals(changed.Value, ExpectedValue, StringComparison.OrdinalIgnoreCase);

    public override string Describe() => $"Marker \"{Marker}\" becomes \"{ExpectedValue}\"";
}
