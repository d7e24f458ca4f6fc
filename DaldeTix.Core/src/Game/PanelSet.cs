using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

/// <summary>
/// Die Panels einer Show — ein Panel je Reitername. Global ist vor dem Start
/// offen, sofern kein Panel etwas anderes festlegt.
/// </summary>
public sealed class PanelSet
{
    public List<ChapterPanel> Panels { get; set; } = [];
    /// <summary>
    /// Assigning null installs a fresh Global reset list, so ResetList is never null for
    /// MarkerStellen and RenameChannel.
    /// </summary>
    public Rule ResetList { get => _resetList; set => _resetList = value ?? NeueResetListe(); }
    private Rule _resetList = NeueResetListe();

    private static Rule NeueResetListe() =>
        new() { Name = "Reset list", ChapterName = "Global" };

    /// <summary>
    /// Chapter names match case-insensitively. If two panels share a name, the first one wins.
    /// </summary>
    private ChapterPanel? Find(string chapter) => Panels.FirstOrDefault(p =>
        string.Equals(p.ChapterName, chapter, StringComparison.OrdinalIgnoreCase));

    /// <summary>Ob der Reiter vor dem Show-Start sichtbar ist.</summary>
    public bool IsOpenBeforeStart(string chapter) =>
        Find(chapter)?.OpenBeforeStart
        ?? string.Equals(chapter, "Global", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Creates and stores an empty panel when none matches, so the caller always gets a panel held
    /// in Panels.
    /// </summary>
    public ChapterPanel For(string chapter)
    {
        var vorhanden = Find(chapter);
        if (vorhanden != null) return vorhanden;
        var p = new ChapterPanel { ChapterName = chapter };
        Panels.Add(p);
        return p;
    }

    /// <summary>
    /// A rule without a chapter name counts as chapter "" here.
    /// </summary>
    private static bool IsButtonOf(Rule rule, string chapter) =>
        rule.Trigger is PanelButtonTrigger &&
        string.Equals(rule.ChapterName ?? string.Empty, chapter,
            StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Was der Reiter zu zeigen hat: seine gesetzten Stücke, dahinter Buttons
    /// für Regeln, die noch keinen Platz auf dem Panel haben.
    /// </summary>
    public IReadOnlyList<PanelEntry> Entries(string chapter, IEnumerable<Rule> rules)
    {
        var buttons = rules.Where(r => IsButtonOf(r, chapter)).ToList();
        var entries = new List<PanelEntry>();
        var vergeben = new HashSet<Rule>();

        foreach (var item in Find(chapter)?.Items ?? [])
        {
            // Non-button items pass through. A button whose rule is missing or already placed is
            // dropped, so stale and duplicate buttons never show.
            if (item.Kind != PanelItemKind.Button) { entries.Add(new PanelEntry(item, null)); continue; }
            var rule = buttons.FirstOrDefault(r => r.Id == item.RuleId);
            if (rule != null && vergeben.Add(rule)) entries.Add(new PanelEntry(item, rule));
        }
        // Rules with no place yet follow in rule order, as new items that are not yet stored.
        foreach (var rule in buttons.Where(r => !vergeben.Contains(r)))
            entries.Add(new PanelEntry(
                new PanelItem { Kind = PanelItemKind.Button, RuleId = rule.Id }, rule));
        return entries;
    }

    /// Belegt den Reiter neu: eine Belegung je Anzeige, das Panel in ihrer Reihenfolge.
    public ChapterPanel Settle(string chapter, IEnumerable<Rule> rules)
    {
        var entries = Entries(chapter, rules);
        var panel = For(chapter);
        // Writing the view back drops stale and duplicate buttons and stores the new ones, so
        // later lookups find the same instances.
        panel.Items = entries.Select(e => e.Item).ToList();
        return panel;
    }

    /// <summary>
    /// Schiebt ein Stück in der Panel-Reihenfolge vor oder hinter ein anderes.
    /// </summary>
    public void Move(string chapter, IEnumerable<Rule> rules, PanelItem moved,
        PanelItem target, bool after)
    {
        var items = Settle(chapter, rules).Items;
        // Buttons also match by rule id, so a caller holding a different instance of the same
        // button still finds it.
        PanelItem? Finde(PanelItem gesucht) => items.FirstOrDefault(i => ReferenziertGleiches(i, gesucht));
        var move = Finde(moved);
        var ziel = Finde(target);
        if (move == null || ziel == null || move == ziel) return;
        // The target index is read after removal. Example: moving A after C in A,B,C leaves B,C; C
        // sits at 1, insert at 2 gives B,C,A.
        items.Remove(move);
        var stelle = items.IndexOf(ziel) + (after ? 1 : 0);
        items.Insert(Math.Clamp(stelle, 0, items.Count), move);
    }

    /// <summary>
    /// Ende der Überschriften-Gruppe ab <paramref name="start"/> — exklusiv, also
    /// wo das Ziehen der Überschrift hinführt. Eine innere Überschrift mit einer
    /// Überschrift vor sich endet an der nächsten Überschrift, jede andere erst
    /// an der nächsten äußeren.
    /// </summary>
    public static int BlockEnd(IReadOnlyList<PanelItem> items, int start)
    {
        // A non-label or out-of-range start is a one-item block, capped at Count.
        if (start < 0 || start >= items.Count || items[start].Kind != PanelItemKind.Label)
            return Math.Min(start + 1, items.Count);
        // Example: L0, L1 inside, B, L2 inside, L3. From L0 the block ends at 4, skipping inside
        // labels. From L1 it ends at 3.
        var außen = items[start].Inside &&
            items.Take(start).Any(i => i.Kind == PanelItemKind.Label);
        for (var i = start + 1; i < items.Count; i++)
            if (items[i].Kind == PanelItemKind.Label && (außen || !items[i].Inside))
                return i;
        return items.Count;
    }

    /// <summary>Belegt den Reiter neu und setzt die Anzeigen in die Reihenfolge.</summary>
    public void Reorder(string chapter, IEnumerable<Rule> rules,
        IReadOnlyList<PanelItem> order)
    {
        var panel = Settle(chapter, rules);
        var rest = panel.Items.ToList();
        var neu = new List<PanelItem>();
        // Listed items come first in the given order and unknown ones are skipped. Unlisted items
        // keep their old order after them, so nothing is lost.
        foreach (var gesucht in order)
        {
            var item = rest.FirstOrDefault(i => ReferenziertGleiches(i, gesucht));
            if (item is null) continue;
            rest.Remove(item);
            neu.Add(item);
        }
        neu.AddRange(rest);
        // Clear and AddRange keep the same list instance instead of replacing it.
        panel.Items.Clear();
        panel.Items.AddRange(neu);
    }

    public void Remove(string chapter, PanelItem item) =>
        Find(chapter)?.Items.Remove(item);

    /// <summary>Ein Button wird gelöscht; alle Reiter, die ihn zeigen, verlieren ihn.</summary>
    public void RemoveButton(string ruleId)
    {
        foreach (var p in Panels)
            p.Items.RemoveAll(i => i.Kind == PanelItemKind.Button && i.RuleId == ruleId);
    }

    /// <summary>Der Reiter wird umbenannt; die Farbregeln folgen.</summary>
    public bool RenameChapter(string oldName, string newName)
    {
        // The comparison is ordinal, so a case-only rename still goes ahead. Colour rules are
        // renamed even when no panel has the old name.
        if (string.Equals(oldName, newName, StringComparison.Ordinal)) return false;
        var refs = Panels.SelectMany(p => p.Items).Sum(i =>
            ChapterRenamer.Rename(i.ColorRules, oldName, newName));
        var panel = Panels.FirstOrDefault(p => string.Equals(
            p.ChapterName, oldName, StringComparison.OrdinalIgnoreCase));
        if (panel is null) return refs > 0;
        panel.ChapterName = newName;
        return true;
    }

    /// <summary>
    /// Der Marker wird umbenannt — das Stück auf dem Panel ebenso wie jede
    /// Stelle, die sich auf ihn bezieht.
    /// </summary>
    public int RenameMarker(string oldName, string newName)
    {
        // A blank or unchanged name renames nothing. A case-only change still proceeds.
        if (string.IsNullOrWhiteSpace(oldName) ||
            string.Equals(oldName, newName, StringComparison.Ordinal)) return 0;
        var count = 0;
        foreach (var item in Panels.SelectMany(p => p.Items))
            if ((item.Kind == PanelItemKind.Marker ||
                    (item.Kind == PanelItemKind.Indicator && item.Source == IndicatorSource.Marker)) &&
                string.Equals(item.Name, oldName, StringComparison.OrdinalIgnoreCase))
            {
                item.Name = newName;
                count++;
            }
        // The count covers panel items plus the references that MarkerRefs renames.
        return count + MarkerRefs.Rename(MarkerStellen(), oldName, newName);
    }

    /// <summary>Eine der Markieroptionen heißt um; es zählen alle Stellen, die sie tragen.</summary>
    public int RenameMarkerOption(string marker, string oldOption, string newOption) =>
        MarkerRefs.RenameOption(MarkerStellen(), marker, oldOption, newOption);

    /// <summary>Alle Stellen der Show, die sich auf einen Marker-Wert beziehen.</summary>
    public IEnumerable<IMarkerRef> MarkerStellen() =>
        Panels.SelectMany(p => p.Items).SelectMany(i => MarkerRefs.In(i.ColorRules))
            .Concat(MarkerRefs.In(ResetList));

    /// <summary>Ein Kanal wird umbenannt — die Anzeigen ebenso wie Farbregeln und Reset-Liste.</summary>
    public int RenameChannel(string oldName, string newName)
    {
        if (string.IsNullOrWhiteSpace(oldName) ||
            string.Equals(oldName, newName, StringComparison.Ordinal))
            return 0;

        var count = 0;
        foreach (var item in Panels.SelectMany(p => p.Items))
        {
            // Only input and output indicators carry a channel name. Marker and text indicators
            // are left alone.
            if (item.Kind == PanelItemKind.Indicator &&
                item.Source is IndicatorSource.Input or IndicatorSource.Output &&
                string.Equals(item.Name, oldName, StringComparison.OrdinalIgnoreCase))
            {
                item.Name = newName;
                count++;
            }
            // Colour rules are renamed on every item, whatever its kind.
            count += ChannelRenamer.Rename(item.ColorRules, oldName, newName);
        }
        count += ChannelRenamer.Rename([ResetList], oldName, newName);
        return count;
    }

    /// <summary>
    /// Ob zwei Stücke dasselbe meinen: dasselbe Stück, oder Buttons derselben Regel.
    /// </summary>
    private static bool ReferenziertGleiches(PanelItem links, PanelItem rechts) =>
        links == rechts || (links.Kind == PanelItemKind.Button && rechts.Kind == PanelItemKind.Button
            && links.RuleId == rechts.RuleId);
}
