namespace DaldeTix.Core.Rules;

/// <summary>
/// How chapters move to one another - one place for the rules on it: the story's start
/// switch, the advance after a solved chapter, and hard stop. Chapter rules call into
/// here; so does the game master UI.
/// </summary>
public static class ChapterFlow
{
    /// <summary>The playable chapters in their order in the file - the fixed tiles never count in.</summary>
    public static IEnumerable<string> PlayableChapters(GameState state) =>
        state.ChapterOrder.Where(s => !Game.Chapter.IsFixedName(s));

    /// <summary>The chapter that starts a story - the first playable one.</summary>
    public static string? FirstChapter(GameState state) => PlayableChapters(state).FirstOrDefault();

    /// <summary>The chapter after the current one, or null on the last playable one.</summary>
    public static string? NextChapter(GameState state) => NextChapterAfter(state, state.CurrentChapter);

    /// <summary>
    /// The chapter after <paramref name="von"/> in the playable order - or null at its end.
    /// When <paramref name="von"/> is not in the list (none, deleted, renamed), that is the
    /// first playable chapter.
    /// </summary>
    public static string? NextChapterAfter(GameState state, string? von)
    {
        // The list is built once, so the index and the lookup below refer to the same order.
        var playable = PlayableChapters(state).ToList();
        var index = playable.FindIndex(s => string.Equals(s, von, StringComparison.OrdinalIgnoreCase));
        // With playable order [A, B, C], B gives C and C gives null. An unknown or null name gives
        // index -1, so the result is A. An empty list gives null.
        return index + 1 < playable.Count ? playable[index + 1] : null;
    }

    /// <summary>
    /// Starts a chapter without stopping the chapters running next to it. Starting the chapter
    /// that is already running does nothing, it is not a restart.
    /// </summary>
    public static Task StartChapterAsync(
        GameState state, string name, Func<GameEvent, Task> raise)
    {
        // A blank name, or a chapter that is already active, raises nothing.
        if (string.IsNullOrWhiteSpace(name) || state.IsChapterActive(name)) return Task.CompletedTask;
        return raise(new ChapterStarted(name));
    }

    /// <summary>
    /// Stops a chapter by raising its finished event. A chapter that is not running is
    /// left alone.
    /// </summary>
    public static Task StopChapterAsync(
        GameState state, string name, Func<GameEvent, Task> raise)
    {
        // A blank name, or a chapter that is not active, raises nothing.
        if (string.IsNullOrWhiteSpace(name) || !state.IsChapterActive(name)) return Task.CompletedTask;
        return raise(new ChapterFinished(name));
    }

    /// <summary>
    /// Switches to <paramref name="target"/>. <paramref name="target"/> null or empty stops
    /// every chapter running.
    /// </summary>
    public static Task SwitchAsync(
        GameState state, string? target, Func<GameEvent, Task> raise) =>
        SwitchAsync(state, target, raise, null);

    /// <summary>
    /// Stops every running chapter but <paramref name="target"/> and starts it - and raises
    /// <paramref name="between"/> in the middle: the finish events are raised first, then
    /// the between event, then the start event.
    /// </summary>
    public static async Task SwitchAsync(
        GameState state, string? target, Func<GameEvent, Task> raise, GameEvent? between)
    {
        // Every raise is started in order without awaiting the one before it. The order holds for
        // when each raise starts, not for when it completes.
        var raises = new List<Task>();
        // The list is copied first, because raising events may change ActiveChapters while it is
        // walked.
        foreach (var name in state.ActiveChapters.ToList())
        {
            if (!string.Equals(name, target, StringComparison.OrdinalIgnoreCase))
                raises.Add(raise(new ChapterFinished(name)));
        }

        if (between is not null) raises.Add(raise(between));

        // A target that is already active is neither stopped above nor restarted here.
        if (!string.IsNullOrEmpty(target) && !state.IsChapterActive(target))
            raises.Add(raise(new ChapterStarted(target)));

        await Task.WhenAll(raises);
    }

    /// <summary>
    /// Starts the story: every running chapter is stopped and the start event is raised.
    /// When no chapter runs afterwards, a note goes into the log.
    /// </summary>
    public static async Task StartGameFlowAsync(
        GameState state, Func<GameEvent, Task> raise, IMessageLog log)
    {
        if (state.IsRunning)
        {
            log.Write("Start Story: the story is already running.");
            return;
        }

        // A null target stops every running chapter and raises GameStarted between the stops and
        // the start. No chapter is started from here.
        await SwitchAsync(state, null, raise, new GameStarted());
        // This is checked after the switch, because GameStarted handlers may have started a
        // chapter.
        if (string.IsNullOrEmpty(state.CurrentChapter))
            log.Write("Story started - no chapter is running. Start one with the action \"Start Chapter\", or pick one in the Gamemaster.");
    }

    /// <summary>Stops the story - the timer stops, the story counts as ended, and every chapter is stopped.</summary>
    public static async Task StopAsync(GameState state, Func<GameEvent, Task> raise)
    {
        // The timer is stopped and HasEnded is set before GameStopped is raised, so its handlers
        // already see the ended state.
        state.Timer.Stop();
        state.HasEnded = true;
        // Marks the stop as in progress while the stop event is handled.
        state.IsStopping = true;
        try
        {
            await raise(new GameStopped());
        }
        finally
        {
            // IsStopping is reset even when a handler throws. In that case the chapters below are
            // not stopped.
            state.IsStopping = false;
        }
        // Chapters are stopped only after the stop event has been handled, and by then IsStopping
        // is false again.
        await SwitchAsync(state, null, raise);
    }
}
