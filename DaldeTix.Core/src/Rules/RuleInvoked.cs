/*
 * Event record naming a rule that ran, with an optional chapter and Rule object.
 */
namespace DaldeTix.Core.Rules;

/// <summary>A rule ran and changed something.</summary>
public sealed record RuleInvoked(string RuleName, string? ChapterName = null) : GameEvent
{
    public Rule? Rule { get; init; }

    public override string Describe()
    {
        // Null, empty or blank chapter names fall through to the shorter text below.
        if (!string.IsNullOrWhiteSpace(ChapterName))
            return $"rule \"{RuleName}\" in \"{ChapterName}\" invoked";

        return $"rule \"{RuleName}\" invoked";
    }
}
