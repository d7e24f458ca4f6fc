/*
 * Rewrites each matching reference to one chapter name across a set of rules, in place, and
 * returns how many references changed. The rule overload walks each rule's own chapter, its
 * trigger, its condition list and its action list. The local functions VisitCondition and
 * VisitActions recurse into nested All, Any, Not, If and Loop nodes and share one captured
 * counter. The colour-rule overload wraps its rules in a temporary host rule so that the same walk
 * reaches their conditions.
 */
using System.Collections;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Comprehensive chapter renaming across all rule conditions, actions, and triggers.
/// </summary>
public static class ChapterRenamer
{
    public static int Rename(IEnumerable<Rule> rules, string oldName, string newName)
    {
        // Matching ignores case but this guard compares exactly, so a case-only rename such as
        // "intro" to "Intro" still runs and counts each reference.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
            return 0;
        int count = 0;

        bool Matches(string? name) =>
            string.Equals(name, oldName, StringComparison.OrdinalIgnoreCase);

        void VisitCondition(Condition condition)
        {
            switch (condition)
            {
                case ChapterCondition ch when Matches(ch.ChapterName):
                    ch.ChapterName = newName; count++; break;
                case AllCondition all: all.Conditions.ForEach(VisitCondition); break;
                case AnyCondition any: any.Conditions.ForEach(VisitCondition); break;
                case NotCondition not: VisitCondition(not.Inner); break;
            }
        }

        void VisitActions(IEnumerable<RuleAction> actions)
        {
            foreach (var a in actions)
            {
                switch (a)
                {
                    case StartChapterAction start when Matches(start.ChapterName):
                        start.ChapterName = newName; count++; break;
                    case StopChapterAction stop when Matches(stop.ChapterName):
                        stop.ChapterName = newName; count++; break;
                    case RunRuleAction run when Matches(run.ChapterName):
                        run.ChapterName = newName; count++; break;
                    // If and Loop are walked recursively so that references in nested branches and
                    // loop bodies are renamed too; other action types are left as they are.
                    case IfAction iff: VisitCondition(iff.Condition); VisitActions(iff.Then); VisitActions(iff.Otherwise); break;
                    case LoopAction loop: VisitCondition(loop.Condition); VisitActions(loop.Actions); break;
                }
            }
        }

        foreach (var rule in rules)
        {
            // The counter snapshot lets NotifyChanged fire once for each rule that actually
            // changed, rather than once for each reference.
            int before = count;
            if (Matches(rule.ChapterName)) { rule.ChapterName = newName; count++; }
            // A rule has one trigger, so at most one case applies; other trigger types are left
            // untouched.
            switch (rule.Trigger)
            {
                case ChapterStartedTrigger started when Matches(started.ChapterName):
                    started.ChapterName = newName; count++; break;
                case ChapterFinishedTrigger finished when Matches(finished.ChapterName):
                    finished.ChapterName = newName; count++; break;
                case ConditionTrigger conditional: VisitCondition(conditional.Condition); break;
                case PanelButtonTrigger panel:
                    panel.ColorRules.ForEach(r => r.Conditions.ForEach(VisitCondition));
                    break;
            }
            rule.Conditions.ForEach(VisitCondition);
            VisitActions(rule.Actions);
            if (count != before) rule.NotifyChanged();
        }
        return count;
    }

    /// <summary>Renames a chapter that colour rules (configured per panel button) refer to.</summary>
    public static int Rename(IEnumerable<ColorRule> colorRules, string oldName, string newName)
    {
        // The host's chapter is empty and oldName is never blank here, so only the colour rules'
        // conditions can match. ToList copies the list but not the ColorRule objects, so their
        // conditions are renamed in place.
        var host = new Rule
        {
            ChapterName = string.Empty,
            Trigger = new PanelButtonTrigger { ColorRules = colorRules.ToList() },
        };
        return Rename(new[] { host }, oldName, newName);
    }
}
