using System.Collections.Generic;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Zündet, wenn eine Schaltfläche am Spielleiter-Panel gedrückt wird.
/// Beschriftung, Farbe und Symbol gehören zur Schaltfläche.
/// </summary>
public sealed class PanelButtonTrigger : Trigger
{
    public const string KindName = "button";

    /// <summary>
    /// Fixed palette for buttons; Color defaults to the first entry, "Blue".
    /// </summary>
    public static IReadOnlyList<string> Colors { get; } =
        ["Blue", "Green", "Yellow", "Orange", "Red", "Purple", "White", "Grey"];

    public string Label { get; set; } = string.Empty;
    public string Color { get; set; } = "Blue";
    public string Icon { get; set; } = string.Empty;

    // Bedingte Farben für diese Taste
    public List<ColorRule> ColorRules { get; set; } = new();

    public override string Kind => KindName;

    /// <summary>
    /// A blank label falls back to the rule name; a set label is trimmed before display.
    /// </summary>
    public string LabelOr(string ruleName) =>
        string.IsNullOrWhiteSpace(Label) ? ruleName : Label.Trim();

    /// <summary>
    /// Never matches an event; pressing the panel button fires the rule directly.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) => false;

    public override string Describe() =>
        string.IsNullOrWhiteSpace(Label) ? "button pressed" : $"button \"{Label.Trim()}\" pressed";
}
