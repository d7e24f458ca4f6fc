using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using Newtonsoft.Json;

namespace DaldeTix.Tests.Core;

public class RuleJsonTests
{
    /// <summary>
    /// The JSON test below uses an indented form, so the asserted fragments include a space after
    /// each colon.
    /// </summary>
    [Fact]
    public void Rules_round_trip_by_kind_name_with_enums_saved_by_member_name()
    {
        // This rule nests triggers, conditions and actions several levels deep, so the round trip
        // must keep every concrete type.
        var rules = new List<Rule>
        {
            new()
            {
                Name = "Screen done",
                ChapterName = "Intro",
                Trigger = new DisplayEventTrigger { Display = "Screen", Name = "done", Value = "1" },
                Conditions = { new AnyCondition { Conditions = { new InputCondition { Channel = "A" }, new NotCondition { Inner = new ChapterCondition { ChapterName = "Hall" } } } } },
                Actions =
                {
                    new DisplayAction { Display = "Screen", Command = DisplayCommandKind.Page, File = "p.html", Sound = DisplaySoundTarget.Local },
                    new ShellyAction { Device = "Plug", Command = ShellyCommandKind.Toggle },
                    new IfAction
                    {
                        Condition = new VariableCondition { Variable = "n", Comparison = Comparison.Greater, Value = "2" },
                        Then = { new LoopAction { Mode = LoopMode.While, Condition = new TimerCondition { Seconds = 5 }, Actions = { new WaitAction() } } },
                        Otherwise = { new DmxStopEffectAction { Target = "Wash" } },
                    },
                    new SetVariableAction { Variable = "n", Operation = VariableOperation.Subtract, Value = "1" },
                },
            },
            new() { Name = "Tick", Trigger = new ConditionTrigger { Condition = new OutputCondition { Channel = "L" } } },
        };

        var json = RuleJson.Serialize(rules);
        var back = RuleJson.Deserialize<List<Rule>>(json)!;

        // Kinds are written as lower-case names such as "display" and "display-event", and those
        // names pick the type again on reading.
        Assert.Contains("\"kind\": \"display\"", json);
        Assert.Contains("\"kind\": \"display-event\"", json);
        Assert.Contains("\"Command\": \"Page\"", json);
        Assert.Contains("\"Sound\": \"Local\"", json);
        Assert.Contains("\"Command\": \"Toggle\"", json);
        // Serialising the read-back rules gives the same text, so nothing is lost, added or
        // reordered in a round trip.
        Assert.Equal(json, RuleJson.Serialize(back));
        Assert.Equal(rules[0].Summary, back[0].Summary);
        Assert.IsType<DisplayEventTrigger>(back[0].Trigger);
        // The LoopAction nested in the If's Then list comes back as a LoopAction and not as its
        // base type.
        Assert.IsType<LoopAction>(((IfAction)back[0].Actions[2]).Then[0]);
    }

    [Fact]
    public void Settings_and_panels_round_trip()
    {
        var settings = new LogicSettings { Chapters = { new Chapter { Name = "Intro", Content = "The intro" } }, InputStates = { ["Door"] = true } };
        var panels = new PanelSet();
        panels.For("Intro").Items.Add(new PanelItem { Kind = PanelItemKind.Indicator, Source = IndicatorSource.Marker, Name = "Mode", Size = IndicatorSize.Large, ColorRules = { new ColorRule { Conditions = { new VariableCondition { Variable = "Mode", Value = "x" } } } } });
        panels.ResetList.Actions.Add(new SetOutputAction { Channel = "Door" });

        var settingsJson = RuleJson.Serialize(settings);
        var panelsJson = RuleJson.Serialize(panels);

        // Settings, including the InputStates dictionary, serialise back to identical text after
        // reading.
        Assert.Equal(settingsJson, RuleJson.Serialize(RuleJson.Deserialize<LogicSettings>(settingsJson)));
        Assert.Equal(panelsJson, RuleJson.Serialize(RuleJson.Deserialize<PanelSet>(panelsJson)));
        // Enum values in panels are saved by member name too, for example the indicator size
        // "Large".
        Assert.Contains("\"Size\": \"Large\"", panelsJson);
    }

    [Fact]
    public void Unknown_or_missing_kinds_are_refused()
    {
        // An unknown kind fails with a JsonSerializationException instead of being skipped.
        Assert.Throws<JsonSerializationException>(() => RuleJson.Deserialize<Rule>("{\"Trigger\":{\"kind\":\"teleport\"}}"));
        // An action without any "kind" field is refused in the same way.
        Assert.Throws<JsonSerializationException>(() => RuleJson.Deserialize<Rule>("{\"Actions\":[{\"Seconds\":1}]}"));
        // CreateAction and CreateTrigger build empty instances from the same kind names the JSON
        // uses, and an unknown name throws an ArgumentException.
        Assert.Throws<ArgumentException>(() => RuleJson.CreateAction("teleport"));
        Assert.IsType<DisplayAction>(RuleJson.CreateAction("display"));
        Assert.IsType<DisplayEventTrigger>(RuleJson.CreateTrigger("display-event"));
    }

    [Fact]
    public void Null_entries_read_back_as_null()
    {
        Assert.Null(RuleJson.Deserialize<Trigger>("null"));
        // A null nested condition is read as null and does not throw.
        var rule = RuleJson.Deserialize<Rule>("""{"Trigger":{"kind":"condition","Condition":null}}""")!;
        Assert.Null(((ConditionTrigger)rule.Trigger).Condition);
    }

    [Fact]
    public void Old_files_load_through_the_migration_and_current_files_stay_untouched()
    {
        const string oldSettings = """{"Sections":[{"Name":"Pre-Section"},{"Name":"Section 2"},{"Name":"Section 2a"}]}""";
        const string oldRule = """{"Name":"r","SectionName":"Show","Trigger":{"kind":"section-started","SectionName":"Section 3"},"Actions":[{"kind":"section-start","SectionName":"show"}]}""";

        // The old section names map as follows: "Pre-Section" becomes "Prolog", "Section 2"
        // becomes "Chapter 2", and "Section 2a" is left unchanged.
        var settings = RuleJson.Deserialize<LogicSettings>(LogicMigration.Upgrade(oldSettings))!;
        var rule = RuleJson.Deserialize<Rule>(LogicMigration.Upgrade(oldRule))!;

        Assert.Equal(new[] { "Prolog", "Chapter 2", "Section 2a" }, settings.Chapters.Select(c => c.Name));
        // The rule's own section "Show" becomes the "Global" chapter, while the action's "show"
        // below keeps its text as a chapter name.
        Assert.Equal("Global", rule.ChapterName);
        Assert.Equal("Chapter 3", ((ChapterStartedTrigger)rule.Trigger).ChapterName);
        Assert.Equal("show", ((StartChapterAction)rule.Actions[0]).ChapterName);
        var current = RuleJson.Serialize(rule);
        // Text already in the current format comes back as the very same string instance.
        Assert.Same(current, LogicMigration.Upgrade(current));
        // Text that cannot be parsed is returned unchanged; the error appears only when it is
        // deserialised.
        Assert.Equal("{ broken", LogicMigration.Upgrade("{ broken"));
    }
}
