/*
 * Checks the renamers that carry a new chapter, channel, display, sound folder, DMX target or
 * effect, Shelly device, rule or marker name into every reference. This includes references nested
 * inside If, Loop, All and Not parts and inside other rules. Matching ignores case, and each
 * renamer returns how many references it changed, so the asserted counts show exactly which places
 * were touched.
 */
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class RenameTests
{
    [Fact]
    public void Renaming_a_channel_chapter_display_sound_dmx_or_shelly_name_follows_into_every_rule()
    {
        // The three spellings "Intro", "intro" and "INTRO" all refer to the same chapter and are
        // all renamed.
        var stop = new StopChapterAction { ChapterName = "Intro" };
        var start = new StartChapterAction { ChapterName = "intro" };
        var output = new SetOutputAction { Channel = "Lamp" };
        var input = new InputTrigger { Channel = "Lamp" };
        var display = new DisplayAction { Display = "Screen" };
        var play = new PlayAudioAction { FileName = "Sounds\\boom.wav" };
        var dmx = new DmxPlayEffectAction { Target = "Wash", Effect = "Strobe" };
        var shelly = new ShellyAction { Device = "Plug" };
        var rule = new Rule
        {
            Name = "r",
            ChapterName = "Intro",
            Trigger = input,
            Conditions = { new AllCondition { Conditions = { new ChapterCondition { ChapterName = "INTRO" }, new OutputCondition { Channel = "lamp" } } } },
            Actions = { new IfAction { Then = { stop, output }, Otherwise = { new LoopAction { Actions = { start, display, play, dmx, shelly } } } } },
        };
        // A second rule refers to the display only through its trigger, spelled "screen".
        var eventRule = new Rule { Name = "e", Trigger = new DisplayEventTrigger { Display = "screen" } };
        var rules = new[] { rule, eventRule };
        var changed = 0;
        // Counts PropertyChanged events so the test can check that renames notify listeners and do
        // not edit silently.
        rule.PropertyChanged += (_, _) => changed++;

        // Four changes: the rule's own ChapterName, the StopChapter and StartChapter actions
        // nested in the If and Loop, and the ChapterCondition inside the AllCondition.
        Assert.Equal(4, ChapterRenamer.Rename(rules, "Intro", "Opening"));
        // Three changes: the SetOutputAction, the InputTrigger and the OutputCondition spelled
        // "lamp".
        Assert.Equal(3, ChannelRenamer.Rename(rules, "Lamp", "Light"));
        // Two changes across both rules: the DisplayAction and the other rule's
        // DisplayEventTrigger.
        Assert.Equal(2, DisplayRenamer.RenameDisplay(rules, "Screen", "Wall"));
        // Only the folder part of the file path is replaced, so "Sounds\\boom.wav" becomes
        // "Music\\boom.wav" even though the old folder is given as "sounds".
        Assert.Equal(1, SoundRenamer.RenameFolder(rules, "sounds", "Music"));
        Assert.Equal(1, DmxRenamer.RenameTarget(rules, "wash", "Spot"));
        Assert.Equal(1, DmxRenamer.RenameEffect(rules, "Strobe", "Flash"));
        Assert.Equal(1, ShellyRenamer.RenameDevice(rules, "Plug", "Socket"));

        Assert.Equal(new[] { "Opening", "Opening", "Opening" }, new[] { rule.ChapterName, stop.ChapterName, start.ChapterName });
        Assert.Equal(("Light", "Light"), (output.Channel, input.Channel));
        Assert.Equal("Wall", display.Display);
        Assert.Equal("Wall", ((DisplayEventTrigger)eventRule.Trigger).Display);
        Assert.Equal("Music\\boom.wav", play.FileName);
        Assert.Equal(("Spot", "Flash"), (dmx.Target, dmx.Effect));
        Assert.Equal("Socket", shelly.Device);
        Assert.True(changed > 0);
        // With "Opening" as the only known chapter, the check finds no chapter problem, which
        // shows that no chapter reference was missed.
        Assert.DoesNotContain(RuleCheck.Find(rule, new KnownNames { Chapters = KnownNames.Of(["Opening"]) }), f => f.Contains("chapter"));
    }

    [Fact]
    public void Renaming_a_rule_follows_calls_unless_the_old_name_is_still_ambiguous()
    {
        var renamed = new Rule { Name = "Open", ChapterName = "Intro" };
        // Two rules share the name "Open" in different chapters, so a call that gives no chapter
        // cannot tell them apart.
        var other = new Rule { Name = "Open", ChapterName = "Hall" };
        var inChapter = new RunRuleAction { RuleName = "open", ChapterName = "Intro" };
        var bare = new RunRuleAction { RuleName = "Open" };
        var caller = new Rule { Name = "c", Actions = { inChapter, new LoopAction { Actions = { bare } } } };

        // Only the call that names chapter Intro is renamed, matched despite the spelling "open".
        // The bare call stays "Open" because that name still refers to the other rule.
        Assert.Equal(1, RuleRenamer.Rename(new[] { renamed, other, caller }, renamed, "Open", "Unlock"));
        Assert.Equal(("Unlock", "Open"), (inChapter.RuleName, bare.RuleName));

        other.Name = "Elsewhere";
        // Once no other rule is called "Open", the bare call is no longer ambiguous and is
        // renamed; the count is 1 because the chapter call already reads "Unlock".
        Assert.Equal(1, RuleRenamer.Rename(new[] { renamed, other, caller }, renamed, "Open", "Unlock"));
        Assert.Equal("Unlock", bare.RuleName);
    }

    [Fact]
    public void Renaming_a_marker_or_its_option_follows_into_rules_and_panels()
    {
        var condition = new VariableCondition { Variable = "Mode", Value = "open" };
        var set = new SetVariableAction { Variable = "mode", Value = "open" };
        var rule = new Rule { Trigger = new VariableTrigger { Variable = "Mode", Value = "open" }, Conditions = { condition }, Actions = { set } };
        var panels = new PanelSet();
        var marker = new PanelItem { Kind = PanelItemKind.Marker, Name = "Mode" };
        panels.For("Intro").Items.Add(marker);
        panels.ResetList.Actions.Add(new SetVariableAction { Variable = "Mode", Value = "open" });

        // MarkerRefs.In gathers the trigger, the condition and the set action, and all three are
        // renamed, including the lower-case "mode".
        Assert.Equal(3, MarkerRefs.Rename(MarkerRefs.In(rule), "Mode", "State"));
        // On the panel side, the marker item and the reset-list action are renamed.
        Assert.Equal(2, panels.RenameMarker("Mode", "State"));
        // The option value "open" changes in the trigger, the condition and the set action of the
        // marker now called State.
        Assert.Equal(3, MarkerRefs.RenameOption(MarkerRefs.In(rule), "State", "open", "ajar"));
        // Only the reset-list action holds an option value, because the marker item stores just
        // the name; the lower-case "state" still matches.
        Assert.Equal(1, panels.RenameMarkerOption("state", "open", "ajar"));

        Assert.Equal(("State", "ajar", "State"), (condition.Variable, set.Value, marker.Name));
        Assert.Equal("ajar", ((SetVariableAction)panels.ResetList.Actions[0]).Value);
    }
}
