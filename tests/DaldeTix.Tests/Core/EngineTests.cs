/*
 * Tests the rule engine through Recorder.Engine, which gives an engine and a recorder of the
 * controller calls and log lines it produced. Each test adds rules, raises events with RaiseAsync
 * and compares the recorded calls in exact order. The tests cover which rules an event selects,
 * the flow actions, how errors and runaway rule calls are contained, and which panel buttons can
 * be pressed.
 */
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class EngineTests
{
    /// <summary>
    /// Builds an input-triggered rule in the given chapter; other tests pass an empty chapter name.
    /// </summary>
    private static Rule OnInput(string channel, string chapter, params RuleAction[] actions) => new()
    {
        Name = "on " + channel,
        ChapterName = chapter,
        Trigger = new InputTrigger { Channel = channel },
        Actions = actions.ToList(),
    };

    [Fact]
    public async Task Event_runs_matching_active_rules_and_their_actions_reach_every_controller_in_order()
    {
        // The string arguments are what these tests use as chapter names.
        var (engine, rec) = Recorder.Engine("Intro", "Hall");
        engine.State.Variables.Definitions.Add(new VariableDefinition { Name = "Score", Type = VariableType.Number });
        engine.Rules.Add(OnInput("Door", "Intro",
            new SetOutputAction { Channel = "Lamp", Value = true },
            new UpdateAnalogOutputAction { Channel = "Dim", Percent = 140 },
            new SetVariableAction { Variable = "Score", Operation = VariableOperation.Set, Value = "3" },
            new PlayAudioAction { FileName = "boom.wav", Volume = 0.5 },
            new DmxSetLevelAction { Target = "Wash", Percent = 60 },
            new ShellyAction { Device = "Plug", Output = "switch:0", Command = ShellyCommandKind.Toggle },
            new DisplayAction { Display = "Screen", Command = DisplayCommandKind.Video, File = "clip.mp4", Sound = DisplaySoundTarget.Local },
            new LogAction { Message = "done" },
            new SendHintAction { Text = "look up" }));
        // Four rules follow that the expected calls must not show: a disabled one, one in Hall,
        // one on a different input, and one with a condition on Lamp. Lamp is still on at the end,
        // yet "out Unmet" is not expected.
        var disabled = OnInput("Door", "Intro", new SetOutputAction { Channel = "Disabled" });
        disabled.IsEnabled = false;
        engine.Rules.Add(disabled);
        engine.Rules.Add(OnInput("Door", "Hall", new SetOutputAction { Channel = "OtherChapter" }));
        engine.Rules.Add(OnInput("Window", "Intro", new SetOutputAction { Channel = "OtherTrigger" }));
        var unmet = OnInput("Door", "", new SetOutputAction { Channel = "Unmet" });
        unmet.Conditions.Add(new OutputCondition { Channel = "Lamp", ExpectedValue = true });
        engine.Rules.Add(unmet);

        await engine.StartGameAsync();
        await engine.GoToChapterAsync("Intro");
        await engine.RaiseAsync(new InputChanged("Door", true));

        // Percent 140 is recorded as 100. The local-sound video adds a "play clip.mp4 1 False"
        // call before its display call. The hint shows up as a display call with an empty display
        // name. Variables and log lines produce no call and are checked separately below.
        Assert.Equal(new[]
        {
            "out Lamp True", "level Dim 100", "play boom.wav 0.5 False", "dmx level Wash 60",
            "shelly Plug switch:0 Toggle 100", "play clip.mp4 1 False", "display Screen Video clip.mp4 muted=True",
            "display  Message hint=look up muted=False",
        }, rec.Calls);
        Assert.Contains("done", rec.Log);
        Assert.True(engine.State.GetOutput("Lamp"));
        Assert.Equal("3", engine.State.Variables.Get("Score"));
    }

    [Fact]
    public async Task If_loops_waits_and_run_rule_run_in_order()
    {
        var (engine, rec) = Recorder.Engine();
        engine.State.Variables.Definitions.Add(new VariableDefinition { Name = "n", Type = VariableType.Number });
        engine.Rules.Add(new Rule { Name = "Helper", Trigger = new ManualTrigger(), Actions = { new SetOutputAction { Channel = "Helper" } } });
        var branch = new IfAction
        {
            Condition = new InputCondition { Channel = "Btn", ExpectedValue = false },
            Then = { new SetOutputAction { Channel = "Then" } },
            Otherwise = { new SetOutputAction { Channel = "Else" }, new WaitAction { Seconds = 0.02 } },
        };
        var rule = OnInput("Btn", "", branch,
            new LoopAction { Count = 3, Actions = { new PlayAudioAction { FileName = "tick" } } },
            new LoopAction
            {
                Mode = LoopMode.While,
                Condition = new VariableCondition { Variable = "n", Comparison = Comparison.Less, Value = "2" },
                Actions = { new SetVariableAction { Variable = "n", Operation = VariableOperation.Increment, Value = "1" } },
            },
            new WaitAction { Seconds = 0.02 },
            new RunRuleAction { RuleName = "helper" },
            new StopAudioAction());
        engine.Rules.Add(rule);

        // Btn goes true while the branch expects false, so only the Otherwise path runs. The While
        // loop raises n from 0 to 1 to 2 and stops, which gives the n == 2 below. "helper" still
        // finds "Helper", and the expected list contains no "Late" call.
        var run = engine.RaiseAsync(new InputChanged("Btn", true));
        // Edits made while the rule waits apply from its next run on.
        branch.Otherwise.Add(new SetOutputAction { Channel = "Late" });
        rule.Actions.Add(new SetOutputAction { Channel = "Late" });
        // Awaited only after the edits, so they land while the rule is still waiting.
        await run;

        Assert.Equal(new[] { "out Else True", "play tick 1 False", "play tick 1 False", "play tick 1 False", "out Helper True", "stop all" }, rec.Calls);
        Assert.Equal(2, engine.State.Variables.GetNumber("n"));
    }

    [Fact]
    public async Task Errors_loops_of_rules_and_unmet_explicit_calls_are_logged_and_do_not_stop_the_rest()
    {
        var (engine, rec) = Recorder.Engine();
        // Minimum above Maximum makes the clamp in Normalize throw.
        engine.State.Variables.Definitions.Add(new VariableDefinition { Name = "Bad", Type = VariableType.Number, Minimum = 10, Maximum = 1 });
        // Setting Bad throws, yet "out After True" is expected, so the error is logged and the
        // following action still runs.
        engine.Rules.Add(OnInput("A", "",
            new SetVariableAction { Variable = "Bad", Value = "5" },
            new SetOutputAction { Channel = "After" }));
        // Calls itself until the engine stops it with the depth message.
        engine.Rules.Add(new Rule { Name = "Self", Trigger = new ManualTrigger(), Actions = { new RunRuleAction { RuleName = "Self" } } });
        // The condition names only the channel, and it fails because Key is never set. The log
        // line spells it out as "Key is ON".
        engine.Rules.Add(new Rule { Name = "Guarded", Trigger = new ManualTrigger(), Conditions = { new InputCondition { Channel = "Key" } }, Actions = { new SetOutputAction { Channel = "Guarded" } } });

        await engine.RaiseAsync(new InputChanged("A", true));
        await engine.RaiseAsync(new RuleInvoked("Self"));
        await engine.RaiseAsync(new RuleInvoked("Guarded"));

        Assert.Equal(new[] { "out After True" }, rec.Calls);
        Assert.Contains(rec.Log, l => l.StartsWith("Error in rule \"on A\""));
        Assert.Contains(rec.Log, l => l.StartsWith("Stopped: rules call each other too deeply"));
        Assert.Contains(rec.Log, l => l.StartsWith("Rule \"Guarded\" not run - condition not met: Key is ON"));
    }

    [Fact]
    public async Task A_pressed_button_runs_only_its_own_rule_and_global_buttons_work_outside_the_game()
    {
        var (engine, rec) = Recorder.Engine("Intro");
        var global = new Rule { Name = "Lights", ChapterName = "Global", Trigger = new PanelButtonTrigger(), Actions = { new SetOutputAction { Channel = "Global" } } };
        var intro = new Rule { Name = "Hint", ChapterName = "Intro", Trigger = new PanelButtonTrigger(), Actions = { new SetOutputAction { Channel = "Intro" } } };
        engine.Rules.AddRange(new[] { global, intro });

        // The Global button can be pressed even though no game was started, while the Intro button
        // cannot because nothing has moved to that chapter.
        Assert.True(engine.CanPress(global));
        Assert.False(engine.CanPress(intro));
        await engine.RaiseAsync(new ButtonPressed(global));
        await engine.RaiseAsync(new ButtonPressed(intro));

        Assert.Equal(new[] { "out Global True" }, rec.Calls);
    }
}
