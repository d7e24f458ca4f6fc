using System;

namespace DaldeTix.Core.Rules;

/// <summary>Zündet, wenn das Spiel zurückgesetzt wird.</summary>
public sealed class GameResetTrigger : Trigger
{
    public const string KindName = "game-reset";

    public override string Kind => KindName;

    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is GameReset;

    public override string Describe() => "Reset";
}

/// <summary>
/// Zündet, wenn das DMX-Gerät ausfällt oder wieder da ist.
/// </summary>
public sealed class DmxHealthTrigger : Trigger
{
    public const string KindName = "dmx-health";

    /// <summary>true: Gerät ist (wieder) da. false: es ist ausgefallen.</summary>
    public bool WhenOk { get; set; }

    public override string Kind => KindName;

    /// <summary>
    /// Fires on every health event whose state equals WhenOk, so repeated identical reports fire
    /// repeatedly.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is DmxHealthChanged changed && changed.Ok == WhenOk;

    public override string Describe() => WhenOk ? "DMX works again" : "DMX problem";
}

/// <summary>
/// Zündet, wenn eine Bedingung erfüllt wird. Erneut erst, nachdem sie
/// zwischendurch nicht mehr erfüllt war.
/// </summary>
public sealed class ConditionTrigger : Trigger
{
    public const string KindName = "condition";

    public Condition Condition { get; set; } = new AllCondition();

    public override string Kind => KindName;

    private bool _warErfuellt;

    /// <summary>
    /// Edge-triggered: fires only on the change from unmet to met, so a condition that stays true
    /// fires once.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        var istErfuellt = Condition.IsMet(state);
        var loest = istErfuellt && !_warErfuellt;
        // The flag is updated on every event, met or not, so any event that sees the condition
        // unmet re-arms it.
        _warErfuellt = istErfuellt;
        return loest;
    }

    /// <summary>
    /// Syncs the flag to the current state, so a condition that is already met does not fire right
    /// after rearming.
    /// </summary>
    public override void Rearm(GameState state) => _warErfuellt = Condition.IsMet(state);

    public override string Describe() => Condition.Describe();
}

/// <summary>
/// Zündet, wenn die Restzeit eine Schwelle erreicht. Erneut erst, nachdem
/// die Restzeit wieder über der Schwelle lag.
/// </summary>
public sealed class TimerReachedTrigger : Trigger
{
    public const string KindName = "timer-reached";

    /// <summary>Restzeit in Sekunden, ab der er zündet.</summary>
    public double RemainingSeconds { get; set; } = 300;

    public override string Kind => KindName;

    private bool _ausgeloest;

    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        // Only timer ticks are evaluated; other events leave the latch untouched.
        if (gameEvent is not TimerTicked)
            return false;

        // Threshold is inclusive: with 300, a tick at 300 s remaining fires, and so does a first
        // tick at 120 s.
        var erreicht = state.Timer.Remaining.TotalSeconds <= RemainingSeconds;

        if (erreicht && !_ausgeloest)
        {
            _ausgeloest = true;
            return true;
        }

        // The latch clears only once remaining time is back above the threshold, e.g. after the
        // timer is reset or extended.
        if (!erreicht)
            _ausgeloest = false;

        return false;
    }

    /// <summary>
    /// If the timer is already at or below the threshold when rearmed, it will not fire until it
    /// has risen above it again.
    /// </summary>
    public override void Rearm(GameState state) =>
        _ausgeloest = state.Timer.Remaining.TotalSeconds <= RemainingSeconds;

    public override string Describe() =>
        $@"time remaining reaches {TimeSpan.FromSeconds(RemainingSeconds):hh\:mm\:ss}";
}

/// <summary>Zündet, wenn der Timer abgelaufen ist – genau einmal pro Countdown.</summary>
public sealed class TimerFinishedTrigger : Trigger
{
    public const string KindName = "timer-finished";

    public override string Kind => KindName;

    private bool _ausgeloest;

    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        if (gameEvent is not TimerTicked)
            return false;

        // The latch makes it fire once per countdown even though later ticks still report
        // finished.
        if (state.Timer.HasFinished && !_ausgeloest)
        {
            _ausgeloest = true;
            return true;
        }

        if (!state.Timer.HasFinished)
            _ausgeloest = false;

        return false;
    }

    /// <summary>
    /// Rearming while the timer is finished suppresses firing until a new countdown starts.
    /// </summary>
    public override void Rearm(GameState state) => _ausgeloest = state.Timer.HasFinished;

    public override string Describe() => "Time is up";
}

/// <summary>
/// Zündet, wenn sich die Spielvariable ändert und sie danach den Vergleich erfüllt.
/// </summary>
public sealed class VariableTrigger : Trigger
{
    public const string KindName = "variable-changed";

    public string Variable { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
    public Comparison Comparison { get; set; }

    public override string Kind => KindName;

    /// <summary>
    /// Only changes to this variable count; the name comparison ignores case.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        if (gameEvent is not VariableChanged changed
            || !string.Equals(changed.Variable, Variable, StringComparison.OrdinalIgnoreCase))
            return false;

        // Es wird nur ausgelöst, wenn NACH der Änderung die Bedingung gilt – mit dem
        // Wert, der wirklich dringestanden hat.
        var condition = new VariableCondition
        {
            Variable = Variable,
            Comparison = Comparison,
            Value = Value,
        };
        // Checks the stored, normalized value in state, not the raw value the event carried.
        return condition.IsMet(state);
    }

    public override string Describe() =>
        $"Marker \"{Variable}\" {Condition.DescribeComparison(Comparison)} \"{Value}\"";
}
