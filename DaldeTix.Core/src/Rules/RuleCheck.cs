/*
 * Checks a whole rule, or a single action, condition, trigger or panel element, for choices left
 * empty and for names that are missing from the known-name sets, and returns each finding as a
 * readable sentence. Each public Find creates a fresh list and passes it to private walkers that
 * append to it. The trigger, condition and action walkers recurse into nested conditions, color
 * rules, if-branches and loop bodies. Every name check ends in Pruefe, and marker values also pass
 * through Merkerwert. Kinds that no switch case matches add no findings.
 */
using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Sucht in einer Regel, einer Aktion, einer Bedingung, einem Ausloeser oder einem Panel-Element nach
/// fehlenden Angaben und nach Verweisen auf Dinge, die es nicht mehr gibt. Jeder Fund ist ein Satz,
/// aus dem man erkennt, was zu tun ist.
/// </summary>
public static class RuleCheck
{
    /// <summary>
    /// Findings come in a fixed order: missing trigger, missing actions, the rule's chapter, then
    /// the trigger, the conditions and the actions. A null rule yields an empty list, not an error.
    /// </summary>
    public static IReadOnlyList<string> Find(Rule rule, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        if (rule == null)
            return funde;
        // From here on bekannt is non-null, so the private walkers never test it. Every public
        // overload applies the same default.
        bekannt ??= new KnownNames();

        // An UnsetTrigger is reported the same way as a missing trigger.
        if (rule.Trigger is null or UnsetTrigger)
            funde.Add("No trigger chosen.");
        // The wording depends on the trigger, so a panel-button rule is described as a button that
        // does nothing.
        if (rule.Actions.Count == 0)
            funde.Add(rule.Trigger is PanelButtonTrigger
                ? "No action yet, so the button does nothing."
                : "No action yet, so the rule does nothing.");
        // Names that Chapter.IsFixedName accepts skip the lookup. An empty chapter name produces
        // no finding here, whereas Pruefe would report it as not chosen.
        if (!string.IsNullOrEmpty(rule.ChapterName) && !Chapter.IsFixedName(rule.ChapterName))
            Pruefe(funde, bekannt.Chapters, rule.ChapterName, "chapter");

        if (rule.Trigger != null)
            ImAusloeser(funde, rule.Trigger, bekannt);
        foreach (var bedingung in rule.Conditions)
            InDerBedingung(funde, bedingung, bekannt);
        foreach (var aktion in rule.Actions)
            InDerAktion(funde, aktion, bekannt);
        return funde;
    }

    /// <summary>
    /// Checks one action, including nested if and loop actions, without any rule context.
    /// </summary>
    public static IReadOnlyList<string> Find(RuleAction aktion, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        InDerAktion(funde, aktion, bekannt ?? new KnownNames());
        return funde;
    }

    public static IReadOnlyList<string> Find(Condition bedingung, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        InDerBedingung(funde, bedingung, bekannt ?? new KnownNames());
        return funde;
    }

    /// <summary>
    /// With no surrounding rule to report a null or unset trigger, this overload reports that case
    /// itself.
    /// </summary>
    public static IReadOnlyList<string> Find(Trigger ausloeser, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        if (ausloeser is null or UnsetTrigger)
            funde.Add("No trigger chosen.");
        else
            ImAusloeser(funde, ausloeser, bekannt ?? new KnownNames());
        return funde;
    }

    /// <summary>
    /// Builds the full findings list each time and is true when the list has at least one entry.
    /// </summary>
    public static bool HasProblem(Rule rule, KnownNames? bekannt = null)
        => Find(rule, bekannt).Count > 0;

    /// <summary>
    /// A marker element is checked only for its name. An indicator is checked for its source name
    /// and then its color rules. Any other kind, or null, yields nothing.
    /// </summary>
    public static IReadOnlyList<string> Find(PanelItem item, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        if (item != null && item.Kind == PanelItemKind.Marker)
        {
            Pruefe(funde, (bekannt ?? new KnownNames()).Markers, item.Name, "marker");
            return funde;
        }
        if (item == null || item.Kind != PanelItemKind.Indicator)
            return funde;
        bekannt ??= new KnownNames();

        // A source outside these three cases skips the name check but still has its color rules
        // checked.
        switch (item.Source)
        {
            case IndicatorSource.Input:
                Pruefe(funde, bekannt.Inputs, item.Name, "input");
                break;
            case IndicatorSource.Output:
                Pruefe(funde, bekannt.Outputs, item.Name, "output");
                break;
            case IndicatorSource.Marker:
                Pruefe(funde, bekannt.Markers, item.Name, "marker");
                break;
        }
        InDenFarbregeln(funde, item.ColorRules, bekannt);
        return funde;
    }

    /// <summary>
    /// Chapter and display names on triggers are checked only when filled in, so leaving them empty
    /// is not reported. Input and marker names are always required.
    /// </summary>
    private static void ImAusloeser(List<string> funde, Trigger ausloeser, KnownNames bekannt)
    {
        switch (ausloeser)
        {
            case InputTrigger eingang:
                Pruefe(funde, bekannt.Inputs, eingang.Channel, "input");
                break;
            case ChapterStartedTrigger gestartet:
                if (!string.IsNullOrWhiteSpace(gestartet.ChapterName))
                    Pruefe(funde, bekannt.Chapters, gestartet.ChapterName, "chapter");
                break;
            case ChapterFinishedTrigger beendet:
                if (!string.IsNullOrWhiteSpace(beendet.ChapterName))
                    Pruefe(funde, bekannt.Chapters, beendet.ChapterName, "chapter");
                break;
            case MarkerTrigger merker:
                Pruefe(funde, bekannt.Markers, merker.Marker, "marker");
                break;
            // A variable trigger names a marker and may also carry a value, which Merkerwert
            // checks against the marker's definition.
            case VariableTrigger variable:
                Pruefe(funde, bekannt.Markers, variable.Variable, "marker");
                Merkerwert(funde, bekannt, variable);
                break;
            case ConditionTrigger bedingt:
                InDerBedingung(funde, bedingt.Condition, bekannt);
                break;
            case PanelButtonTrigger knopf:
                InDenFarbregeln(funde, knopf.ColorRules, bekannt);
                break;
            case DisplayEventTrigger anzeige:
                if (!string.IsNullOrWhiteSpace(anzeige.Display))
                    Pruefe(funde, bekannt.Displays, anzeige.Display, "display");
                break;
        }
    }

    /// <summary>
    /// Each color rule needs at least one condition. For example, a rule with two conditions, one
    /// of which names a deleted input, gives one finding for that input and none for the count.
    /// </summary>
    private static void InDenFarbregeln(List<string> funde, IEnumerable<ColorRule> regeln, KnownNames bekannt)
    {
        foreach (var regel in regeln)
        {
            if (regel.Conditions.Count == 0)
                funde.Add("A color rule has no condition yet, so it never applies.");
            foreach (var bedingung in regel.Conditions)
                InDerBedingung(funde, bedingung, bekannt);
        }
    }

    /// <summary>
    /// All, Any and Not are walked recursively, so a deleted input nested inside Not(All(...)) is
    /// still found. The walk collects every finding and does not stop at the first.
    /// </summary>
    private static void InDerBedingung(List<string> funde, Condition bedingung, KnownNames bekannt)
    {
        switch (bedingung)
        {
            case InputCondition eingang:
                Pruefe(funde, bekannt.Inputs, eingang.Channel, "input");
                break;
            case OutputCondition ausgang:
                Pruefe(funde, bekannt.Outputs, ausgang.Channel, "output");
                break;
            case VariableCondition variable:
                Pruefe(funde, bekannt.Markers, variable.Variable, "marker");
                Merkerwert(funde, bekannt, variable);
                break;
            case ChapterCondition kapitel:
                Pruefe(funde, bekannt.Chapters, kapitel.ChapterName, "chapter");
                break;
            case AllCondition alle:
                foreach (var teil in alle.Conditions)
                    InDerBedingung(funde, teil, bekannt);
                break;
            case AnyCondition eine:
                foreach (var teil in eine.Conditions)
                    InDerBedingung(funde, teil, bekannt);
                break;
            case NotCondition nicht:
                InDerBedingung(funde, nicht.Inner, bekannt);
                break;
        }
    }

    private static void InDerAktion(List<string> funde, RuleAction aktion, KnownNames bekannt)
    {
        switch (aktion)
        {
            case PlayAudioAction abspielen:
                Pruefe(funde, bekannt.AudioFiles, abspielen.FileName, "sound file");
                break;
            case StopAudioAction anhalten:
                if (!string.IsNullOrEmpty(anhalten.FileName))
                    Pruefe(funde, bekannt.AudioFiles, anhalten.FileName, "sound file");
                break;
            case SetOutputAction digital:
                // If no separate digital output set is given, the general output set is used. If
                // both are null, only an empty channel is reported.
                Pruefe(funde, bekannt.DigitalOutputs ?? bekannt.Outputs, digital.Channel, "digital output");
                break;
            case UpdateAnalogOutputAction analog:
                Pruefe(funde, bekannt.AnalogOutputs ?? bekannt.Outputs, analog.Channel, "analog output");
                break;
            case SetMarkerAction merker:
                Pruefe(funde, bekannt.Markers, merker.Marker, "marker");
                break;
            case SetVariableAction variable:
                Pruefe(funde, bekannt.Markers, variable.Variable, "marker");
                Merkerwert(funde, bekannt, variable);
                break;
            // The prologue test runs before the lookup, so a prologue name gets the specific hint
            // instead of a missing-chapter message.
            case StartChapterAction start:
                if (Chapter.IsPrologName(start.ChapterName))
                {
                    funde.Add("\"Start Chapter\" cannot start the prologue - it comes before the story. Use the Prologue button, or pick a chapter.");
                    break;
                }
                Pruefe(funde, bekannt.Chapters, start.ChapterName, "chapter");
                break;
            case StopChapterAction stopp:
                if (Chapter.IsPrologName(stopp.ChapterName))
                {
                    funde.Add("\"Stop Chapter\" cannot stop the prologue - \"Start Story\" ends it. Pick a chapter.");
                    break;
                }
                Pruefe(funde, bekannt.Chapters, stopp.ChapterName, "chapter");
                break;
            case RunRuleAction ausfuehren:
                Pruefe(funde, bekannt.Rules, ausfuehren.RuleName, "rule");
                // A chapter of "Global" is not looked up, whatever its case or surrounding spaces;
                // for example, " global " trims to "global" and matches ignoring case. An empty
                // chapter is also skipped.
                if (!string.IsNullOrWhiteSpace(ausfuehren.ChapterName)
                    && !string.Equals(ausfuehren.ChapterName.Trim(), "Global", StringComparison.OrdinalIgnoreCase))
                    Pruefe(funde, bekannt.Chapters, ausfuehren.ChapterName, "chapter");
                break;
            case DmxPlayEffectAction effekt:
                Pruefe(funde, bekannt.DmxTargets, effekt.Target, "DMX group or fixture");
                Pruefe(funde, bekannt.DmxEffects, effekt.Effect, "DMX effect");
                break;
            // Target and effect are optional when stopping, so only names that are filled in are
            // checked.
            case DmxStopEffectAction effektStopp:
                if (!string.IsNullOrWhiteSpace(effektStopp.Target))
                    Pruefe(funde, bekannt.DmxTargets, effektStopp.Target, "DMX group or fixture");
                if (!string.IsNullOrWhiteSpace(effektStopp.Effect))
                    Pruefe(funde, bekannt.DmxEffects, effektStopp.Effect, "DMX effect");
                break;
            case DmxSetValueAction wert:
                Pruefe(funde, bekannt.DmxTargets, wert.Target, "DMX group or fixture");
                break;
            case DmxSetLevelAction pegel:
                Pruefe(funde, bekannt.DmxTargets, pegel.Target, "DMX group or fixture");
                break;
            case DmxAdjustValueAction anpassen:
                Pruefe(funde, bekannt.DmxTargets, anpassen.Target, "DMX group or fixture");
                break;
            case DmxApplySceneAction szene:
                Pruefe(funde, bekannt.DmxScenes, szene.Scene, "DMX effect group");
                break;
            case ShellyAction shelly:
                // Device names are checked against the keys of the Shelly output map. If the map
                // is null, only an empty device is reported.
                var geraete = bekannt.ShellyOutputs?.Keys;
                Pruefe(funde, geraete != null ? KnownNames.Of(geraete) : null, shelly.Device, "Shelly");
                // The output is checked only for a known device; an unknown device has already
                // been reported above. A null output is compared as an empty string, so a device
                // whose list lacks it gets "No output chosen" when the output is empty, and "has
                // no ... any more" otherwise.
                if (!string.IsNullOrWhiteSpace(shelly.Device)
                    && bekannt.ShellyOutputs != null
                    && bekannt.ShellyOutputs.TryGetValue(shelly.Device, out var ausgaenge)
                    && !ausgaenge.Contains(shelly.Output ?? string.Empty))
                    funde.Add(string.IsNullOrWhiteSpace(shelly.Output)
                        ? "No output of \"" + shelly.Device + "\" chosen."
                        : $"\"{shelly.Device}\" has no {ShellyAction.OutputLabel(shelly.Output)} any more.");
                break;
            case DisplayAction anzeige:
                Pruefe(funde, bekannt.Displays, anzeige.Display, "Display");
                // A media file is checked only for image, video and sound commands, and a page
                // name only for Page. Other commands check only the display.
                if (anzeige.Command is DisplayCommandKind.Image or DisplayCommandKind.Video or DisplayCommandKind.Sound)
                    Pruefe(funde, bekannt.DisplayMedia, anzeige.File, "media file");
                else if (anzeige.Command == DisplayCommandKind.Page)
                    Pruefe(funde, bekannt.DisplayPages, anzeige.File, "display page");
                break;
            case IfAction wenn:
                InDerBedingung(funde, wenn.Condition, bekannt);
                // Findings from the Then branch come before those from the Otherwise branch.
                foreach (var teil in wenn.Then.Concat(wenn.Otherwise))
                    InDerAktion(funde, teil, bekannt);
                break;
            case LoopAction schleife:
                // Only While loops use their condition, so other modes leave it unchecked.
                if (schleife.Mode == LoopMode.While)
                    InDerBedingung(funde, schleife.Condition, bekannt);
                if (schleife.Actions.Count == 0)
                    funde.Add("The loop has no actions.");
                foreach (var teil in schleife.Actions)
                    InDerAktion(funde, teil, bekannt);
                break;
        }
    }

    /// <summary>
    /// Value checks run only when a variable is named and a definition exists for it. A missing
    /// definition adds nothing here, since Pruefe already covers unknown names.
    /// </summary>
    private static void Merkerwert(List<string> funde, KnownNames bekannt, IMarkerRef stelle)
    {
        if (!string.IsNullOrWhiteSpace(stelle.Variable)
            && bekannt.MarkerDefinitions != null
            && bekannt.MarkerDefinitions.TryGetValue(stelle.Variable, out var definition))
            funde.AddRange(MarkerRefs.Check(stelle, definition));
    }

    /// <summary>
    /// An empty or whitespace name gives "No X chosen." A name missing from bestand gives "The X
    /// "name" does not exist any more." A null bestand means no set was given, so only the empty
    /// case is reported.
    /// </summary>
    private static void Pruefe(List<string> funde, ISet<string>? bestand, string name, string was)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            funde.Add("No " + was + " chosen.");
            return;
        }
        // Membership follows the set's own comparer, so whether case matters depends on how the
        // caller built the set.
        if (bestand != null && !bestand.Contains(name))
            funde.Add($"The {was} \"{name}\" does not exist any more.");
    }
}
