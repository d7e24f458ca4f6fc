namespace DaldeTix.Core.Rules;

/// <summary>
/// One entry from the panel-light logic: when all of <see cref="Conditions"/> are true the
/// panel light takes <see cref="Color"/>. Evaluated top to bottom, first match wins.
/// </summary>
public sealed class ColorRule
{
    /// <summary>
    /// An empty list never matches, so a new rule stays inert until a condition is added.
    /// </summary>
    public List<Condition> Conditions { get; set; } = new();

    /// <summary>
    /// Falls back to green when no colour is chosen.
    /// </summary>
    public string Color { get; set; } = "Green";

    /// <summary>
    /// True when there is at least one condition and every condition is selected and met.
    /// </summary>
    public bool Matches(GameState state)
        => Conditions.Count > 0
           && Conditions.All(c => Selected(c) && c.IsMet(state));

    /// <summary>
    /// A condition that has not been chosen yet asks about nothing, so it never counts as met.
    /// </summary>
    private static bool Selected(Condition bedingung)
        => bedingung switch
        {
            InputCondition input       => !string.IsNullOrWhiteSpace(input.Channel),
            OutputCondition output     => !string.IsNullOrWhiteSpace(output.Channel),
            VariableCondition variable => !string.IsNullOrWhiteSpace(variable.Variable),
            ChapterCondition chapter   => !string.IsNullOrWhiteSpace(chapter.ChapterName),
            AllCondition all           => all.Conditions.All(Selected),
            AnyCondition any           => any.Conditions.All(Selected),
            NotCondition not           => Selected(not.Inner),
            null                       => false,
            _                          => true
        };

    /// <summary>Color of the first matching rule, or <c>null</c> if none match.</summary>
    public static string? Evaluate(IEnumerable<ColorRule> rules, GameState state)
        => rules?.FirstOrDefault(r => r.Matches(state))?.Color;

    /// <summary>The panel light colors the engine knows.</summary>
    public static IReadOnlyList<string> Colors { get; } =
        new[] { "Green", "Red", "Yellow", "Orange", "Blue", "Purple", "White", "Grey" };
}
