/*
 * Holds variable values at runtime in a case-insensitive map, and falls back to a definition's
 * normalized default when no value is stored. Set normalizes through the matching definition and
 * stores and raises Changed only when the result differs from what Get returns now. Increment
 * reads, adds and writes back through Set, while ResetToDefaults refills the map from every
 * definition without raising Changed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DaldeTix.Core.Rules;

/// <summary>Laufzeitwerte der Variablen.</summary>
public sealed class VariableStore
{
    public List<VariableDefinition> Definitions { get; } = new();
    private readonly Dictionary<string, string> _values = new(System.StringComparer.OrdinalIgnoreCase);

    /// <summary>Wird nach jeder effektiven Aenderung gerufen (Name, neuer Wert).</summary>
    public event System.Action<string, string>? Changed;

    public VariableDefinition? Find(string name)
        => Definitions.FirstOrDefault(d => string.Equals(d.Name, name, System.StringComparison.OrdinalIgnoreCase));

    public string Get(string name)
    {
        if (_values.TryGetValue(name, out var v)) return v;
        var d = Find(name);
        // A name with neither a stored value nor a definition reads as an empty string.
        return d is null ? string.Empty : d.Normalize(d.DefaultValue);
    }

    public double GetNumber(string name)
        => VariableDefinition.TryParseNumber(Get(name), out var n) ? n : 0;

    public bool GetBool(string name) => VariableDefinition.IsTruthy(Get(name));

    /// <summary>Setzt den Wert (normalisiert nach Typ). True wenn er sich geaendert hat.</summary>
    public bool Set(string name, string value)
    {
        var normalized = Find(name)?.Normalize(value) ?? (value ?? string.Empty);
        // Comparing against Get means setting a value equal to the current default stores nothing
        // and returns false.
        if (string.Equals(Get(name), normalized, System.StringComparison.Ordinal)) return false;
        _values[name] = normalized;
        Changed?.Invoke(name, normalized);
        return true;
    }

    /// <summary>Benennt den Laufzeitwert mit um, wenn die Variable umbenannt wird.</summary>
    public void Rename(string oldName, string newName)
    {
        if (string.IsNullOrWhiteSpace(oldName) || string.IsNullOrWhiteSpace(newName)) return;
        // If oldName has no stored value, nothing moves; an existing value under newName is
        // overwritten.
        if (_values.Remove(oldName, out var value)) _values[newName] = value;
    }

    public bool Increment(string name, double by)
    {
        var d = Find(name);
        // Names without a definition are still counted; for example, a stored "3" plus 1.5 becomes
        // "4.5", written in invariant culture.
        if (d is not null && d.Type != VariableType.Number) return false;
        var value = GetNumber(name) + by;
        return Set(name, value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>Setzt alle Variablen auf ihren Ausgangswert.</summary>
    public void ResetToDefaults()
    {
        _values.Clear();
        foreach (var d in Definitions) _values[d.Name] = d.Normalize(d.DefaultValue);
    }

    /// <summary>Die aktuellen Werte, nur lesend.</summary>
    public IReadOnlyDictionary<string, string> Snapshot() => _values;
}
