namespace DaldeTix.Core.Rules;

/// <summary>
/// Keeps the rules pointing at the <c>dmx/</c> library after a rename there.
///
/// <para>A DMX action carries a human name and the library interprets it: the target is a
/// device group or a device, the scene an effect group, the effect an effect resource, the
/// channel a DMX channel name. Renaming one in the library does not reach the rule, which
/// keeps the name it was given.</para>
/// </summary>
public static class DmxRenamer
{
    /// <summary>
    /// Repoints every action that names the DMX target at <paramref name="oldName"/>.
    /// </summary>
    public static int RenameTarget(IEnumerable<Rule> rules, string oldName, string newName) =>
        Rename(rules, oldName, newName,
            a => a switch
            {
                DmxPlayEffectAction x => (() => x.Target, (string v) => x.Target = v),
                DmxStopEffectAction x => (() => x.Target, (string v) => x.Target = v),
                DmxSetValueAction x   => (() => x.Target, (string v) => x.Target = v),
                DmxSetLevelAction x   => (() => x.Target, (string v) => x.Target = v),
                DmxAdjustValueAction x => (() => x.Target, (string v) => x.Target = v),
                _ => ((Func<string>, Action<string>)?)null
            });

    /// <summary>
    /// Repoints every <c>dmx scene</c> action that names the group at
    /// <paramref name="oldName"/>.
    /// </summary>
    public static int RenameScene(IEnumerable<Rule> rules, string oldName, string newName) =>
        Rename(rules, oldName, newName,
            a => a is DmxApplySceneAction x ? (() => x.Scene, (string v) => x.Scene = v) : null);

    /// <summary>
    /// Repoints every effect action that names the effect at <paramref name="oldName"/>.
    /// </summary>
    public static int RenameEffect(IEnumerable<Rule> rules, string oldName, string newName) =>
        Rename(rules, oldName, newName,
            a => a switch
            {
                DmxPlayEffectAction x => (() => x.Effect, (string v) => x.Effect = v),
                DmxStopEffectAction x => (() => x.Effect, (string v) => x.Effect = v),
                _ => ((Func<string>, Action<string>)?)null
            });

    /// <summary>
    /// Repoints every single-channel value action that names the channel at
    /// <paramref name="oldName"/>.
    /// </summary>
    public static int RenameChannel(IEnumerable<Rule> rules, string oldName, string newName) =>
        Rename(rules, oldName, newName,
            a => a is DmxSetValueAction x ? (() => x.Channel, (string v) => x.Channel = v) : null);

    /// <summary>
    /// Shared walk for every rename. feld gives the getter and setter of the one name an action
    /// carries for this kind of rename, or null when it has none, as master and work light do for a
    /// target.
    /// </summary>
    private static int Rename(
        IEnumerable<Rule> rules,
        string oldName,
        string newName,
        Func<RuleAction, (Func<string>, Action<string>)?> feld)
    {
        // A blank old name is refused, or every action with an empty field would match it and be
        // filled in. An ordinal-equal pair is a no-op, while a case-only change still rewrites.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
            return 0;

        var anzahl = 0;
        void Treffe(IEnumerable<RuleAction> aktionen)
        {
            foreach (var a in aktionen)
            {
                // Into the if branches and loop bodies too, like DisplayRenamer.
                switch (a)
                {
                    // Containers never reach feld; only the actions nested in them do.
                    case IfAction i:
                        Treffe(i.Then);
                        Treffe(i.Otherwise);
                        break;
                    case LoopAction l:
                        Treffe(l.Actions);
                        break;
                    default:
                        // Null from feld fails the pattern, so actions without the field are
                        // skipped. The old name matches ignoring case; the new one is written as
                        // given.
                        if (feld(a) is var (pruefe, setze) &&
                            string.Equals(pruefe(), oldName, StringComparison.OrdinalIgnoreCase))
                        {
                            setze(newName);
                            anzahl++;
                        }
                        break;
                }
            }
        }

        foreach (var rule in rules)
        {
            // Comparing against the count before this rule makes NotifyChanged fire once per
            // changed rule, not once per reference.
            var vorher = anzahl;
            Treffe(rule.Actions);
            if (anzahl != vorher)
                rule.NotifyChanged();
        }

        return anzahl;
    }
}
