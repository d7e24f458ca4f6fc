/*
 * Checks RuleCheck, which compares every name a rule refers to against a KnownNames set and
 * returns readable problem messages. The messages come in the order the rule is walked: chapter,
 * trigger, conditions, then actions with their nested parts. Blank triggers, empty action lists,
 * unnamed markers and empty loops are reported as well.
 */
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class RuleCheckTests
{
    /// <summary>
    /// Of builds each name set; the marker definitions use a case-insensitive dictionary, and Mode
    /// is an option marker allowing only "open" and "shut".
    /// </summary>
    private static KnownNames Known() => new()
    {
        Inputs = KnownNames.Of(["Door"]),
        Outputs = KnownNames.Of(["Lamp"]),
        Chapters = KnownNames.Of(["Intro"]),
        Rules = KnownNames.Of(["Helper"]),
        Markers = KnownNames.Of(["Mode"]),
        MarkerDefinitions = new Dictionary<string, VariableDefinition>(StringComparer.OrdinalIgnoreCase)
        {
            ["Mode"] = new() { Name = "Mode", Type = VariableType.Option, Options = { "open", "shut" } },
        },
        Displays = KnownNames.Of(["Screen"]),
        DisplayPages = KnownNames.Of(["start.html"]),
    };

    [Fact]
    public void Reports_unknown_channels_chapters_rules_markers_and_displays()
    {
        // Each part of this rule refers to a missing name, except that "Global" as a run-rule
        // chapter draws no message, so only the rule name "Nobody" is reported for that action.
        var rule = new Rule
        {
            Name = "r",
            ChapterName = "Gone",
            Trigger = new DisplayEventTrigger { Display = "Wall" },
            Conditions = { new NotCondition { Inner = new InputCondition { Channel = "Window" } } },
            Actions =
            {
                new SetOutputAction { Channel = "Fan" },
                new StopChapterAction { ChapterName = "Hall" },
                new RunRuleAction { RuleName = "Nobody", ChapterName = "Global" },
                new IfAction { Condition = new VariableCondition { Variable = "Mode", Value = "ajar" }, Then = { new SetVariableAction { Variable = "Score" } } },
                new DisplayAction { Display = "Wall", Command = DisplayCommandKind.Page, File = "end.html" },
                new StartChapterAction { ChapterName = "Prolog" },
            },
        };

        // The If condition's message comes before the message from its Then action, and "Prolog"
        // in StartChapter draws the prologue message rather than a missing-chapter one.
        Assert.Equal(new[]
        {
            "The chapter \"Gone\" does not exist any more.",
            "The display \"Wall\" does not exist any more.",
            "The input \"Window\" does not exist any more.",
            "The digital output \"Fan\" does not exist any more.",
            "The chapter \"Hall\" does not exist any more.",
            "The rule \"Nobody\" does not exist any more.",
            "The marker \"Mode\" has no option \"ajar\".",
            "The marker \"Score\" does not exist any more.",
            "The Display \"Wall\" does not exist any more.",
            "The display page \"end.html\" does not exist any more.",
            "\"Start Chapter\" cannot start the prologue - it comes before the story. Use the Prologue button, or pick a chapter.",
        }, RuleCheck.Find(rule, Known()));
    }

    [Fact]
    public void A_complete_rule_with_known_names_has_no_problem_and_blanks_are_reported()
    {
        var good = new Rule
        {
            Name = "ok",
            ChapterName = "Intro",
            Trigger = new InputTrigger { Channel = "door" },
            Actions = { new SetOutputAction { Channel = "Lamp" }, new DisplayAction { Display = "Screen", Command = DisplayCommandKind.Page, File = "start.html" } },
        };
        Assert.False(RuleCheck.HasProblem(good, Known()));

        var empty = new Rule { Trigger = new UnsetTrigger() };
        // Find works without a KnownNames argument and still reports the unset trigger and the
        // empty action list.
        Assert.Equal(new[] { "No trigger chosen.", "No action yet, so the rule does nothing." }, RuleCheck.Find(empty));
        Assert.Equal(new[] { "No marker chosen." }, RuleCheck.Find(new PanelItem { Kind = PanelItemKind.Marker }));
        Assert.Equal(new[] { "The loop has no actions." }, RuleCheck.Find(new LoopAction()));
    }
}
