namespace DaldeTix.Core.Rules;

/// <summary>
/// Zündet nur, wenn ihn eine andere Regel aufruft.
/// </summary>
public sealed class ManualTrigger : Trigger
{
    public const string KindName = "manual";

    /// <summary>
    /// Never matches an event, so it only runs when another rule calls it.
    /// </summary>
    public override string Kind => KindName;

    /// <summary>Nie von selbst – gezündet wird nur durch den Aufruf.</summary>
    public override bool Matches(GameEvent gameEvent, GameState state) => false;

    public override string Describe() => "Called by a rule";
}
