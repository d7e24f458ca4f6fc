/*
 * Event record holding a marker's name and new value for display.
 */
namespace DaldeTix.Core.Rules;

/// <summary>The marker's value changed.</summary>
public sealed record MarkerChanged(string Marker, string Value) : GameEvent
{
    public override string Describe() => $"Marker \"{Marker}\" = {Value}";
}
