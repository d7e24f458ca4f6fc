/*
 * Defines the condition tree that rules and colour rules test against the current game state. Each
 * concrete condition reports a kind string, answers IsMet for a GameState and renders itself as
 * text through Describe. All, Any and Not combine other conditions into nested trees. The base
 * class supplies shared comparison helpers: text is compared as numbers when both sides parse, and
 * ordinally otherwise. VariableCondition also raises PropertyChanged on real edits so that
 * dependants can re-check it.
 */
using System.ComponentModel;

namespace DaldeTix.Core.Rules;

public abstract class Condition
{
    /// <summary>
    /// Each subclass returns its KindName constant, the string that identifies the condition type.
    /// </summary>
    public abstract string Kind { get; }
    public abstract bool IsMet(GameState state);
    public abstract string Describe();

    /// <summary>
    /// Example: "10" against "9" with Greater parses both sides and returns true. "10a" against "9"
    /// falls back to ordinal order, where '1' sorts before '9', so Greater is false.
    /// </summary>
    protected static bool CompareText(string links, Comparison how, string rechts)
    {
        if (VariableDefinition.TryParseNumber(links, out double a) &&
            VariableDefinition.TryParseNumber(rechts, out double b))
            return CompareNumber(a, how, b);
        bool equal = string.Equals(links, rechts, StringComparison.Ordinal);
        return how switch
        {
            Comparison.Equals => equal,
            Comparison.NotEquals => !equal,
            _ => string.Compare(links, rechts, StringComparison.Ordinal) is var order && how switch
            {
                Comparison.Greater => order > 0,
                Comparison.GreaterOrEqual => order >= 0,
                Comparison.Less => order < 0,
                Comparison.LessOrEqual => order <= 0,
                _ => false,
            },
        };
    }

    /// <summary>
    /// Equality allows a 1e-9 tolerance, so values that differ only by rounding count as equal,
    /// e.g. 0.1 + 0.2 equals 0.3. The ordering cases compare exactly.
    /// </summary>
    protected static bool CompareNumber(double a, Comparison how, double b) => how switch
    {
        Comparison.Equals => Math.Abs(a - b) < 1e-9,
        Comparison.NotEquals => Math.Abs(a - b) >= 1e-9,
        Comparison.Greater => a > b,
        Comparison.GreaterOrEqual => a >= b,
        Comparison.Less => a < b,
        Comparison.LessOrEqual => a <= b,
        _ => false,
    };

    /// <summary>
    /// Enum values not listed fall back to their ToString text.
    /// </summary>
    public static string DescribeComparison(Comparison c) => c switch
    {
        Comparison.Equals => "is",
        Comparison.NotEquals => "is not",
        Comparison.Greater => ">",
        Comparison.GreaterOrEqual => "≥",
        Comparison.Less => "<",
        Comparison.LessOrEqual => "≤",
        _ => c.ToString(),
    };
}

/// <summary>True when a physical channel is ON (or OFF).</summary>
public sealed class InputCondition : Condition
{
    public const string KindName = "input-is";
    public override string Kind => KindName;
    public string Channel { get; set; } = string.Empty;
    public bool ExpectedValue { get; set; } = true;
    public override bool IsMet(GameState state) => state.GetInput(Channel) == ExpectedValue;
    public override string Describe() => $"{Channel} is {(ExpectedValue ? "ON" : "OFF")}";
}

/// <summary>True when an output (light/relay) is currently ON (or OFF).</summary>
public sealed class OutputCondition : Condition
{
    public const string KindName = "output-is";
    public override string Kind => KindName;
    public string Channel { get; set; } = string.Empty;
    public bool ExpectedValue { get; set; } = true;
    public override bool IsMet(GameState state) => state.GetOutput(Channel) == ExpectedValue;
    public override string Describe() => $"{Channel} is {(ExpectedValue ? "ON" : "OFF")}";
}

/// <summary>True when a named game variable satisfies the comparison.</summary>
public sealed class VariableCondition : Condition, IMarkerRef, INotifyPropertyChanged
{
    public const string KindName = "variable-is";

    private string _variable = string.Empty;
    public string Variable
    {
        get => _variable;
        // Null is stored as empty, and the event fires only when the stored value really changes.
        set { if (value == null) value = string.Empty; if (_variable == value) return; _variable = value; Melde(nameof(Variable)); }
    }

    private Comparison _comparison = Comparison.Equals;
    public Comparison Comparison
    {
        get => _comparison;
        set { if (_comparison == value) return; _comparison = value; Melde(nameof(Comparison)); }
    }

    private string _value = string.Empty;
    public string Value
    {
        get => _value;
        // Unlike Variable, a null here is ignored and the previous value is kept.
        set { if (value == null || _value == value) return; _value = value; Melde(nameof(Value)); }
    }

    /// <summary>Raised when the referenced marker, the comparison, or the value changes,
    /// so rules and colour rules that rely on this condition can re-check it.</summary>
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged with the changed property's name; with no subscribers nothing
    /// happens.
    /// </summary>
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    public override string Kind => KindName;

    public override bool IsMet(GameState state)
    {
        // Reads the current text value and, separately, the variable's definition, which decides
        // how the comparison is done.
        string current = state.Variables.Get(Variable);
        var definition = state.Variables.Find(Variable);
        // Only Equals and NotEquals take the truth-value path. Ordered comparisons on ON/OFF
        // variables, and any variable without a definition, go through CompareText.
        if (definition != null && definition.Type == VariableType.OnOff
            && (Comparison == Comparison.Equals || Comparison == Comparison.NotEquals))
        {
            // ON/OFF variables are compared by their truth value.
            bool links = VariableDefinition.IsTruthy(current);
            bool rechts = VariableDefinition.IsTruthy(Value);
            bool same = links == rechts;
            return Comparison == Comparison.Equals ? same : !same;
        }
        return CompareText(current, Comparison, Value);
    }

    public override string Describe() =>
        $"Marker \"{Variable}\" {DescribeComparison(Comparison)} \"{Value}\"";
}

/// <summary>True when the remaining time satisfies the comparison.</summary>
public sealed class TimerCondition : Condition
{
    public const string KindName = "timer-is";
    public override string Kind => KindName;

    /// <summary>Defaults to <see cref="Comparison.LessOrEqual"/>.</summary>
    public Comparison Comparison { get; set; } = Comparison.LessOrEqual;
    public double Seconds { get; set; }
    /// <summary>
    /// With the default LessOrEqual and Seconds = 60, the condition holds from the moment 60
    /// seconds or less remain.
    /// </summary>
    public override bool IsMet(GameState state) =>
        CompareNumber(state.Timer.Remaining.TotalSeconds, Comparison, Seconds);
    /// <summary>
    /// The mm\:ss format shows only the minutes and seconds components, e.g. 90 seconds as 01:30.
    /// </summary>
    public override string Describe() =>
        $"time remaining {DescribeComparison(Comparison)} {TimeSpan.FromSeconds(Seconds):mm\\:ss}";
}

/// <summary>True when the given section (case-insensitive) is the current one.</summary>
public sealed class ChapterCondition : Condition
{
    public const string KindName = "section-is";
    public override string Kind => KindName;

    public string ChapterName { get; set; } = string.Empty;
    public override bool IsMet(GameState state) =>
        string.Equals(state.CurrentChapter, ChapterName, StringComparison.OrdinalIgnoreCase);
    public override string Describe() => $"chapter is \"{ChapterName}\"";
}

/// <summary>All conditions must hold (logical AND).</summary>
public sealed class AllCondition : Condition
{
    public const string KindName = "all";
    public override string Kind => KindName;
    public List<Condition> Conditions { get; set; } = [];
    /// <summary>
    /// An empty list holds, since All over nothing is true.
    /// </summary>
    public override bool IsMet(GameState state) => Conditions.All(c => c.IsMet(state));
    public override string Describe() => Conditions.Count == 0
        ? "(no condition)"
        : string.Join(" AND ", Conditions.Select(c => c.Describe()));
}

/// <summary>At least one condition holds (logical OR).</summary>
public sealed class AnyCondition : Condition
{
    public const string KindName = "any";
    public override string Kind => KindName;
    public List<Condition> Conditions { get; set; } = [];
    /// <summary>
    /// An empty list never holds, since Any over nothing is false.
    /// </summary>
    public override bool IsMet(GameState state) => Conditions.Any(c => c.IsMet(state));
    public override string Describe() => Conditions.Count == 0
        ? "(no condition)"
        : string.Join(" OR ", Conditions.Select(c => c.Describe()));
}

/// <summary>Negation — holds when the inner condition does not.</summary>
public sealed class NotCondition : Condition
{
    public const string KindName = "not";
    public override string Kind => KindName;
    /// <summary>
    /// The default inner is an empty AllCondition, which holds, so a freshly created NotCondition
    /// is false.
    /// </summary>
    public Condition Inner { get; set; } = new AllCondition();
    public override bool IsMet(GameState state) => !Inner.IsMet(state);
    public override string Describe() => $"NOT ({Inner.Describe()})";
}
