namespace DaldeTix.Core.Rules;

/// <summary>A story variable changed its value.</summary>
public sealed record VariableChanged(string Variable, string Value) : GameEvent
{
    /// <summary>
    /// The variable name is quoted; the value is printed unquoted.
    /// </summary>
    public override string Describe() => $"Marker \"{Variable}\" = {Value}";
}
