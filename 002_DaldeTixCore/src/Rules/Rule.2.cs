using System.Text.Json.Serialization;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Variablentyp.
/// </summary>
public enum VariableType
{
    /// Freier Text.
    Text,
    /// Zahl.
    Number,
    /// Ein oder aus.
    OnOff,
    /// Eine aus der vorgegebenen Optionsliste.
    Option,
}

/// <summary>
/// Der Vergleich einer Bedingung.
/// </summary>
public enum Comparison
{
    /// <summary>
    /// Refer to this member as Comparison.Equals, because inside other types the bare name Equals
    /// means object.Equals.
    /// </summary>
    Equals,
    NotEquals,
    Greater,
    GreaterOrEqual,
    Less,
    LessOrEqual,
}

/// <summary>
/// Was eine Aktion mit der Variablen tut.
/// </summary>
public enum VariableOperation
{
    /// Setzt den angegebenen Wert.
    Set,
    /// Zählt hoch.
    Increment,
    /// Setzt auf den Anfangswert zurück.
    Reset,
    /// Zieht ab.
    Subtract,
}
