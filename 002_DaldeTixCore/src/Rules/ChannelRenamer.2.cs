using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Benennt einen Kanal quer über alle Regeln um — die fest eingetragenen Kanalnamen müssen
/// einem Umbenennen folgen, sonst stehen sie ins Leere.
/// </summary>
public static class ChannelRenamer
{
    /// <summary>
    /// Ersetzt jeden Kanal-Namen <paramref name="oldName"/> (ohne Rücksicht auf Groß-/Kleinschreibung)
    /// durch <paramref name="newName"/> — in Eingangs-Auslösern, Bedingungen, Farbregeln und
    /// Ausgangs-Aktionen. Gibt die Zahl der geänderten Stellen zurück.
    /// </summary>
    public static int Rename(IEnumerable<Rule> rules, string oldName, string newName)
    {
        // A blank old name would match nothing useful, and an exact-case identical name changes
        // nothing, so both count zero. A case-only rename continues and updates every matching
        // spelling.
        if (string.IsNullOrWhiteSpace(oldName)
            || string.Equals(oldName, newName, StringComparison.Ordinal))
        {
            return 0;
        }

        int count = 0;
        foreach (Rule rule in rules)
        {
            int vorher = count;
            RenameInTrigger(rule.Trigger, oldName, newName, ref count);
            foreach (Condition condition in rule.Conditions)
            {
                Rename(condition, oldName, newName, ref count);
            }
            Rename(rule.Actions, oldName, newName, ref count);
            // Only rules that actually changed are notified, measured by the shared counter before
            // and after.
            if (count != vorher)
            {
                rule.NotifyChanged();
            }
        }

        return count;
    }

    /// <summary>Wie oben, für die Farbregeln eines Panel-Knopfs.</summary>
    public static int Rename(IEnumerable<ColorRule> colorRules, string oldName, string newName)
    {
        // The color rules are wrapped in a throwaway rule so the trigger path can be reused; the
        // list is copied but the ColorRule objects are edited in place.
        Rule holder = new() { Trigger = new PanelButtonTrigger { ColorRules = colorRules.ToList() } };
        return Rename([holder], oldName, newName);
    }

    private static bool Matches(string channel, string oldName) =>
        string.Equals(channel, oldName, StringComparison.OrdinalIgnoreCase);

    private static void RenameInTrigger(Trigger trigger, string oldName, string newName, ref int count)
    {
        switch (trigger)
        {
            // Triggers of other kinds carry no channel name and are left untouched.
            case InputTrigger input when Matches(input.Channel, oldName):
                input.Channel = newName;
                count++;
                break;
            case ConditionTrigger condition:
                Rename(condition.Condition, oldName, newName, ref count);
                break;
            case PanelButtonTrigger panel:
                foreach (ColorRule colorRule in panel.ColorRules)
                {
                    foreach (Condition condition in colorRule.Conditions)
                    {
                        Rename(condition, oldName, newName, ref count);
                    }
                }
                break;
        }
    }

    private static void Rename(Condition condition, string oldName, string newName, ref int count)
    {
        switch (condition)
        {
            // Only conditions naming a channel are renamed; the composite cases recurse so nested
            // AND/OR/NOT trees are covered.
            case InputCondition input when Matches(input.Channel, oldName):
                input.Channel = newName;
                count++;
                break;
            case OutputCondition output when Matches(output.Channel, oldName):
                output.Channel = newName;
                count++;
                break;
            case AllCondition all:
                foreach (Condition inner in all.Conditions)
                {
                    Rename(inner, oldName, newName, ref count);
                }
                break;
            case AnyCondition any:
                foreach (Condition inner in any.Conditions)
                {
                    Rename(inner, oldName, newName, ref count);
                }
                break;
            case NotCondition not:
                Rename(not.Inner, oldName, newName, ref count);
                break;
        }
    }

    private static void Rename(IEnumerable<RuleAction> actions, string oldName, string newName, ref int count)
    {
        foreach (RuleAction action in actions)
        {
            switch (action)
            {
                case SetOutputAction output when Matches(output.Channel, oldName):
                    output.Channel = newName;
                    count++;
                    break;
                case UpdateAnalogOutputAction updateAction when Matches(updateAction.Channel, oldName):
                    updateAction.Channel = newName;
                    count++;
                    break;
                // Nested blocks are searched to any depth: the If condition and both branches, and
                // the loop body.
                case IfAction condition:
                    Rename(condition.Condition, oldName, newName, ref count);
                    Rename(condition.Then, oldName, newName, ref count);
                    Rename(condition.Otherwise, oldName, newName, ref count);
                    break;
                case LoopAction loop:
                    Rename(loop.Actions, oldName, newName, ref count);
                    break;
            }
        }
    }
}
