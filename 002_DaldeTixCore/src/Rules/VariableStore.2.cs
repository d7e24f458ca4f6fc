using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DaldeTix.Core.Rules;

public sealed class VariableDefinition
{
    public string Name { get; set; } = string.Empty;
    public string DefaultValue { get; set; } = string.Empty;
    public string ChapterName { get; set; } = string.Empty;

    public VariableType Type { get; set; }
    public bool AllowDecimals { get; set; }
    public double Minimum { get; set; } = double.NegativeInfinity;
    public double Maximum { get; set; } = double.PositiveInfinity;
    public List<string> Options { get; set; } = new();

    /// <summary>Passt einen Wert an den Typ an.</summary>
    public string Normalize(string value)
    {
        switch (Type)
        {
            case VariableType.Number:
                // Unparsable input falls back to the default; if that fails too, the number stays
                // 0.
                if (!TryParseNumber(value, out var number))
                    TryParseNumber(DefaultValue, out number);

                // Whole numbers round half away from zero: 2.5 becomes 3 and -2.5 becomes -3.
                if (!AllowDecimals)
                    number = Math.Round(number, MidpointRounding.AwayFromZero);

                // Clamping comes after rounding, so a clamp bound with decimals can still produce
                // a non-whole value.
                number = Math.Clamp(number, Minimum, Maximum);
                return number.ToString(CultureInfo.InvariantCulture);

            case VariableType.OnOff:
                return IsTruthy(value) ? "ON" : "OFF";

            case VariableType.Option:
                // Picks the matching option in its stored spelling, then the default option, then
                // the first option, else empty.
                return Options.FirstOrDefault(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase))
                    ?? Options.FirstOrDefault(o => string.Equals(o, DefaultValue, StringComparison.OrdinalIgnoreCase))
                    ?? Options.FirstOrDefault()
                    ?? string.Empty;

            default:
                return value ?? string.Empty;
        }
    }

    /// <summary>
    /// Invariant culture is tried first, so "1.5" always reads as 1.5; current culture is only a
    /// fallback, e.g. for "1,5".
    /// </summary>
    public static bool TryParseNumber(string value, out double result) =>
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)
        || double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result);

    /// <summary>
    /// Anything other than these words or "1" counts as off, including null and empty.
    /// </summary>
    public static bool IsTruthy(string value) =>
        value is not null
        && (value.Equals("AN", StringComparison.OrdinalIgnoreCase)
            || value.Equals("an", StringComparison.OrdinalIgnoreCase)
            || value.Equals("true", StringComparison.OrdinalIgnoreCase)
            || value.Equals("on", StringComparison.OrdinalIgnoreCase)
            || value == "1");

    public string DescribeType() => Type switch
    {
        VariableType.Text => "Text",
        VariableType.Number => Minimum > double.NegativeInfinity || Maximum < double.PositiveInfinity
            ? $"Zahl ({Fmt(Minimum)} bis {Fmt(Maximum)})"
            : "Zahl",
        VariableType.OnOff => "AN/AUS",
        VariableType.Option => "Auswahl (" + string.Join(", ", Options) + ")",
        _ => Type.ToString()
    };

    private static string Fmt(double d) =>
        double.IsInfinity(d) ? "∞" : d.ToString(CultureInfo.InvariantCulture);
}

/// <summary>
/// Die Spielvariablen: hält die aktuellen Werte und meldet jede Änderung.
/// </summary>
public sealed class VariableStore
{
    public event Action<string, string>? Changed;

    public List<VariableDefinition> Definitions { get; } = new();

    private readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);

    public VariableDefinition? Find(string name) =>
        Definitions.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// An unset variable reports its normalized default without storing it; an undefined name gives
    /// empty.
    /// </summary>
    public string Get(string name) =>
        _values.TryGetValue(name, out var value) ? value : Find(name)?.Normalize(Find(name)!.DefaultValue) ?? string.Empty;

    public double GetNumber(string name) =>
        VariableDefinition.TryParseNumber(Get(name), out var n) ? n : 0;

    public bool GetBool(string name) => VariableDefinition.IsTruthy(Get(name));

    public bool Set(string name, string value)
    {
        // Undefined names are stored raw; null becomes empty.
        var normalized = Find(name)?.Normalize(value) ?? value ?? string.Empty;
        var old = Get(name);
        // The comparison is case-sensitive and against the effective value, so setting the default
        // again raises no event.
        if (string.Equals(old, normalized, StringComparison.Ordinal))
            return false;

        // Changed fires only after the value is stored, so handlers reading the store see the new
        // value.
        _values[name] = normalized;
        Changed?.Invoke(name, normalized);
        return true;
    }

    /// <summary>Aendert eine Zahl um einen Wert (negativ = runter). False bei Typfehler.</summary>
    public bool Increment(string name, double by)
    {
        var def = Find(name);
        // Undefined variables may be incremented; they start at 0 when their value does not parse.
        if (def is not null && def.Type != VariableType.Number)
            return false;

        var result = GetNumber(name) + by;
        return Set(name, result.ToString(CultureInfo.InvariantCulture));
    }

    public void ResetToDefaults()
    {
        // Fills every defined variable explicitly and raises no Changed events.
        _values.Clear();
        foreach (var def in Definitions)
            _values[def.Name] = def.Normalize(def.DefaultValue);
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so later Sets show through it.
    /// </summary>
    public IReadOnlyDictionary<string, string> Snapshot() => _values;
}
