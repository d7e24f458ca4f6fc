namespace DaldeTix.Core.Rules;

/// <summary>
/// Keeps the rules pointing at a display after a rename.
///
/// A display is matched by its name, and a rule remembers the name it was built against —
/// a display-event trigger names the display it listens to, and a display action names
/// the display it works through. Rename a display and both go stale.
/// </summary>
public static class DisplayRenamer
{
    /// <summary>
    /// Repoints every rule that refers to the display at <paramref name="oldName"/>.
    /// </summary>
    public static int RenameDisplay(IEnumerable<Rule> rules, string oldName, string newName)
    {
        // A blank old name is refused, or triggers and actions with an empty Display would match
        // it and be pinned to the new name. Ordinal equality lets a case-only rename through.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
            return 0;

        var changed = 0;
        foreach (var rule in rules)
        {
            var matches = 0;

            // The search is lazy, but each action is tested before it is yielded, so rewriting its
            // Display here does not disturb the walk.
            foreach (var action in FindDisplayActions(rule.Actions, oldName))
            {
                action.Display = newName;
                matches++;
            }

            if (rule.Trigger is DisplayEventTrigger displayEvent
                && string.Equals(displayEvent.Display, oldName, StringComparison.OrdinalIgnoreCase))
            {
                displayEvent.Display = newName;
                matches++;
            }

            // One notification per rule, however many references it held; the return value counts
            // references, not rules.
            if (matches > 0)
            {
                changed += matches;
                rule.NotifyChanged();
            }
        }

        return changed;
    }

    /// <summary>
    /// How many references a rename of <paramref name="name"/> would repoint.
    /// </summary>
    public static int CountUses(IEnumerable<Rule> rules, string name) =>
        rules.Sum(rule =>
            FindDisplayActions(rule.Actions, name).Count()
            + (rule.Trigger is DisplayEventTrigger displayEvent &&
               string.Equals(displayEvent.Display, name, StringComparison.OrdinalIgnoreCase) ? 1 : 0));

    /// <summary>
    /// The display actions that refer to the display at <paramref name="name"/> — whether on
    /// their own or inside an if or a loop. A display rename cannot miss one for being
    /// nested, so this looks through both kinds of container.
    /// </summary>
    private static IEnumerable<DisplayAction> FindDisplayActions(IEnumerable<RuleAction> aktionen, string name)
    {
        foreach (var aktion in aktionen)
        {
            // Both branches of an if and a loop body are searched recursively, so nesting depth
            // does not matter.
            var treffer = aktion switch
            {
                IfAction wenn => FindDisplayActions(wenn.Then, name).Concat(FindDisplayActions(wenn.Otherwise, name)),
                LoopAction wiederhole => FindDisplayActions(wiederhole.Actions, name),
                DisplayAction action when string.Equals(action.Display, name, StringComparison.OrdinalIgnoreCase)
                    => new[] { action },
                _ => Enumerable.Empty<DisplayAction>()
            };

            foreach (var action in treffer)
                yield return action;
        }
    }
}
