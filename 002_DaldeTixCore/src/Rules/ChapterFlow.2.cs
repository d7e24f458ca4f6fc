using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Ablauf-Logik für Chapters und die gesamte Story – frei von WPF, rein gegen <see cref="GameState"/>.
/// Die Oberfläche benutzt dieselben Ereignisse, die auch manuell ausgelöst werden können.
/// </summary>
public static class ChapterFlow
{
    /// <summary>Die Chapters für den normalen Ablauf – der Prologue steht nie in der Reihe.</summary>
    public static IEnumerable<string> PlayableChapters(GameState state) =>
        state.ChapterOrder.Where(s => !DaldeTix.Core.Game.Chapter.IsFixedName(s));

    /// <summary>Der erste spielbare Chapter in der Reihe.</summary>
    public static string? FirstChapter(GameState state) => PlayableChapters(state).FirstOrDefault();

    /// <summary>Der Chapter nach dem aktuellen in der Reihe.</summary>
    public static string? NextChapter(GameState state) => NextChapterAfter(state, state.CurrentChapter);

    /// <summary>Der Chapter nach einem beliebigen Chapter – für die Regel, die einen bestimmten Chapter fertigmeldet.</summary>
    public static string? NextChapterAfter(GameState state, string? von)
    {
        List<string> playable = [.. PlayableChapters(state)];
        // Case-insensitive lookup; an unknown or null origin gives index -1, so the first playable
        // chapter comes back.
        int index = playable.FindIndex(s => string.Equals(s, von, StringComparison.OrdinalIgnoreCase));
        return index + 1 < playable.Count ? playable[index + 1] : null;
    }

    /// <summary>Startet einen Chapter – gleich, ob Prolog, Chapter oder eine andere Eintragung in der Reihe.</summary>
    public static Task StartChapterAsync(GameState state, string name, Func<GameEvent, Task> raise)
    {
        return !string.IsNullOrWhiteSpace(name) && !state.IsChapterActive(name)
            ? raise(new ChapterStarted(name))
            : Task.CompletedTask;
    }

    /// <summary>Beendet einen eigenständigen Chapter, wenn er aktiv ist.</summary>
    public static Task StopChapterAsync(GameState state, string name, Func<GameEvent, Task> raise)
    {
        return !string.IsNullOrWhiteSpace(name) && state.IsChapterActive(name)
            ? raise(new ChapterFinished(name))
            : Task.CompletedTask;
    }

    /// <summary>
    /// Der einzige Szenenwechsel: beendet, was auf der Bühne ist (außer <paramref name="target"/>),
    /// und startet <paramref name="target"/>, falls es noch nicht aktiv ist.
    /// </summary>
    public static Task SwitchAsync(GameState state, string? target, Func<GameEvent, Task> raise) =>
        SwitchAsync(state, target, raise, null);

    /// <summary>
    /// Wie der einfache Szenenwechsel, nur mit einem zusätzlichen Ereignis
    /// <paramref name="between"/>, das zwischen Ende und Start gemeldet wird.
    /// </summary>
    public static async Task SwitchAsync(GameState state, string? target, Func<GameEvent, Task> raise, GameEvent? between)
    {
        List<Task> tasks = new();
        // A snapshot copy, because the raised events change ActiveChapters while the loop runs.
        foreach (string other in state.ActiveChapters.ToList())
        {
            if (!string.Equals(other, target, StringComparison.OrdinalIgnoreCase))
            {
                // The events are started without awaiting in between, so finish, between and start
                // events may run concurrently; order is only the start order.
                tasks.Add(raise(new ChapterFinished(other)));
            }
        }

        if (between is not null)
        {
            tasks.Add(raise(between));
        }

        // Null or empty targets only clear the stage, as in starting and stopping the story.
        if (!string.IsNullOrEmpty(target) && !state.IsChapterActive(target))
        {
            tasks.Add(raise(new ChapterStarted(target)));
        }

        await Task.WhenAll(tasks);
    }

    /// <summary>
    /// Startet die Story aus dem Prolog heraus: alle Chapters auf der Bühne enden, dann wird der
    /// Spielstart gemeldet.
    /// </summary>
    public static async Task StartGameFlowAsync(GameState state, Func<GameEvent, Task> raise, IMessageLog log)
    {
        if (state.IsRunning)
        {
            log.Write("Start Story: the story is already running.");
            return;
        }

        // A null target ends every chapter on stage, with GameStarted raised alongside.
        await SwitchAsync(state, null, raise, new GameStarted());
        if (string.IsNullOrEmpty(state.CurrentChapter))
        {
            log.Write("Story started - no chapter is running. Start one with the action \"Start Chapter\", or pick one in the Gamemaster.");
        }
    }

    /// <summary>
    /// Beendet die Story: Timer anhalten, Spiel-Ende melden, danach die Bühne leeren.
    /// </summary>
    public static async Task StopAsync(GameState state, Func<GameEvent, Task> raise)
    {
        // The timer stops and HasEnded is set before GameStopped is raised, so handlers already
        // see the ended state.
        state.Timer.Stop();
        state.HasEnded = true;
        state.IsStopping = true;
        try
        {
            await raise(new GameStopped());
        }
        finally
        {
            // IsStopping is reset even if a handler throws; the final stage clearing is then
            // skipped.
            state.IsStopping = false;
        }

        // The stage is cleared only after all GameStopped handlers have finished.
        await SwitchAsync(state, null, raise);
    }
}
