/*
 * Rewrites one channel name across a rule set. Rename walks each rule's trigger, its top-level
 * conditions and its action tree. Nested parts go to a private Renamer, which holds the old and
 * new names and a running count of rewritten spots. Matching ignores case, so renaming "lamp" also
 * rewrites "LAMP". The colour-rule overload wraps the rules in a throwaway rule and reuses the
 * same walk.
 */
namespace DaldeTix.Core.Rules;

/// <summary>
/// Renames an output channel everywhere it is used - every rule's trigger, conditions and
/// actions, and every panel button's colour rules. A rename in one place alone would leave
/// all of those pointing at a channel that no longer exists.
/// </summary>
public static class ChannelRenamer
{
    /// <summary>Renames oldName to newName across all rules. Returns the number of spots rewritten.</summary>
    public static int Rename(IEnumerable<Rule> rules, string oldName, string newName)
    {
        // A blank old name, or a new name that is ordinally identical, returns 0 and touches
        // nothing. A case-only rename such as "lamp" to "Lamp" passes this check and does rewrite,
        // because matching ignores case.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal)) return 0;

        var renamer = new Renamer(oldName, newName);
        foreach (var rule in rules)
        {
            // The count before this rule is compared afterwards, so NotifyChanged fires at most
            // once per rule and only when this rule had a match.
            var vorher = renamer.Count;
            switch (rule.Trigger)
            {
                // Only an input trigger names a channel directly; any other trigger kind not
                // listed here is left alone.
                case InputTrigger input when renamer.SameChannel(input.Channel):
                    input.Channel = newName;
                    renamer.Count++;
                    break;
                case ConditionTrigger condition:
                    renamer.RenameInsideCondition(condition.Condition);
                    break;
                case PanelButtonTrigger button:
                    button.ColorRules.ForEach(renamer.RenameInColorRule);
                    break;
            }

            rule.Conditions.ForEach(renamer.RenameInsideCondition);
            renamer.RenameInsideActions(rule.Actions);

            // A rule only counts as changed when the rewrite touched one of its spots.
            if (renamer.Count != vorher) rule.NotifyChanged();
        }
        return renamer.Count;
    }

    /// <summary>Renames across loose colour rules (the panel tiles). Returns the number of spots rewritten.</summary>
    public static int Rename(IEnumerable<ColorRule> colorRules, string oldName, string newName)
    {
        // The wrapper rule is held by nothing else, so its NotifyChanged call has no other effect;
        // only the returned count reports the work.
        var rule = new Rule { Trigger = new PanelButtonTrigger { ColorRules = colorRules.ToList() } };
        return Rename([rule], oldName, newName);
    }

    private sealed class Renamer
    {
        private readonly string oldName;
        private readonly string newName;

        public Renamer(string oldName, string newName)
        {
            this.oldName = oldName;
            this.newName = newName;
        }

        /// <summary>
        /// Count is a public field because Rename also increments it for the trigger case handled
        /// outside Renamer.
        /// </summary>
        public int Count;

        public void RenameInColorRule(ColorRule rule) =>
            rule.Conditions.ForEach(RenameInsideCondition);

        public bool SameChannel(string channel) =>
            string.Equals(channel, oldName, StringComparison.OrdinalIgnoreCase);

        public void RenameInsideCondition(Condition condition)
        {
            switch (condition)
            {
                // Composite All, Any and Not conditions recurse, so a channel nested at any depth
                // is found. Condition kinds not listed pass unchanged.
                case InputCondition input when SameChannel(input.Channel):
                    input.Channel = newName;
                    Count++;
                    break;
                case OutputCondition output when SameChannel(output.Channel):
                    output.Channel = newName;
                    Count++;
                    break;
                case AllCondition all:
                    all.Conditions.ForEach(RenameInsideCondition);
                    break;
                case AnyCondition any:
                    any.Conditions.ForEach(RenameInsideCondition);
                    break;
                case NotCondition not:
                    RenameInsideCondition(not.Inner);
                    break;
            }
        }

        public void RenameInsideActions(IEnumerable<RuleAction> actions)
        {
            foreach (var action in actions)
            {
                switch (action)
                {
                    case SetOutputAction setOutput when SameChannel(setOutput.Channel):
                        setOutput.Channel = newName;
                        Count++;
                        break;
                    case UpdateAnalogOutputAction setAnalog when SameChannel(setAnalog.Channel):
                        setAnalog.Channel = newName;
                        Count++;
                        break;
                    // If and loop actions recurse into their condition and action lists. An If
                    // whose Otherwise holds one SetOutputAction on the old channel therefore adds
                    // 1 to Count.
                    case IfAction ifAction:
                        RenameInsideCondition(ifAction.Condition);
                        RenameInsideActions(ifAction.Then);
                        RenameInsideActions(ifAction.Otherwise);
                        break;
                    case LoopAction loop:
                        RenameInsideCondition(loop.Condition);
                        RenameInsideActions(loop.Actions);
                        break;
                }
            }
        }
    }
}
