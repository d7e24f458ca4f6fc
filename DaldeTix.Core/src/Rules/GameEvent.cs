namespace DaldeTix.Core.Rules;

/// <summary>
/// An event on the story timeline.
///
/// <para>Events are records: value semantics, no identity, no timestamps.</para>
/// </summary>
public abstract record GameEvent
{
    /// <summary>A line for the log.</summary>
    public abstract string Describe();
}

/// <summary>The story begins.</summary>
public sealed record GameStarted : GameEvent
{
    /// <summary>
    /// With no members, every GameStarted equals every other; the same holds for GameStopped.
    /// </summary>
    public override string Describe() => "Story started";
}

/// <summary>The story has ended.</summary>
public sealed record GameStopped : GameEvent
{
    public override string Describe() => "Story ended";
}

/// <summary>
/// A chapter started.
/// </summary>
public sealed record ChapterStarted(string ChapterName) : GameEvent
{
    /// <summary>
    /// Record equality goes by ChapterName alone, so two starts of one chapter are equal values.
    /// </summary>
    public override string Describe() => $"chapter \"{ChapterName}\" started";
}

/// <summary>A chapter ended.</summary>
public sealed record ChapterFinished(string ChapterName) : GameEvent
{
    public override string Describe() => $"chapter \"{ChapterName}\" ended";
}
