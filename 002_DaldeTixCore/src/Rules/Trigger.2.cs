using System;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Base of all triggers. Instead of "JsonSubTypes" attributes on each class,
/// every concrete trigger is registered in "RuleJson".
/// </summary>
public abstract class Trigger
{
  public abstract string Kind { get; }

  /// <summary>
  /// Called for every event; state is passed in so triggers that keep memory can read and store it
  /// there.
  /// </summary>
  public abstract bool Matches(GameEvent gameEvent, GameState state);

  /// <summary>A sentence for the rule list - no identifier.</summary>
  public abstract string Describe();

  /// <summary>
  /// Resets state the trigger keeps in the game state. Triggers without memory do nothing.
  /// </summary>
  public virtual void Rearm(GameState state)
  {
    // Default: needs no memory.
  }

}

/// <summary>The trigger of a rule that has nothing assigned yet.

/// Such a rule can be created, named and saved at any time; it never fires.</summary>
public sealed class UnsetTrigger : Trigger
{
  public const string KindName = "unset";

  public override string Kind => KindName;

  /// <summary>
  /// Always false, so a rule without a trigger can be saved without firing by accident.
  /// </summary>
  public override bool Matches(GameEvent gameEvent, GameState state) => false;

  public override string Describe() => "no trigger chosen";
}

public sealed class GameStartedTrigger : Trigger
{
  public const string KindName = "game-started";

  public override string Kind => KindName;

  public override bool Matches(GameEvent gameEvent, GameState state)
  {
    return gameEvent is GameStarted;
  }

  public override string Describe() => "Story starts";
}

/// <summary>Triggers when the entire audience experience has been completed.</summary>
public sealed class GameStoppedTrigger : Trigger
{
  public const string KindName = "game-stopped";

  public override string Kind => KindName;

  public override bool Matches(GameEvent gameEvent, GameState state)
  {
    return gameEvent is GameStopped;
  }

  public override string Describe() => "Story ends";
}

public sealed class ChapterStartedTrigger : Trigger
{
  public const string KindName = "section-started";

  public override string Kind => KindName;

  /// <summary>Empty → this chapter.</summary>
  public string ChapterName { get; set; } = string.Empty;

  public override bool Matches(GameEvent gameEvent, GameState state)
  {
    // Compared as written: an empty ChapterName matches only an event whose chapter name is empty,
    // not a chapter resolved by name.
    return gameEvent is ChapterStarted chapterStarted
           && string.Equals(chapterStarted.ChapterName, ChapterName, StringComparison.OrdinalIgnoreCase);
  }

  public override string Describe() => string.IsNullOrWhiteSpace(ChapterName)
      ? "this chapter starts"
      : $"chapter \"{ChapterName}\" starts";
}

public sealed class ChapterFinishedTrigger : Trigger
{
  public const string KindName = "section-finished";

  public override string Kind => KindName;

  /// <summary>Empty → this chapter.</summary>
  public string ChapterName { get; set; } = string.Empty;

  public override bool Matches(GameEvent gameEvent, GameState state)
  {
    // Same comparison as the start trigger; the empty name is not turned into the current chapter
    // here.
    return gameEvent is ChapterFinished chapterFinished
           && string.Equals(chapterFinished.ChapterName, ChapterName, StringComparison.OrdinalIgnoreCase);
  }

  public override string Describe() => string.IsNullOrWhiteSpace(ChapterName)
      ? "this chapter ends"
      : $"chapter \"{ChapterName}\" ends";
}

/// <summary>Fires when an input changes to the expected value.</summary>
public sealed class InputTrigger : Trigger
{
  public const string KindName = "input";

  public override string Kind => KindName;

  public string Channel { get; set; } = string.Empty;

  public bool ExpectedValue { get; set; } = true;

  public override bool Matches(GameEvent gameEvent, GameState state)
  {
    // Matches on every InputChanged event with the expected value, including repeats of the same
    // value.
    return gameEvent is InputChanged inputChanged
           && string.Equals(inputChanged.Channel, Channel, StringComparison.OrdinalIgnoreCase)
           && inputChanged.Value == ExpectedValue;
  }

  public override string Describe() => $"{Channel} changes to {(ExpectedValue ? "ON" : "OFF")}";
}
