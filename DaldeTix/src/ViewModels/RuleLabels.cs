/*
 * Builds the trigger, action and condition pickers from the kinds RuleJson lists, giving each kind
 * an English label from a case-insensitive table. KindOption returns its label from ToString, so
 * controls that show items by ToString display the label.
 */
using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>A kind of trigger, condition or action as the pickers show it.</summary>
public sealed record KindOption(string Kind, string Label)
{
    public override string ToString() => Label;
}

/// <summary>
/// The kinds RuleJson knows, each with its English label. A kind without a label here shows its
/// stored name.
/// </summary>
public static class RuleLabels
{
    /// <summary>
    /// Matching ignores case, so a kind stored as "Wait" still gets "Wait". Entries for kinds that
    /// RuleJson does not list are never shown.
    /// </summary>
    private static readonly Dictionary<string, string> Texte = new(StringComparer.OrdinalIgnoreCase)
    {
        ["unset"] = "(no trigger)", ["game-started"] = "Story starts", ["game-stopped"] = "Story ends",
        ["section-started"] = "Chapter starts", ["section-finished"] = "Chapter ends", ["input"] = "Input changes",
        ["marker"] = "Marker becomes", ["manual"] = "Called by a rule", ["button"] = "Button pressed",
        ["condition"] = "Condition becomes true", ["timer-reached"] = "Time remaining reaches",
        ["timer-finished"] = "Time is up", ["variable-changed"] = "Marker changes", ["game-reset"] = "Reset",
        ["dmx-health"] = "DMX problem / DMX works again", ["display-event"] = "Display reports",

        ["audio-play"] = "Play sound", ["audio-stop"] = "Stop sound", ["wait"] = "Wait",
        ["output-set"] = "Switch output", ["analog-set"] = "Set analog output", ["marker-set"] = "Set marker text",
        ["section-start"] = "Start chapter", ["section-next"] = "Next chapter", ["section-stop"] = "Stop chapter",
        ["show-start"] = "Start story", ["rule-run"] = "Call a rule", ["log"] = "Write to log", ["if"] = "If",
        ["loop"] = "Loop", ["variable-update"] = "Change marker", ["timer"] = "Timer", ["hint"] = "Send hint",
        ["game-stop"] = "Stop story", ["dmx-effect"] = "DMX: play effect", ["dmx-stop"] = "DMX: stop effect",
        ["dmx-value"] = "DMX: set channel", ["dmx-level"] = "DMX: set level", ["dmx-adjust"] = "DMX: adjust",
        ["dmx-scene"] = "DMX: apply scene", ["dmx-master"] = "DMX: master", ["dmx-worklight"] = "DMX: work light",
        ["shelly"] = "Shelly", ["display"] = "Display",

        ["input-is"] = "Input is", ["output-is"] = "Output is", ["variable-is"] = "Marker is",
        ["timer-is"] = "Time remaining is", ["section-is"] = "Chapter is running", ["all"] = "All of",
        ["any"] = "Any of", ["not"] = "Not",
    };

    /// <summary>
    /// A kind missing from the table uses its own name as the label; an unlisted "foo" shows as
    /// "foo". The picker keeps RuleJson's order.
    /// </summary>
    private static IReadOnlyList<KindOption> Liste(IEnumerable<string> arten) =>
        arten.Select(k => new KindOption(k, Texte.TryGetValue(k, out var t) ? t : k)).ToArray();

    /// <summary>
    /// Static initializers run in textual order, so Texte is filled before these lists are built,
    /// once, on first use of the class.
    /// </summary>
    public static IReadOnlyList<KindOption> Triggers { get; } = Liste(RuleJson.KnownTriggerKinds);
    public static IReadOnlyList<KindOption> Actions { get; } = Liste(RuleJson.KnownActionKinds);
    public static IReadOnlyList<KindOption> Conditions { get; } = Liste(RuleJson.KnownConditionKinds);
}
