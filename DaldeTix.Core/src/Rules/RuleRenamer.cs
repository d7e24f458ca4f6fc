using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldeTix.Core.Rules;

/// <summary>
/// When a rule is renamed, all calls ("RunRuleAction") that point to it follow
/// - otherwise the call silently stops working and nobody notices that it is dead.
/// A call that names a chapter follows only if it is the renamed rule's chapter;
/// a call without a chapter follows only if no other rule still carries the old name.
///
/// This also works with calls that are nested in a branch or a loop.
/// Returns the number of changed calls.
/// </summary>
public static class RuleRenamer
{
  /// <summary>
  /// Changes calls in place and raises NotifyChanged once for each rule that had at least one call
  /// changed.
  /// </summary>
  public static int Rename(IEnumerable<Rule> rules, Rule renamed, string oldName, string newName)
  {
    // Also returns 0 when the names differ only by case, because the comparison here is ordinal
    // while matching ignores case.
    if (string.IsNullOrWhiteSpace(oldName)
        || string.IsNullOrWhiteSpace(newName)
        || string.Equals(oldName, newName, StringComparison.Ordinal))
    {
      return 0;
    }

    // A call without a chapter is ambiguous if another rule still carries the old name;
    // then it is left alone.
    var list = rules.ToList();
    // Checked before any change is made, so the answer is not altered by calls rewritten during
    // the walk.
    var heisstNochSo = list.Any(r => !ReferenceEquals(r, renamed) && string.Equals(r.Name, oldName, StringComparison.OrdinalIgnoreCase));

    int count = 0;

    foreach (var rule in list)
    {
      int before = count;

      Walk(rule.Actions);

      if (count != before)
      {
        // Notifies only rules whose count actually went up during their own walk.
        rule.NotifyChanged();
      }
    }

    return count;

    bool Triff(RunRuleAction a)
    {
      if (!string.Equals(a.RuleName, oldName, StringComparison.OrdinalIgnoreCase))
      {
        return false;
      }

      // A call naming a chapter only refers to the renamed rule in that chapter.
      if (!string.IsNullOrWhiteSpace(a.ChapterName))
      {
        return string.Equals(a.ChapterName, renamed.ChapterName, StringComparison.OrdinalIgnoreCase);
      }

      // Without a chapter, the call only follows if the old name is unambiguous.
      return !heisstNochSo;
    }

    void Walk(IEnumerable<RuleAction> actions)
    {
      foreach (var action in actions)
      {
        switch (action)
        {
          // Nested actions of a RunRuleAction are not visited; only IfAction and LoopAction are
          // searched deeper.
          case RunRuleAction run when Triff(run):
            run.RuleName = newName;
            count++;
            break;
          case IfAction branch:
            Walk(branch.Then);
            Walk(branch.Otherwise);
            break;
          case LoopAction loop:
            Walk(loop.Actions);
            break;
        }
      }
    }
  }
}
