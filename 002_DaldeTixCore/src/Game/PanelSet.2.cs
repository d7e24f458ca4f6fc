using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

/// Die Panels der Skripttafel – eines pro Kapitel. Jedes hält die Liste seiner
/// Einträge und ob es vor dem Start offen ist. Dazu kommt die Reset-Liste, ein
/// Block im Kapitel „Global“.
public sealed class PanelSet
{
    public List<ChapterPanel> Panels { get; set; } = new();

    /// <summary>
    /// The setter swaps null for a fresh reset list, so ResetList is never null and RenameChannel
    /// can pass it on without a check.
    /// </summary>
    private Rule _resetList = NeueResetListe();

    public Rule ResetList
    {
        get => _resetList;
        set => _resetList = value ?? NeueResetListe();
    }

    private static Rule NeueResetListe()
        => new() { Name = "Reset list", ChapterName = "Global" };

    // ---------- Abfragen ----------

    private ChapterPanel? Find(string chapter)
        => Panels.FirstOrDefault(p => string.Equals(p.ChapterName, chapter, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// A chapter with no panel yet counts as open before start only when it is named Global,
    /// compared ignoring case.
    /// </summary>
    public bool IsOpenBeforeStart(string chapter)
        => Find(chapter)?.OpenBeforeStart ?? string.Equals(chapter, "Global", StringComparison.OrdinalIgnoreCase);

    /// Das Panel eines Kapitels – wird, falls noch nicht vorhanden, angelegt. So muss
    /// niemand vorher wissen, ob für dieses Kapitel schon gebaut wurde.
    public ChapterPanel For(string chapter)
    {
        // Lookup ignores case, so "Intro" and "intro" share one panel; a new panel keeps the
        // spelling given here.
        var p = Find(chapter);
        if (p is null) { p = new ChapterPanel { ChapterName = chapter }; Panels.Add(p); }
        return p;
    }

    private static bool IsButtonOf(Rule rule, string chapter)
        => rule.Trigger is PanelButtonTrigger
        && string.Equals(rule.ChapterName ?? string.Empty, chapter, StringComparison.OrdinalIgnoreCase);

    /// Alles, was die Tafel eines Kapitels zeigt, in ihrer Reihenfolge. Knöpfe, deren
    /// Regel es nicht mehr gibt, fallen weg; Knöpfe ohne Eintrag kommen hinten dazu.
    public IReadOnlyList<PanelEntry> Entries(string chapter, IEnumerable<Rule> rules)
    {
        // Rules with no chapter name are matched as an empty string, so they land only on the
        // panel asked for with "".
        var knoepfe = rules.Where(r => IsButtonOf(r, chapter)).ToList();
        var entries = new List<PanelEntry>();
        // Tracks rules already placed, so a rule listed twice in Items shows up once, at its first
        // place.
        var vergeben = new HashSet<Rule>();
        foreach (var o in Find(chapter)?.Items ?? new List<PanelItem>())
        {
            // Indicators, labels and spaces carry no rule and always pass through in their stored
            // order.
            if (o.Kind != PanelItemKind.Button) { entries.Add(new PanelEntry(o, null)); continue; }
            var rule = knoepfe.FirstOrDefault(r => r.Id == o.RuleId);
            if (rule is not null && vergeben.Add(rule)) entries.Add(new PanelEntry(o, rule));
        }
        // Buttons whose rule has no item yet are appended in the order the rules come in.
        foreach (var r in knoepfe.Where(r => !vergeben.Contains(r)))
            entries.Add(new PanelEntry(new PanelItem { Kind = PanelItemKind.Button, RuleId = r.Id }, r));
        return entries;
    }

    /// Die Einträge eines Kapitels ordnen und so im Panel ablegen.
    public ChapterPanel Settle(string chapter, IEnumerable<Rule> rules)
    {
        var entries = Entries(chapter, rules);
        // Creates the panel if it is missing, so settling always leaves a stored panel with
        // exactly the entries shown.
        var Panel = For(chapter);
        Panel.Items = entries.Select(e => e.Item).ToList();
        return Panel;
    }

    /// Einen Eintrag auf der Tafel vor oder hinter einen anderen verschieben. Knöpfe
    /// werden über ihre Regel wiedergefunden, nicht nur über ihren Platz.
    public void Move(string chapter, IEnumerable<Rule> rules, PanelItem moved, PanelItem target, bool after)
    {
        // Settling first drops stale buttons and adds new ones, so the search below runs on the
        // list the user sees.
        var Items = Settle(chapter, rules).Items;
        var vonE = Suche(moved);
        var zuE = Suche(target);
        // Moving an item onto itself, or one no longer on the panel, changes nothing.
        if (vonE is null || zuE is null || ReferenceEquals(vonE, zuE)) return;
        Items.Remove(vonE);
        // The target index is read after the removal; e.g. items A B C, moving A after C: C is at
        // 1 once A is gone, so A goes to 2.
        var index = Items.IndexOf(zuE) + (after ? 1 : 0);
        Items.Insert(Math.Clamp(index, 0, Items.Count), vonE);

        // A button is found by its rule id as well, since settling may have made new item objects
        // for the same rule.
        PanelItem? Suche(PanelItem gesucht)
            => Items.FirstOrDefault(i => ReferenceEquals(i, gesucht)
                || i.Kind == PanelItemKind.Button && gesucht.Kind == PanelItemKind.Button && i.RuleId == gesucht.RuleId);
    }

    /// Einen Eintrag von der Tafel eines Kapitels nehmen.
    public void Remove(string chapter, PanelItem item) => Find(chapter)?.Items.Remove(item);

    /// Den Knopf für eine bestimmte Regel von der Tafel nehmen, wo immer er seinen
    /// Platz hat.
    public void RemoveButton(string ruleId)
    {
        foreach (var p in Panels)
            p.Items.RemoveAll(i => i.Kind == PanelItemKind.Button && i.RuleId == ruleId);
    }

    // ---------- Bleibende Folgen von Namensänderungen ----------

    /// Ein Kapitel umbenennen – das Panel und die Farbregeln aller Einträge ziehen mit.
    public bool RenameChapter(string oldName, string newName)
    {
        if (string.Equals(oldName, newName, StringComparison.Ordinal)) return false;
        // Color rules are renamed on every panel even when no panel carries the old chapter name.
        var changed = Panels.SelectMany(p => p.Items).Sum(i => ChapterRenamer.Rename(i.ColorRules, oldName, newName)) > 0;
        var panel = Find(oldName);
        // Without a panel of that name the result only reports whether any color rule changed.
        if (panel is null) return changed;
        panel.ChapterName = newName;
        return true;
    }

    /// Einen Kanal umbenennen – in den Anzeigen für Ein- und Ausgänge, in den
    /// Farbregeln und in der Reset-Liste. Liefert die Zahl der Änderungen.
    public int RenameChannel(string oldName, string newName)
    {
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal)) return 0;
        var changed = 0;

        foreach (var x in Panels.SelectMany(p => p.Items))
        {
            // Only input and output indicators name a channel; marker and text indicators keep
            // their name.
            if (x.Kind == PanelItemKind.Indicator && x.Source is IndicatorSource.Input or IndicatorSource.Output
                && string.Equals(x.Name, oldName, StringComparison.OrdinalIgnoreCase))
            {
                x.Name = newName;
                changed++;
            }
            changed += ChannelRenamer.Rename(x.ColorRules, oldName, newName);
        }

        changed += ChannelRenamer.Rename(new[] { ResetList }, oldName, newName);

        return changed;
    }
}
