namespace DaldeTix.Core.Rules;

/// <summary>A rule button was pressed.</summary>
public sealed record ButtonPressed(Rule Rule) : GameEvent
{
    /// <summary>
    /// The rule's name is read when Describe is called.
    /// </summary>
    public override string Describe() => $"button \"{Rule.Name}\" pressed";
}
