using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

public sealed class GameState
{
    public bool IsRunning { get; set; }

    public IReadOnlyList<string> ActiveChapters => _activeChapters;

    /// <summary>
    /// The last chapter added is the current one; null when none is active.
    /// </summary>
    public string? CurrentChapter => _activeChapters.Count > 0 ? _activeChapters[^1] : null;

    internal string? FinishingChapter { get; set; }
    public bool IsChapterActive(string name)
    {
        // A chapter still counts as active while it is finishing, so it can't be re-added or
        // reported finished until FinishingChapter is cleared.
        return !string.IsNullOrEmpty(name) && (_activeChapters.Any(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase))
            || string.Equals(FinishingChapter, name, StringComparison.OrdinalIgnoreCase));
    }

    internal bool AddActiveChapter(string name)
    {
        if (string.IsNullOrEmpty(name) || IsChapterActive(name)) return false;
        _activeChapters.Add(name);
        // Restarting a chapter removes it from the finished set.
        _finishedChapters.Remove(name);
        return true;
    }

    internal bool RemoveActiveChapter(string name)
    {
        // Matching ignores case; the name is recorded as finished only when at least one entry was
        // removed.
        if (_activeChapters.RemoveAll(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase)) == 0) return false;
        _finishedChapters.Add(name);
        return true;
    }

    internal void ClearActiveChapters()
    {
        _activeChapters.Clear();
        _finishedChapters.Clear();
    }

    /// <summary>
    /// A chapter that was finished and then started again reads as not finished.
    /// </summary>
    public bool HasChapterFinished(string name) =>
        !string.IsNullOrEmpty(name)
        && _finishedChapters.Contains(name)
        && !IsChapterActive(name);

    /// <summary>
    /// Replaces the active list without touching the finished set; blank names are skipped and
    /// duplicates are kept.
    /// </summary>
    public void SetActiveChapters(params string[] names)
    {
        _activeChapters.Clear();
        foreach (var n in names.Where(n => !string.IsNullOrWhiteSpace(n))) _activeChapters.Add(n);
    }
    /// <summary>
    /// Prolog runs before the game proper starts, so it is live while IsRunning is still false.
    /// </summary>
    public bool IsInProlog => !IsRunning && IsChapterActive("Prolog");

    public bool IsLive => IsRunning || IsInProlog;
    public bool IsResetting { get; internal set; }
    public bool IsStopping { get; internal set; }
    public bool HasEnded { get; internal set; }
    public IReadOnlyDictionary<string, bool> Inputs => _inputs;
    public IReadOnlyDictionary<string, bool> Outputs => _outputs;
    public IReadOnlyDictionary<string, string> Markers => _markers;

    public List<string> ChapterOrder { get; } = new();

    public bool GetInput(string channel) => _inputs.TryGetValue(channel, out var value) && value;
    public void SetInput(string channel, bool value) => _inputs[channel] = value;

    public bool GetOutput(string channel) => _outputs.TryGetValue(channel, out var value) && value;
    public void SetOutput(string channel, bool value)
    {
        var previous = GetOutput(channel);
        _outputs[channel] = value;
        // Fires only when the on/off state actually flips.
        if (previous != value) OutputChanged?.Invoke(channel);
    }

public double GetLevel(string channel) => _levels.TryGetValue(channel, out var v) ? v : 0;
    public void SetLevel(string channel, double percent)
    {
        var previous = GetLevel(channel);
        _levels[channel] = percent;
        // Any level above zero counts as on, so this can raise OutputChanged once here and again
        // below for the same call.
        SetOutput(channel, percent > 0);
        if (previous != percent) OutputChanged?.Invoke(channel);
    }
    /// <summary>Tritt nach jeder relevanten Änderung eines Ausgangs ein &#8212;
    /// am Automaten (gesetzt oder gelöscht); der Kanal ist <c>null</c>, wenn alle
    /// auf einmal zurückgesetzt wurden.</summary>
    public event Action<string?>? OutputChanged;

    public OutputMap OutputSettings { get; } = new();

    public VariableStore Variables { get; } = new();

    public GameTimer Timer { get; } = new();

    public string GetMarker(string name) => _markers.TryGetValue(name, out var value) ? value : string.Empty;
    public void SetMarker(string name, string value) => _markers[name] = value;

    /// <summary>
    /// Inputs are kept, since they mirror sensors rather than game state; the event fires with null
    /// once outputs and levels are cleared.
    /// </summary>
    public void Reset()
    {
        _outputs.Clear();
        _levels.Clear();
        OutputChanged?.Invoke(null);
        _markers.Clear();
        Variables.ResetToDefaults();
        Timer.Reset();
        IsRunning = false;
        HasEnded = false;
        IsStopping = false;
        // Chapters are cleared after the flags; IsResetting is left as it is.
        ClearActiveChapters();
    }

    private readonly Dictionary<string, bool> _inputs = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, bool> _outputs = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, double> _levels = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> _markers = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> _activeChapters = new();
    private readonly HashSet<string> _finishedChapters = new(StringComparer.OrdinalIgnoreCase);
}
