using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Looks for problems in a rule that would make it fail only when it runs:
/// a missing input, a sound file that does not exist, an empty branch.
/// A rule can be written down for days without ever being played through - a
/// broken reference must be visible while it is being set up, not discovered
/// mid-show.
///
/// Taking the names it knows as a parameter (instead of a host object) keeps
/// this class free of the app and testable in Core.
/// </summary>
public static class RuleCheck
{
    /// <summary>
    /// Returns the problems as readable sentences, in order: trigger, empty actions, the rule's own
    /// chapter, then trigger, condition and action references. A null rule yields an empty list,
    /// and a missing KnownNames means only empty names are reported, never unknown ones.
    /// </summary>
    public static IReadOnlyList<string> Find(Rule rule, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        if (rule is null) return funde;
        bekannt ??= new KnownNames();

        if (rule.Trigger is UnsetTrigger or null)
            funde.Add("No trigger chosen.");

        if (rule.Actions.Count == 0)
            funde.Add(rule.Trigger is PanelButtonTrigger
                ? "No action yet, so the button does nothing."
                : "No action yet, so the rule does nothing.");

        // Fixed chapter names are accepted without a lookup, so they never count as missing even
        // when the known chapters do not list them.
        if (!string.IsNullOrEmpty(rule.ChapterName) && !Chapter.IsFixedName(rule.ChapterName))
            Pruefe(funde, bekannt.Chapters, rule.ChapterName, "chapter");

        // An UnsetTrigger also reaches the switch below, but no case matches it, so it is reported
        // only once by the check above.
        if (rule.Trigger is not null) ImAusloeser(funde, rule.Trigger, bekannt);
        foreach (var bedingung in rule.Conditions) InDerBedingung(funde, bedingung, bekannt);
        foreach (var aktion in rule.Actions) InDerAktion(funde, aktion, bekannt);

        return funde;
    }

    /// <summary>
    /// Only the action itself - the "Test this action" button has no rule to check.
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

    public static IReadOnlyList<string> Find(Trigger ausloeser, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        // Only the lone-trigger check reports an unset trigger itself; inside a rule the rule
        // overload has already done so.
        if (ausloeser is UnsetTrigger or null)
            funde.Add("No trigger chosen.");
        else
            ImAusloeser(funde, ausloeser, bekannt ?? new KnownNames());
        return funde;
    }

    public static bool HasProblem(Rule rule, KnownNames? bekannt = null)
        => Find(rule, bekannt).Count > 0;

    /// <summary>
    /// Same idea for the client panel: an indicator that shows an input or an
    /// output that does not exist any more, or a colour rule without a
    /// condition. Buttons have no reference, so they have no problem here.
    /// </summary>
    public static IReadOnlyList<string> Find(PanelItem item, KnownNames? bekannt = null)
    {
        var funde = new List<string>();
        // Only indicators carry a reference; buttons and other kinds return an empty list.
        if (item is null || item.Kind != PanelItemKind.Indicator) return funde;
        bekannt ??= new KnownNames();

        // A source outside these three adds no reference problem, but its colour rules are still
        // checked.
        switch (item.Source)
        {
            case IndicatorSource.Input:
                Pruefe(funde, bekannt.Inputs, item.Name, "input"); break;
            case IndicatorSource.Output:
                Pruefe(funde, bekannt.Outputs, item.Name, "output"); break;
            case IndicatorSource.Marker:
                Pruefe(funde, bekannt.Markers, item.Name, "marker"); break;
        }

        InDenFarbregeln(funde, item.ColorRules, bekannt);
        return funde;
    }

    private static void ImAusloeser(List<string> funde, Trigger ausloeser, KnownNames bekannt)
    {
        switch (ausloeser)
        {
            case InputTrigger i:
                Pruefe(funde, bekannt.Inputs, i.Channel, "input");
                break;
            case ChapterStartedTrigger chapter:
                // An empty chapter name here means the rule's own chapter, which is valid, so only
                // a named chapter is looked up.
                if (!string.IsNullOrWhiteSpace(chapter.ChapterName))
                    Pruefe(funde, bekannt.Chapters, chapter.ChapterName, "chapter");
                break;
            case ChapterFinishedTrigger chapter:
                if (!string.IsNullOrWhiteSpace(chapter.ChapterName))
                    Pruefe(funde, bekannt.Chapters, chapter.ChapterName, "chapter");
                break;
            case MarkerTrigger marker:
                Pruefe(funde, bekannt.Markers, marker.Marker, "marker");
                break;
            case VariableTrigger variable:
                // Variables and markers share one name pool, so a variable is looked up among the
                // markers.
                Pruefe(funde, bekannt.Markers, variable.Variable, "marker");
                break;
            case ConditionTrigger conditional:
                InDerBedingung(funde, conditional.Condition, bekannt);
                break;
            case PanelButtonTrigger button:
                InDenFarbregeln(funde, button.ColorRules, bekannt);
                break;
        }
    }

    private static void InDenFarbregeln(List<string> funde, IEnumerable<ColorRule> regeln, KnownNames bekannt)
    {
        foreach (var regel in regeln)
        {
            // An empty colour rule is reported, and the loop still goes on to check the conditions
            // of the next rule.
            if (regel.Conditions.Count == 0)
                funde.Add("A color rule has no condition yet, so it never applies.");

            regel.Conditions.ForEach(b => InDerBedingung(funde, b, bekannt));
        }
    }

    private static void InDerBedingung(List<string> funde, Condition bedingung, KnownNames bekannt)
    {
        switch (bedingung)
        {
            case InputCondition i:
                Pruefe(funde, bekannt.Inputs, i.Channel, "input");
                break;
            case OutputCondition o:
                Pruefe(funde, bekannt.Outputs, o.Channel, "output");
                break;
            case VariableCondition v:
                Pruefe(funde, bekannt.Markers, v.Variable, "marker");
                break;
            case ChapterCondition chapter:
                Pruefe(funde, bekannt.Chapters, chapter.ChapterName, "chapter");
                break;
            case AllCondition all:
                foreach (var inner in all.Conditions) InDerBedingung(funde, inner, bekannt);
                break;
            case AnyCondition any:
                foreach (var inner in any.Conditions) InDerBedingung(funde, inner, bekannt);
                break;
            case NotCondition invert:
                InDerBedingung(funde, invert.Inner, bekannt);
                break;
        }
    }

    private static void InDerAktion(List<string> funde, RuleAction aktion, KnownNames bekannt)
    {
        switch (aktion)
        {
            case PlayAudioAction play:
                Pruefe(funde, bekannt.AudioFiles, play.FileName, "sound file");
                break;
            // A stop without a file name is allowed and checks nothing; only a named file must
            // exist.
            case StopAudioAction stop when !string.IsNullOrEmpty(stop.FileName):
                Pruefe(funde, bekannt.AudioFiles, stop.FileName, "sound file");
                break;
            case SetOutputAction output:
                // Without a separate digital list, any output name passes, so an analog channel is
                // not flagged here.
                Pruefe(funde, bekannt.DigitalOutputs ?? bekannt.Outputs, output.Channel, "digital output");
                break;
            case UpdateAnalogOutputAction analog:
                Pruefe(funde, bekannt.AnalogOutputs ?? bekannt.Outputs, analog.Channel, "analog output");
                break;
            case SetMarkerAction marker:
                Pruefe(funde, bekannt.Markers, marker.Marker, "marker");
                break;
            case SetVariableAction variable:
                Pruefe(funde, bekannt.Markers, variable.Variable, "marker");
                break;
            case StartChapterAction chapter:
                // The prologue may not be started with this action,
                // it comes before the story.
                if (Chapter.IsPrologName(chapter.ChapterName))
                    funde.Add("\"Start Chapter\" cannot start the prologue - it comes before the story. Use the Prologue button, or pick a chapter.");
                else
                    Pruefe(funde, bekannt.Chapters, chapter.ChapterName, "chapter");
                break;
            case StopChapterAction chapter:
                if (Chapter.IsPrologName(chapter.ChapterName))
                    funde.Add("\"Stop Chapter\" cannot stop the prologue - \"Start Story\" ends it. Pick a chapter.");
                else
                    Pruefe(funde, bekannt.Chapters, chapter.ChapterName, "chapter");
                break;
            case RunRuleAction run:
                Pruefe(funde, bekannt.Rules, run.RuleName, "rule");
                // "Global" (or nothing) is every chapter, so there is nothing
                // to check - only a named chapter has to exist.
                if (!string.IsNullOrWhiteSpace(run.ChapterName)
                    && !string.Equals(run.ChapterName.Trim(), "Global", StringComparison.OrdinalIgnoreCase))
                    Pruefe(funde, bekannt.Chapters, run.ChapterName, "chapter");
                break;

            case DmxPlayEffectAction play:
                Pruefe(funde, bekannt.DmxTargets, play.Target, "DMX group or fixture");
                Pruefe(funde, bekannt.DmxEffects, play.Effect, "DMX effect");
                break;
            case DmxStopEffectAction stop:
                if (!string.IsNullOrWhiteSpace(stop.Target))
                    Pruefe(funde, bekannt.DmxTargets, stop.Target, "DMX group or fixture");
                if (!string.IsNullOrWhiteSpace(stop.Effect))
                    Pruefe(funde, bekannt.DmxEffects, stop.Effect, "DMX effect");
                break;
            case DmxSetValueAction set:
                Pruefe(funde, bekannt.DmxTargets, set.Target, "DMX group or fixture");
                break;
            case DmxSetLevelAction level:
                Pruefe(funde, bekannt.DmxTargets, level.Target, "DMX group or fixture");
                break;
            case DmxAdjustValueAction adjust:
                Pruefe(funde, bekannt.DmxTargets, adjust.Target, "DMX group or fixture");
                break;
            case DmxApplySceneAction scene:
                Pruefe(funde, bekannt.DmxScenes, scene.Scene, "DMX effect group");
                break;

            case ShellyAction shelly:
                // Only the device names are checked here; with no Shelly map the lookup gets a
                // null set, which reports an empty name only.
                Pruefe(funde, bekannt.ShellyOutputs?.Keys is { } geraete ? KnownNames.Of(geraete) : null, shelly.Device, "Shelly");
                // The device exists, but maybe not this output.
                if (!string.IsNullOrWhiteSpace(shelly.Device) && bekannt.ShellyOutputs is not null
                    && bekannt.ShellyOutputs.TryGetValue(shelly.Device, out var ausgaenge)
                    && !ausgaenge.Contains(shelly.Output ?? string.Empty))
                    funde.Add(string.IsNullOrWhiteSpace(shelly.Output)
                        ? "No output of \"" + shelly.Device + "\" chosen."
                        : $"\"{shelly.Device}\" has no {ShellyAction.OutputLabel(shelly.Output)} any more.");
                break;

            case IfAction ifAction:
                InDerBedingung(funde, ifAction.Condition, bekannt);
                // Both branches are checked whatever the condition, because either may run during
                // the show.
                foreach (var inner in ifAction.Then.Concat(ifAction.Otherwise))
                    InDerAktion(funde, inner, bekannt);
                break;
            case LoopAction loop:
                foreach (var inner in loop.Actions) InDerAktion(funde, inner, bekannt);
                break;
        }
    }

    /// <summary>
    /// An empty or blank name is always reported; a missing name is reported only when a known set
    /// was given, so a null set means unknown and is not checked.
    /// </summary>
    private static void Pruefe(List<string> funde, ISet<string>? bestand, string name, string was)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            funde.Add("No " + was + " chosen.");
            return;
        }
        if (bestand is not null && !bestand.Contains(name))
            funde.Add($"The {was} \"{name}\" does not exist any more.");
    }
}
