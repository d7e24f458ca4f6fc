namespace DaldeTix.Core.Rules;

/// <summary>An input went from Off to On, or the other way round.</summary>
public sealed record InputChanged(string Channel, bool Value) : GameEvent
{
    /// <summary>
    /// Example: Door1 with Value true reads "Door1 = ON".
    /// </summary>
    public override string Describe() => $"{Channel} = {(Value ? "ON" : "OFF")}";
}
