/*
 * Checks how engine ticks drive the game timer, the timer-reached and timer-finished triggers, and
 * the automatic restore of held outputs. It also checks how variable and marker actions raise
 * change events that feed triggers and conditions. TickAsync advances time by the span it is
 * given, and Recorder captures the resulting output calls and log lines.
 */
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

public class TimerAndVariableTests
{
    /// <summary>
    /// Each helper rule sets its channel, and the recorded calls show True, so a SetOutputAction
    /// left at its default switches on.
    /// </summary>
    private static Rule R(Trigger trigger, string channel) =>
        new() { Name = channel, Trigger = trigger, Actions = { new SetOutputAction { Channel = channel } } };

    [Fact]
    public async Task Ticks_fire_timer_reached_once_per_crossing_and_timer_finished_once()
    {
        var (engine, rec) = Recorder.Engine();
        // A one-minute countdown; with RunsPastEnd false it stops at zero.
        new TimerSettings { DurationMinutes = 1, CountDown = true }.ApplyTo(engine.State.Timer);
        engine.State.Timer.RunsPastEnd = false;
        engine.Rules.Add(R(new TimerReachedTrigger { RemainingSeconds = 30 }, "Warn"));
        engine.Rules.Add(R(new TimerFinishedTrigger(), "End"));
        await engine.StartGameAsync();

        await engine.TickAsync(TimeSpan.FromSeconds(0.5));
        // After 0.5 s and 29.5 s exactly 30 s remain, so Warn fires; the next tick to 29 s does
        // not fire it again.
        await engine.TickAsync(TimeSpan.FromSeconds(29.5));
        await engine.TickAsync(TimeSpan.FromSeconds(1));
        Assert.Equal(new[] { "out Warn True" }, rec.Calls);

        // Adding 10 s lifts 29 s back to 39 s. The ticks of 5 s and 10 s bring it to 34 s and then
        // 24 s, crossing 30 s again, so Warn fires a second time.
        engine.State.Timer.AddTime(TimeSpan.FromSeconds(10));
        await engine.TickAsync(TimeSpan.FromSeconds(5));
        await engine.TickAsync(TimeSpan.FromSeconds(10));
        // The countdown shows 0 for its last second, so the tick that runs it out changes no
        // shown second; it still has to reach the timer-finished rule.
        await engine.TickAsync(TimeSpan.FromSeconds(23.5));
        // The 23.5 s tick leaves 0.5 s; this tick runs the timer out and fires End, and the last
        // tick does nothing more because the timer has stopped.
        await engine.TickAsync(TimeSpan.FromSeconds(1));
        await engine.TickAsync(TimeSpan.FromSeconds(1));

        Assert.Equal(new[] { "out Warn True", "out Warn True", "out End True" }, rec.Calls);
        Assert.False(engine.State.Timer.IsRunning);
        Assert.Equal("00:00:00", engine.State.Timer.DisplayText);

        // A countdown that runs on past the end reaches the rule on the tick that crosses it too.
        var (weiter, rec2) = Recorder.Engine();
        // This timer runs past the end by default; 59.5 s then 0.6 s crosses zero to -0.1 s, End
        // fires once, and the timer keeps running.
        new TimerSettings { DurationMinutes = 1, CountDown = true }.ApplyTo(weiter.State.Timer);
        weiter.Rules.Add(R(new TimerFinishedTrigger(), "End"));
        await weiter.StartGameAsync();
        await weiter.TickAsync(TimeSpan.FromSeconds(59.5));
        await weiter.TickAsync(TimeSpan.FromSeconds(0.6));
        Assert.Equal(new[] { "out End True" }, rec2.Calls);
        Assert.True(weiter.State.Timer.IsRunning);
    }

    [Fact]
    public async Task Timer_actions_work_only_in_a_live_game_and_ticks_restore_held_outputs()
    {
        var (engine, rec) = Recorder.Engine();
        engine.State.OutputSettings.Settings.Add(new OutputSetting { Name = "Buzzer", RestoreAutomatically = true, RestoreAfterMilliseconds = 1500 });
        engine.Rules.Add(new Rule
        {
            Name = "T",
            Trigger = new InputTrigger { Channel = "T" },
            Actions = { new TimerAction { Operation = TimerOperation.Set, Seconds = 90 }, new SetOutputAction { Channel = "Buzzer" } },
        });

        // Before the game starts, the Timer action is skipped with a log line.
        await engine.RaiseAsync(new InputChanged("T", true));
        Assert.Contains(rec.Log, l => l.StartsWith("Timer: skipped"));

        // The timer is told not to start with the game, so it is not running when the game starts.
        engine.State.Timer.StartWithGame = false;
        await engine.StartGameAsync();
        await engine.RaiseAsync(new InputChanged("T", true));
        Assert.Equal(TimeSpan.FromSeconds(90), engine.State.Timer.Remaining);

        // The Buzzer holds for 1500 ms: after 1000 ms it is still on, and after 2000 ms it is
        // switched off through the controller with a log line.
        await engine.TickAsync(TimeSpan.FromSeconds(1));
        Assert.True(engine.State.GetOutput("Buzzer"));
        await engine.TickAsync(TimeSpan.FromSeconds(1));
        Assert.False(engine.State.GetOutput("Buzzer"));
        Assert.Equal("out Buzzer False", rec.Calls[^1]);
        Assert.Contains("Buzzer back to OFF (automatic)", rec.Log);
    }

    [Fact]
    public async Task Set_and_subtract_raise_variable_changed_and_feed_triggers_and_conditions()
    {
        var (engine, rec) = Recorder.Engine();
        // Score is a number starting at 10, and Lock is an on/off variable.
        engine.State.Variables.Definitions.Add(new VariableDefinition { Name = "Score", Type = VariableType.Number, DefaultValue = "10" });
        engine.State.Variables.Definitions.Add(new VariableDefinition { Name = "Lock", Type = VariableType.OnOff });
        engine.Rules.Add(new Rule
        {
            Name = "Hit",
            Trigger = new InputTrigger { Channel = "Hit" },
            Actions =
            {
                new SetVariableAction { Variable = "Score", Operation = VariableOperation.Subtract, Value = "3" },
                new SetVariableAction { Variable = "Lock", Operation = VariableOperation.Subtract, Value = "1" },
                new SetVariableAction { Variable = "Lock", Value = "an" },
            },
        });
        // The trigger spells the variable "score" and still matches Score; the value 10 - 3 = 7
        // meets "less or equal 7", so Low fires.
        engine.Rules.Add(R(new VariableTrigger { Variable = "score", Comparison = Comparison.LessOrEqual, Value = "7" }, "Low"));
        engine.Rules.Add(R(new VariableTrigger { Variable = "Lock", Value = "on" }, "Locked"));
        var check = R(new InputTrigger { Channel = "Check" }, "Seven");
        // The condition compares the value as a number, so a stored 7 equals "7.0".
        check.Conditions.Add(new VariableCondition { Variable = "Score", Comparison = Comparison.Equals, Value = "7.0" });
        engine.Rules.Add(check);

        // The first Check sees a Score of 10 and does nothing; after Hit, the second Check sees 7
        // and sets Seven.
        await engine.RaiseAsync(new InputChanged("Check", true));
        await engine.RaiseAsync(new InputChanged("Hit", true));
        await engine.RaiseAsync(new InputChanged("Check", true));
        // The value "an" is stored as "ON", which also meets the Lock trigger expecting "on".
        Assert.Equal("ON", engine.State.Variables.Get("Lock"));
        engine.State.Variables.ResetToDefaults();
        // After ResetToDefaults, Score is 10 again, so this Check adds no call.
        await engine.RaiseAsync(new InputChanged("Check", true));

        Assert.Equal(new[] { "out Low True", "out Locked True", "out Seven True" }, rec.Calls);
    }

    [Fact]
    public async Task Marker_set_raises_marker_changed_and_compares_the_value_exactly()
    {
        var (engine, rec) = Recorder.Engine();
        // The marker is set to "open" and then to "Open"; the trigger spells the marker "mode".
        engine.Rules.Add(new Rule { Name = "Set", Trigger = new InputTrigger { Channel = "S" }, Actions = { new SetMarkerAction { Marker = "Mode", Value = "open" }, new SetMarkerAction { Marker = "Mode", Value = "Open" } } });
        engine.Rules.Add(R(new MarkerTrigger { Marker = "mode", ExpectedValue = "Open" }, "Opened"));

        await engine.RaiseAsync(new InputChanged("S", true));

        // Only the second set fires the trigger: marker names match without regard to case, but
        // the value must match exactly.
        Assert.Equal(new[] { "out Opened True" }, rec.Calls);
        Assert.Equal("Open", engine.State.GetMarker("MODE"));
    }
}
