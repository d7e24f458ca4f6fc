using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DaldeTix.Core.Rules;

/// <summary>
/// A trigger is the condition that decides whether a <see cref="Rule"/> executes.
/// </summary>
public abstract class Trigger
{
    public abstract string Kind { get; }

    /// <summary>Does this event count as a trigger?</summary>
    public abstract bool Matches(GameEvent gameEvent, GameState state);

    /// <summary>A sentence for the user.</summary>
    public abstract string Describe();

    /// <summary>
    /// Prime this trigger against the current state without anything firing. Triggers on
    /// *change* — a condition becoming true, a timer reaching a point — must know what was
    /// already true before the first event, or that first event fires them for a change
    /// that never happened.
    /// </summary>
    public virtual void Rearm(GameState state)
    {
    }
}

/// <summary>
/// A trigger with nothing chosen. Never fires.
/// </summary>
public sealed class UnsetTrigger : Trigger
{
    public const string KindName = "unset";

    public override string Kind => KindName;
    public override bool Matches(GameEvent gameEvent, GameState state) => false;
    public override string Describe() => "no trigger chosen";
}

/// <summary>The game has started.</summary>
public sealed class GameStartedTrigger : Trigger
{
    public const string KindName = "game-started";

    public override string Kind => KindName;
    public override bool Matches(GameEvent gameEvent, GameState state) => gameEvent is GameStarted;
    public override string Describe() => "Story starts";
}

/// <summary>The game has stopped.</summary>
public sealed class GameStoppedTrigger : Trigger
{
    public const string KindName = "game-stopped";

    public override string Kind => KindName;
    public override bool Matches(GameEvent gameEvent, GameState state) => gameEvent is GameStopped;
    public override string Describe() => "Story ends";
}

/// <summary>
/// A chapter has begun.
/// </summary>
public sealed class ChapterStartedTrigger : Trigger
{
    public const string KindName = "section-started";

    /// <summary>The chapter meant.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    /// <summary>
    /// Names are compared ignoring case. An empty ChapterName matches only a chapter whose name is
    /// also empty.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is ChapterStarted started
        && string.Equals(started.ChapterName, ChapterName, System.StringComparison.OrdinalIgnoreCase);

    public override string Describe() => string.IsNullOrWhiteSpace(ChapterName)
        ? "this chapter starts"
        : $"chapter \"{ChapterName}\" starts";
}

/// <summary>A chapter has ended.</summary>
public sealed class ChapterFinishedTrigger : Trigger
{
    public const string KindName = "section-finished";

    /// <summary>The chapter meant.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is ChapterFinished finished
        && string.Equals(finished.ChapterName, ChapterName, System.StringComparison.OrdinalIgnoreCase);

    public override string Describe() => string.IsNullOrWhiteSpace(ChapterName)
        ? "this chapter ends"
        : $"chapter \"{ChapterName}\" ends";
}

/// <summary>A named input switched on or off — a button, a sensor.</summary>
public sealed class InputTrigger : Trigger
{
    public const string KindName = "input";

    /// <summary>The name of the input.</summary>
    public string Channel { get; set; } = string.Empty;

    /// <summary>Which way it has to go.</summary>
    public bool ExpectedValue { get; set; } = true;

    public override string Kind => KindName;

    /// <summary>
    /// Fires only for the chosen direction: with ExpectedValue true, switching off does nothing.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is InputChanged changed
        && string.Equals(changed.Channel, Channel, System.StringComparison.OrdinalIgnoreCase)
        && changed.Value == ExpectedValue;

    public override string Describe() => $"{Channel} changes to {(ExpectedValue ? "ON" : "OFF")}";
}

/// <summary>A marker takes a specific text.</summary>
public sealed class MarkerTrigger : Trigger
{
    public const string KindName = "marker";

    public string Marker { get; set; } = string.Empty;
    public string ExpectedValue { get; set; } = string.Empty;

    public override string Kind => KindName;

    /// <summary>
    /// The marker name ignores case but the value does not, so "Open" does not match "open".
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is MarkerChanged changed
        && string.Equals(changed.Marker, Marker, System.StringComparison.OrdinalIgnoreCase)
        && string.Equals(changed.Value, ExpectedValue, System.StringComparison.Ordinal);

    public override string Describe() => $"Marker \"{Marker}\" becomes \"{ExpectedValue}\"";
}

/// <summary>Only ever started by another rule through the "Call a rule" action.</summary>
public sealed class ManualTrigger : Trigger
{
    public const string KindName = "manual";

    public override string Kind => KindName;
    /// <summary>
    /// Never true, so no event starts this rule; it runs only when another rule calls it.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) => false;
    public override string Describe() => "Called by a rule";
}

/// <summary>
/// A rule whose trigger is a button on a control. It never fires because of an event: the rule
/// runs when the user presses its button.
/// </summary>
public sealed class PanelButtonTrigger : Trigger
{
    public const string KindName = "button";

    /// <summary>What to say on the button. When empty, the rule's name is used instead.</summary>
    public string Label { get; set; } = string.Empty;

    /// <summary>Name of the colour on the button.</summary>
    public string Color { get; set; } = "Blue";

    /// <summary>An icon to show on the button, or empty for none.</summary>
    public string Icon { get; set; } = string.Empty;

    /// <summary>
    /// Rules that colour the button depending on the state.
    /// </summary>
    public List<ColorRule> ColorRules { get; set; } = new();

    /// <summary>
    /// A blank label falls back to the rule name, and a set label is shown trimmed.
    /// </summary>
    public string LabelOr(string ruleName) => string.IsNullOrWhiteSpace(Label) ? ruleName : Label.Trim();

    public override string Kind => KindName;

    /// <summary>
    /// Never true, so no event runs the rule; only pressing the button does.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) => false;

    public override string Describe() => string.IsNullOrWhiteSpace(Label)
        ? "button pressed"
        : $"button \"{Label.Trim()}\" pressed";

    /// <summary>
    /// The fixed set offered for Color; the default "Blue" is one of them.
    /// </summary>
    public static IReadOnlyList<string> Colors { get; } = new[] { "Blue", "Green", "Yellow", "Orange", "Red", "Purple", "White", "Grey" };
}

/// <summary>
/// The game has been reset.
/// </summary>
public sealed class GameResetTrigger : Trigger
{
    public const string KindName = "game-reset";

    public override string Kind => KindName;
    public override bool Matches(GameEvent gameEvent, GameState state) => gameEvent is GameReset;
    public override string Describe() => "Reset";
}

/// <summary>DMX problem or DMX back online, depending on <see cref="WhenOk"/>.</summary>
public sealed class DmxHealthTrigger : Trigger
{
    public const string KindName = "dmx-health";

    public bool WhenOk { get; set; }

    public override string Kind => KindName;

    /// <summary>
    /// With WhenOk false it fires on a change to not ok, and with WhenOk true on a change back to
    /// ok.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state) =>
        gameEvent is DmxHealthChanged changed && changed.Ok == WhenOk;

    public override string Describe() =>
        WhenOk ? "DMX works again" : "DMX problem";
}

/// <summary>
/// Every relevant event, but only fires when the <see cref="Condition"/> passes from false to true,
/// not every event after as long as it is still true. This keeps the firing of a condition from
/// depending on how often events arrive.
/// </summary>
public sealed class ConditionTrigger : Trigger
{
    public const string KindName = "condition";

    /// <summary>The rule to use as trigger.</summary>
    public Condition Condition { get; set; } = new AllCondition();

    /// <summary>Whether the condition was met on the last event.</summary>
    private bool _warErfuellt;

    public override string Kind => KindName;

    /// <summary>
    /// Matches updates _warErfuellt, so it must be called exactly once per event. An extra call,
    /// for a check, would use up the switch, and the rule would not fire. The condition is reread
    /// whatever kind of event arrived.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        var jetzt = Condition.IsMet(state);
        // Only on the switch from false to true, not for every event while it stays true.
        var ausgeloest = jetzt && !_warErfuellt;
        _warErfuellt = jetzt;
        return ausgeloest;
    }

    /// <summary>
    /// Remember that the condition is already true: the first event must not fire for a
    /// switch that happened before it.
    /// </summary>
    public override void Rearm(GameState state) => _warErfuellt = Condition.IsMet(state);

    public override string Describe() => Condition.Describe();
}

/// <summary>
/// The remaining time sinks to the point from above — not every tick while it stays below,
/// and not a second time until it has gone back above. The same idea as
/// <see cref="ConditionTrigger"/>.
/// </summary>
public sealed class TimerReachedTrigger : Trigger
{
    public const string KindName = "timer-reached";

    /// <summary>At what point on, stated as how much is still left.</summary>
    public double RemainingSeconds { get; set; } = 300;

    public override string Kind => KindName;

    /// <summary>
    /// With RemainingSeconds 300, ticks at 301 and then 300 fire once, at 300, because the test is
    /// "at most". Ticks at 299 and below stay quiet. If the time is raised above 300 again, the
    /// next drop to 300 fires again.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        if (gameEvent is not TimerTicked)
        {
            return false;
        }

        // Only ticks update the memory. Other events neither fire it nor reset it.
        var jetzt = state.Timer.Remaining.TotalSeconds <= RemainingSeconds;
        // Otherwise a timer that had already reached that time fires on every tick instead of only once.
        if (jetzt && !_ausgeloest)
        {
            _ausgeloest = true;
            return true;
        }

        if (!jetzt)
        {
            _ausgeloest = false;
        }
        return false;
    }

    private bool _ausgeloest;

    /// <summary>
    /// Armed with 250 s left, it stays quiet until the time has gone back above the point.
    /// </summary>
    public override void Rearm(GameState state) =>
        _ausgeloest = state.Timer.Remaining.TotalSeconds <= RemainingSeconds;

    /// <summary>
    /// 300 seconds shows as "00:05:00".
    /// </summary>
    public override string Describe() =>
        $"time remaining reaches {TimeSpan.FromSeconds(RemainingSeconds):hh\\:mm\\:ss}";
}

/// <summary>A timer runs out.</summary>
public sealed class TimerFinishedTrigger : Trigger
{
    public const string KindName = "timer-finished";

    public override string Kind => KindName;

    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        if (gameEvent is not TimerTicked)
        {
            return false;
        }

        // As with ConditionTrigger: only on the rising flank, not on every tick while it has already run out.
        if (state.Timer.HasFinished && !_ausgeloest)
        {
            _ausgeloest = true;
            return true;
        }

        // Cleared once the timer is no longer finished, so a timer that is run again fires once
        // more when it runs out.
        if (!state.Timer.HasFinished)
        {
            _ausgeloest = false;
        }
        return false;
    }

    private bool _ausgeloest;

    /// <summary>
    /// A timer that had already run out when armed does not fire on the next tick.
    /// </summary>
    public override void Rearm(GameState state) => _ausgeloest = state.Timer.HasFinished;

    public override string Describe() => "Time is up";
}

/// <summary>
/// The script has set a marker to a value that fits a comparison.
/// </summary>
public sealed class VariableTrigger : Trigger, IMarkerRef, System.ComponentModel.INotifyPropertyChanged
{
    public const string KindName = "variable-changed";

    private string _variable = string.Empty;
    /// <summary>
    /// The name of the marker the script wrote to. Null is stored as empty.
    /// </summary>
    public string Variable
    {
        get => _variable;
        set
        {
            // Null is turned into empty here, whereas Value keeps its old text when given null.
            if (value == null) value = string.Empty;
            // Notifies only on a real change, so a binding that writes back the same text raises
            // nothing.
            if (_variable == value) return;
            _variable = value;
            Melde(nameof(Variable));
        }
    }

    private Comparison _comparison;
    /// <summary>How to compare the marker to the <see cref="Value"/>.</summary>
    public Comparison Comparison
    {
        get => _comparison;
        set
        {
            if (_comparison == value) return;
            _comparison = value;
            Melde(nameof(Comparison));
        }
    }

    private string _value = string.Empty;
    /// <summary>
    /// What to compare to. What it means depends on the marker: what one holds is text, which does
    /// not say what kind of thing it is. Null is ignored.
    /// </summary>
    public string Value
    {
        get => _value;
        set
        {
            if (value == null) return;
            if (_value == value) return;
            _value = value;
            Melde(nameof(Value));
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

    public override string Kind => KindName;

    /// <summary>
    /// There is no memory of earlier results, so unlike ConditionTrigger this fires on every change
    /// of the marker while the comparison holds.
    /// </summary>
    public override bool Matches(GameEvent gameEvent, GameState state)
    {
        if (gameEvent is not VariableChanged changed)
        {
            return false;
        }

        // The event only selects the marker, ignoring case. The comparison itself is made against
        // the state by VariableCondition.
        if (!string.Equals(changed.Variable, Variable, System.StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // One place decides what a value means, so that this trigger and a VariableCondition
        // cannot disagree about whether four is more than three.
        return new VariableCondition
        {
            Variable = Variable,
            Comparison = Comparison,
            Value = Value,
        }.IsMet(state);
    }

    public override string Describe() =>
        $"Marker \"{Variable}\" {Condition.DescribeComparison(Comparison)} \"{Value}\"";
}

/// <summary>
/// Defines a marker: its name, its type, its default value and, depending on the type, its
/// limits or its options.
/// </summary>
public sealed class VariableDefinition : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// The number of decimal places a number that allows decimals is rounded to.
    /// </summary>
    public const int Nachkommastellen = 6;

    private string _name = string.Empty;
    /// <summary>
    /// What the marker is called. Null is stored as empty.
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            if (value == null) value = string.Empty;
            if (_name == value) return;
            _name = value;
            Melde(nameof(Name));
        }
    }

    /// <summary>
    /// The kind of value.
    /// </summary>
    public VariableType Type
    {
        get => _type;
        set
        {
            // Changing the type does not tidy the default; Tidy has to be called for the default
            // to fit the new type.
            if (_type == value) return;
            _type = value;
            Melde(nameof(Type));
        }
    }

    private string _defaultValue = string.Empty;
    /// <summary>
    /// What the marker holds until something sets it. Null is stored as empty.
    /// </summary>
    public string DefaultValue
    {
        get => _defaultValue;
        set
        {
            if (value == null) value = string.Empty;
            if (_defaultValue == value) return;
            _defaultValue = value;
            // DefaultIsOn is read from this value, so it changes with it.
            Melde(nameof(DefaultValue));
            Melde(nameof(DefaultIsOn));
        }
    }

    public string ChapterName { get; set; } = string.Empty;

    /// <summary>
    /// Range of a <see cref="VariableType.Number"/> marker, and whether it takes decimals.
    /// Infinite when nothing is stated.
    /// </summary>
    public double Minimum { get; set; } = double.NegativeInfinity;
    /// <summary>
    /// Minimum, Maximum and AllowDecimals raise no change notification.
    /// </summary>
    public double Maximum { get; set; } = double.PositiveInfinity;
    public bool AllowDecimals { get; set; } = false;

    /// <summary>
    /// The answers an <see cref="VariableType.Option"/> marker can hold, in the order the story
    /// means them.
    /// </summary>
    public List<string> Options { get; set; } = new();
    /// <summary>Call when the options list has changed, so the interface refreshes the picker and the default is tidied.</summary>
    public void OptionsChanged()
    {
        // Options is a plain list that notifies nothing itself, so whoever edits it must call this
        // afterwards.
        Melde(nameof(OptionList));
        Tidy();
        // What counts as the default depends on what the options now are.
        Melde(nameof(DefaultValue));
    }

    /// <summary>
    /// The default of an On/Off marker as a switch.
    /// </summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public bool DefaultIsOn
    {
        // Any text IsTruthy does not accept reads as off, "yes" included. Setting writes "ON" or
        // "OFF".
        get => IsTruthy(DefaultValue);
        set => DefaultValue = value ? "ON" : "OFF";
    }

    /// <summary>The options as a plain list, which is what a bound DropDown reads.</summary>
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public IReadOnlyList<string> OptionList => Options.ToArray();

    /// <summary>Holds the default value into what the kind <i>is</i>, and into what the options offer.</summary>
    public bool Tidy()
    {
        // Number: an unreadable default becomes "0", and Normalize then applies rounding and
        // limits, so with Minimum 5 it ends as "5". OnOff: anything but a truthy word becomes
        // "OFF". Option: the default is kept if it is still an option, otherwise the first option
        // is used, otherwise empty.
        var tidy = Type switch
        {
            VariableType.Number => Normalize(TryParseNumber(DefaultValue, out var d) ? DefaultValue : "0"),
            VariableType.OnOff => IsTruthy(DefaultValue) ? "ON" : "OFF",
            VariableType.Option =>
                // The default is no longer one of the options.
                Options.FirstOrDefault(o => string.Equals(o, DefaultValue, System.StringComparison.Ordinal))
                ?? Options.FirstOrDefault()
                ?? string.Empty,
            _ => DefaultValue,
        };
        // Returns whether anything changed. Assigning through the property raises the
        // notifications.
        if (string.Equals(tidy, DefaultValue, System.StringComparison.Ordinal)) return false;
        DefaultValue = tidy;
        return true;
    }

    /// <summary>
    /// Holds a value into what this kind of marker <i>is</i>: a number between its limits, rounded
    /// as it allows; ON or OFF for a switch; the option it names, or the default when it names none.
    /// </summary>
    public string Normalize(string? value)
    {
        switch (Type)
        {
            case VariableType.Number:
                // A value that does not read as a number falls back to the default. If that fails
                // too, TryParseNumber has left 0.
                if (!TryParseNumber(value, out var number)) TryParseNumber(DefaultValue, out number);
                // With decimals, 1.23456789 becomes 1.234568. Without decimals, 2.5 becomes 3 and
                // −2.5 becomes −3, because midpoints round away from zero.
                number = AllowDecimals
                    ? System.Math.Round(number, Nachkommastellen, System.MidpointRounding.AwayFromZero)
                    : System.Math.Round(number, System.MidpointRounding.AwayFromZero);
                // Minimum 1 and Maximum 10 turn "12,7" without decimals into 13, then into 10.
                // Math.Clamp throws when Minimum is above Maximum, so the limits must be kept in
                // order.
                number = System.Math.Clamp(number, Minimum, Maximum);
                // Invariant culture, so the stored text always uses a point: "2,5" comes back as
                // "2.5".
                return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            case VariableType.OnOff:
                return IsTruthy(value) ? "ON" : "OFF";
            case VariableType.Option:
                // Tried in order: the value itself, then the default if it is an option, then the
                // first option. With no options the result is empty.
                return Options.FirstOrDefault(o => string.Equals(o, value, System.StringComparison.Ordinal))
                    ?? Options.FirstOrDefault(o => string.Equals(o, DefaultValue, System.StringComparison.Ordinal))
                    ?? Options.FirstOrDefault()
                    ?? string.Empty;
            default:
                // Text keeps the value as given, and null becomes empty.
                return value ?? string.Empty;
        }
    }

    /// <summary>Reads a number, taking a comma as the decimal point.</summary>
    public static bool TryParseNumber(string? value, out double result) =>
        double.TryParse(
            (value ?? string.Empty).Trim().Replace(',', '.'),
            System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture,
            out result);

    /// <summary>
    /// An On/Off marker may be decided by a script in any of these ways, and is one thing
    /// however it was said.
    /// </summary>
    public static bool IsTruthy(string? value) =>
        value is not null
        && (value.Equals("AN", System.StringComparison.OrdinalIgnoreCase)
            || value.Equals("an", System.StringComparison.OrdinalIgnoreCase)
            || value.Equals("true", System.StringComparison.OrdinalIgnoreCase)
            || value.Equals("on", System.StringComparison.OrdinalIgnoreCase)
            || value == "1");

    /// <summary>The opposite of <see cref="IsTruthy"/>.</summary>
    public static bool IsFalsy(string? value) =>
        value is not null
        && (value.Equals("AUS", System.StringComparison.OrdinalIgnoreCase)
            || value.Equals("false", System.StringComparison.OrdinalIgnoreCase)
            || value.Equals("off", System.StringComparison.OrdinalIgnoreCase)
            || value == "0");

    /// <summary>What the Type column says, with a Number's limits stated.</summary>
    public string DescribeType() => Type switch
    {
        VariableType.Text => "Text",
        VariableType.Number => Minimum > double.NegativeInfinity || Maximum < double.PositiveInfinity
            ? $"Number ({Fmt(Minimum)} to {Fmt(Maximum)})"
            : "Number",
        VariableType.OnOff => "On/Off",
        VariableType.Option => "Option (" + string.Join(", ", Options) + ")",
        _ => Type.ToString(),
    };

    /// <summary>
    /// A limit that is not set prints as "∞" or "-∞", as in "Number (1 to ∞)" when only Minimum is 1.
    /// </summary>
    private static string Fmt(double d) => double.IsInfinity(d)
        ? (d < 0 ? "-∞" : "∞")
        : d.ToString(System.Globalization.CultureInfo.InvariantCulture);

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

    private VariableType _type;
}
