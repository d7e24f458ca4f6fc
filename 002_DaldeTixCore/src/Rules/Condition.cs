namespace DaldeTix.Core.Rules;

/// <summary>
/// A condition of a rule. Conditions are implicitly combined with AND at the top level;
/// <see cref="AllCondition"/>/<see cref="AnyCondition"/>/<see cref="NotCondition"/>
/// nodes build nested trees.
/// </summary>
public abstract class Condition
{
    /// <summary>Identifier of the condition kind, written to JSON.</summary>
    public abstract string Kind { get; }

    public abstract bool IsMet(GameState state);

    /// <summary>Short human readable description for the UI ("Input 5.1 is ON").</summary>
    public abstract string Describe();

    /// <summary>
    /// Unknown enum values fall back to the enum name rather than throwing.
    /// </summary>
    public static string DescribeComparison(Comparison c) => c switch
    {
        Comparison.Equals => "is",
        Comparison.NotEquals => "is not",
        Comparison.Greater => ">",
        Comparison.GreaterOrEqual => "≥",
        Comparison.Less => "<",
        Comparison.LessOrEqual => "≤",
        _ => c.ToString()
    };

    /// <summary>
    /// Numbers compare by value when both sides parse, so "10" is greater than "9"; otherwise the
    /// text compares ordinally ignoring case, where "10" sorts before "9".
    /// </summary>
    protected static bool CompareText(string links, Comparison how, string rechts)
    {
        if (VariableDefinition.TryParseNumber(links, out double a)
            && VariableDefinition.TryParseNumber(rechts, out double b))
            return CompareNumber(a, how, b);

        bool gleich = string.Equals(links, rechts, StringComparison.OrdinalIgnoreCase);
        int vergleich = string.Compare(links, rechts, StringComparison.OrdinalIgnoreCase);

        // An unknown comparison is never met.
        return how switch
        {
            Comparison.Equals => gleich,
            Comparison.NotEquals => !gleich,
            Comparison.Greater => vergleich > 0,
            Comparison.GreaterOrEqual => vergleich >= 0,
            Comparison.Less => vergleich < 0,
            Comparison.LessOrEqual => vergleich <= 0,
            _ => false
        };
    }

    /// <summary>
    /// Equality uses a 1e-9 tolerance so values like 0.1 + 0.2 still equal 0.3; ordering
    /// comparisons use no tolerance.
    /// </summary>
    protected static bool CompareNumber(double a, Comparison how, double b) => how switch
    {
        Comparison.Equals => Math.Abs(a - b) < 1e-9,
        Comparison.NotEquals => Math.Abs(a - b) >= 1e-9,
        Comparison.Greater => a > b,
        Comparison.GreaterOrEqual => a >= b,
        Comparison.Less => a < b,
        Comparison.LessOrEqual => a <= b,
        _ => false
    };
}

public sealed class InputCondition : Condition
{
    public const string KindName = "input-is";

    public string Channel { get; set; } = string.Empty;
    public bool ExpectedValue { get; set; } = true;

    public override string Kind => KindName;

    public override bool IsMet(GameState state) => state.GetInput(Channel) == ExpectedValue;

    public override string Describe() => $"{Channel} is " + (ExpectedValue ? "ON" : "OFF");
}

public sealed class OutputCondition : Condition
{
    public const string KindName = "output-is";

    public string Channel { get; set; } = string.Empty;
    public bool ExpectedValue { get; set; } = true;

    public override string Kind => KindName;

    public override bool IsMet(GameState state) => state.GetOutput(Channel) == ExpectedValue;

    public override string Describe() => $"{Channel} is " + (ExpectedValue ? "ON" : "OFF");
}

public sealed class VariableCondition : Condition
{
    public const string KindName = "variable-is";

    public string Variable { get; set; } = string.Empty;
    public Comparison Comparison { get; set; }
    public string Value { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override bool IsMet(GameState state)
    {
        // The raw stored text is read first; the definition only decides whether on/off semantics
        // apply.
        string wert = state.Variables.Get(Variable);

        var definition = state.Variables.Find(Variable);
        // On/off variables compare by truthiness for equals and not-equals only, so two different
        // spellings of the same on or off state count as equal; ordering comparisons fall through
        // to the text comparison.
        if (definition?.Type == VariableType.OnOff && Comparison is Comparison.Equals or Comparison.NotEquals)
        {
            bool joint = VariableDefinition.IsTruthy(wert) == VariableDefinition.IsTruthy(Value);
            return Comparison == Comparison.Equals ? joint : !joint;
        }

        return CompareText(wert, Comparison, Value);
    }

    public override string Describe() => $"Marker \"{Variable}\" {DescribeComparison(Comparison)} \"{Value}\"";
}

public sealed class TimerCondition : Condition
{
    public const string KindName = "timer-is";

    /// <summary>Seconds the remaining time is compared against.</summary>
    public double Seconds { get; set; }
    /// <summary>
    /// Defaults to "at or below", so a new timer condition fires once the countdown reaches the
    /// given seconds.
    /// </summary>
    public Comparison Comparison { get; set; } = Comparison.LessOrEqual;

    public override string Kind => KindName;

    /// <summary>
    /// Compares remaining time, not elapsed time.
    /// </summary>
    public override bool IsMet(GameState state)
        => CompareNumber(state.Timer.Remaining.TotalSeconds, Comparison, Seconds);

    /// <summary>
    /// The mm:ss format shows minutes and seconds only, so 3725 s reads as 02:05.
    /// </summary>
    public override string Describe()
        => $"time remaining {DescribeComparison(Comparison)} {TimeSpan.FromSeconds(Seconds):mm\\:ss}";
}

public sealed class ChapterCondition : Condition
{
    public const string KindName = "section-is";

    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    /// <summary>
    /// Case-insensitive, matching how ChapterRenamer finds references.
    /// </summary>
    public override bool IsMet(GameState state)
        => string.Equals(state.CurrentChapter, ChapterName, StringComparison.OrdinalIgnoreCase);

    public override string Describe() => $"chapter is \"{ChapterName}\"";
}

public sealed class AllCondition : Condition
{
    public const string KindName = "all";

    public List<Condition> Conditions { get; set; } = new();

    public override string Kind => KindName;

    /// <summary>
    /// An empty All is always met, because All over no items is true.
    /// </summary>
    public override bool IsMet(GameState state) => Conditions.All(c => c.IsMet(state));

    public override string Describe()
        => Conditions.Count == 0 ? "(no condition)" : string.Join(" AND ", Conditions.Select(c => c.Describe()));
}

public sealed class AnyCondition : Condition
{
    public const string KindName = "any";

    public List<Condition> Conditions { get; set; } = new();

    public override string Kind => KindName;

    /// <summary>
    /// An empty Any is never met.
    /// </summary>
    public override bool IsMet(GameState state) => Conditions.Any(c => c.IsMet(state));

    public override string Describe()
        => Conditions.Count == 0 ? "(no condition)" : string.Join(" OR ", Conditions.Select(c => c.Describe()));
}

public sealed class NotCondition : Condition
{
    public const string KindName = "not";

    /// <summary>
    /// Defaults to an empty All, which is met, so a fresh Not is never met.
    /// </summary>
    public Condition Inner { get; set; } = new AllCondition();

    public override string Kind => KindName;

    public override bool IsMet(GameState state) => !Inner.IsMet(state);

    public override string Describe() => "NOT (" + Inner.Describe() + ")";
}
