namespace DaldeTix.Core.Rules;

/// <summary>One rule that decides a panel button's colour: if every condition
/// matches the current state, the button gets this colour.</summary>
public sealed class ColorRule
{
    /// <summary>All conditions must hold (logical AND). Empty list never matches.</summary>
    public List<Condition> Conditions { get; set; } = [];

    /// <summary>The colour name the button adopts — one of <see cref="Colors"/>.</summary>
    public string Color { get; set; } = "Green";

    /// <summary>
    /// An empty list never matches. One condition that is met but not yet chosen is enough to stop
    /// this colour.
    /// </summary>
    public bool Matches(GameState state) =>
        Conditions.Count > 0 && Conditions.All(c => Gewaehlt(c) && c.IsMet(state));

    /// <summary>A condition counts as chosen once it actually refers to something — a
    /// freshly added one that refers to nothing yet is treated as "not set", so it can
    /// never hold a button green by accident.</summary>
    private static bool Gewaehlt(Condition bedingung) => bedingung switch
    {
        InputCondition i => !string.IsNullOrWhiteSpace(i.Channel),
        OutputCondition o => !string.IsNullOrWhiteSpace(o.Channel),
        VariableCondition v => !string.IsNullOrWhiteSpace(v.Variable),
        ChapterCondition k => !string.IsNullOrWhiteSpace(k.ChapterName),
        AllCondition a => a.Conditions.All(Gewaehlt),
        AnyCondition a => a.Conditions.All(Gewaehlt),
        NotCondition n => Gewaehlt(n.Inner),
        null => false,
        _ => true,
    };

    /// <summary>The colour to show for this rule set — the first rule that matches
    /// (first match wins; null if nothing matches).</summary>
    public static string? Evaluate(IEnumerable<ColorRule>? rules, GameState state) =>
        rules?.FirstOrDefault(r => r.Matches(state))?.Color;

    /// <summary>The selectable colour names, in display order.</summary>
    public static IReadOnlyList<string> Colors { get; } =
        ["Green", "Red", "Yellow", "Orange", "Blue", "Purple", "White", "Grey"];
}
