using System;
using System.Collections.Generic;

namespace DaldeTix.Core.Rules;

// Namen-Kohärenz: benennt ein Ziel/Szene/Effekt/Kanal in allen übergebenen Regeln um und
// patcht die jeweils passenden Action-Arten/Felder, damit kein Verweis im Nirgendwo landet.
public static class DmxRenamer
{
    /// <summary>
    /// Play and Stop carry both a target and an effect, so a target rename leaves their effect
    /// field untouched.
    /// </summary>
    public static int RenameTarget(IEnumerable<Rule> rules, string oldName, string newName)
        => Umbenennen(rules, oldName, newName, a => a switch
        {
            DmxPlayEffectAction e => ((Func<string?>)(() => e.Target), v => e.Target = v)!,
            DmxStopEffectAction e => ((Func<string?>)(() => e.Target), v => e.Target = v)!,
            DmxSetValueAction e => ((Func<string?>)(() => e.Target), v => e.Target = v)!,
            DmxSetLevelAction e => ((Func<string?>)(() => e.Target), v => e.Target = v)!,
            DmxAdjustValueAction e => ((Func<string?>)(() => e.Target), v => e.Target = v)!,
            _ => null
        });

    public static int RenameScene(IEnumerable<Rule> rules, string oldName, string newName)
        => Umbenennen(rules, oldName, newName, a => a is DmxApplySceneAction e
            ? ((Func<string?>)(() => e.Scene), v => e.Scene = v)!
            : null);

    public static int RenameEffect(IEnumerable<Rule> rules, string oldName, string newName)
        => Umbenennen(rules, oldName, newName, a => a switch
        {
            DmxPlayEffectAction e => ((Func<string?>)(() => e.Effect), v => e.Effect = v)!,
            DmxStopEffectAction e => ((Func<string?>)(() => e.Effect), v => e.Effect = v)!,
            _ => null
        });

    public static int RenameChannel(IEnumerable<Rule> rules, string oldName, string newName)
        => Umbenennen(rules, oldName, newName, a => a is DmxSetValueAction e
            ? ((Func<string?>)(() => e.Channel), v => e.Channel = v)!
            : null);

    // Walkt alle Regeln inkl. Sub-Aktionen (If/Loop), patcht passende Felder. Die Regel
    // bekommt nur *bei Änderung* NotifyChanged.
    private static int Umbenennen(IEnumerable<Rule> rules, string oldName, string newName,
        Func<RuleAction, (Func<string?> Get, Action<string> Set)?> feld)
    {
        // A blank old name or an identical new name changes nothing and notifies no rule; the
        // result is 0.
        if (string.IsNullOrWhiteSpace(oldName) || StringComparer.Ordinal.Equals(oldName, newName))
            return 0;
        var anzahl = 0;
        void InAktionen(IEnumerable<RuleAction> aktionen)
        {
            foreach (var aktion in aktionen)
            {
                // If and Loop actions carry no name field themselves; they are only descended
                // into, so a name at any nesting depth is renamed, and references in both branches
                // count.
                if (aktion is IfAction fa) { InAktionen(fa.Then); InAktionen(fa.Otherwise); continue; }
                if (aktion is LoopAction la) { InAktionen(la.Actions); continue; }
                // Matching ignores case, but the early exit compares case-sensitively, so a
                // case-only rename ("Wash" to "wash") still runs and rewrites every match to the
                // new spelling.
                if (feld(aktion) is var (get, set) && StringComparer.OrdinalIgnoreCase.Equals(get(), oldName))
                { set(newName); anzahl++; }
            }
        }
        foreach (var regel in rules)
        {
            // Counting per rule lets NotifyChanged fire once for a changed rule and never for an
            // untouched one, however many references it held.
            var vorher = anzahl;
            InAktionen(regel.Actions);
            if (anzahl != vorher) regel.NotifyChanged();
        }
        return anzahl;
    }
}
