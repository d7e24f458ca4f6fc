namespace DaldeTix.Core.Rules;

/// <summary>A display reported something, with an optional value.</summary>
public sealed record DisplayEvent(string Display, string Name, string Value = "") : GameEvent
{
    /// <summary>
    /// An empty value is left out. The value is shown without quotes.
    /// </summary>
    public override string Describe() => string.IsNullOrEmpty(Value)
        ? $"display \"{Display}\": {Name}" : $"display \"{Display}\": {Name} = {Value}";
}
