namespace DaldeTix.Core.Rules;

/// <summary>
/// Renames a chapter everywhere it is referenced: chapter name, chapter triggers (started &
/// finished), chapter conditions, and chapter actions.
/// </summary>
public static class ChapterRenamer
{
    /// <summary>Returns the number of references fixed.</summary>
    public static int Rename(IEnumerable<Rule> rules, string oldName, string newName)
    {
        // A blank old name or an exact same-case rename changes nothing and counts nothing; a
        // rename that only changes case still runs, because matching ignores case.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
            return 0;

        int count = 0;
        // Matching ignores case, the same way ChapterCondition compares against the current
        // chapter.
        bool Match(string? value) => string.Equals(value, oldName, StringComparison.OrdinalIgnoreCase);

        foreach (Rule rule in rules)
        {
            // Snapshot of the running count so only rules that actually changed raise a change
            // notification.
            int before = count;

            if (Match(rule.ChapterName)) { rule.ChapterName = newName; count++; }

            switch (rule.Trigger)
            {
                case ChapterStartedTrigger started when Match(started.ChapterName):
                    started.ChapterName = newName; count++;
                    break;
                case ChapterFinishedTrigger finished when Match(finished.ChapterName):
                    finished.ChapterName = newName; count++;
                    break;
                // Only chapter conditions inside trigger condition trees and panel colour rules
                // are renamed here; other trigger kinds carry no chapter reference.
                case ConditionTrigger condition:
                    ConditionTree(condition.Condition);
                    break;
                case PanelButtonTrigger panel:
                    panel.ColorRules.ForEach(r => r.Conditions.ForEach(ConditionTree));
                    break;
            }

            rule.Conditions.ForEach(ConditionTree);
            ActionTree(rule.Actions);

            // Each reference counts once, so a rule with a matching name and two matching actions
            // adds 3 to the total.
            if (count != before) rule.NotifyChanged();
        }

        return count;

        // Walks nested All/Any/Not trees recursively; a null condition or any other leaf kind is
        // skipped.
        void ConditionTree(Condition? condition)
        {
            switch (condition)
            {
                case ChapterCondition leaf when Match(leaf.ChapterName):
                    leaf.ChapterName = newName; count++;
                    break;
                case AllCondition all: all.Conditions.ForEach(ConditionTree); break;
                case AnyCondition any: any.Conditions.ForEach(ConditionTree); break;
                case NotCondition not: ConditionTree(not.Inner); break;
            }
        }

        // Recurses into both branches of an if and into loop bodies, so nested chapter actions are
        // renamed too.
        void ActionTree(IEnumerable<RuleAction> actions)
        {
            foreach (RuleAction action in actions)
            {
                switch (action)
                {
                    case StartChapterAction leaf when Match(leaf.ChapterName):
                        leaf.ChapterName = newName; count++;
                        break;
                    case RunRuleAction leaf when Match(leaf.ChapterName):
                        leaf.ChapterName = newName; count++;
                        break;
                    case IfAction branch:
                        ConditionTree(branch.Condition);
                        ActionTree(branch.Then);
                        ActionTree(branch.Otherwise);
                        break;
                    case LoopAction loop: ActionTree(loop.Actions); break;
                }
            }
        }
    }

    /// <summary>
    /// Renames chapter references inside panel color rules by wrapping them in a temporary rule.
    /// </summary>
    public static int Rename(IEnumerable<ColorRule> colorRules, string oldName, string newName)
        => Rename(new[] { new Rule { ChapterName = string.Empty,
            Trigger = new PanelButtonTrigger { ColorRules = colorRules.ToList() } } }, oldName, newName);
}
