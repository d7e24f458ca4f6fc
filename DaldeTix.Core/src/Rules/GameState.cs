namespace DaldeTix.Core.Rules;

/// <summary>What the scripts read and the DMX loop writes.</summary>
public sealed class GameState
{
    /// <summary>
    /// All four maps ignore case, so "Door" and "door" are the same channel or marker.
    /// </summary>
    private readonly Dictionary<string, bool> _inputs = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, bool> _outputs = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, double> _levels = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> _markers = new(StringComparer.OrdinalIgnoreCase);
    public bool IsRunning { get; set; }   // the game's active state (Start/Stop)

    // The game's chapters (their declaration order) and which are active.
    public List<string> ChapterOrder { get; } = new();
    private readonly List<string> _activeChapters = new();
    private readonly HashSet<string> _finishedChapters = new(StringComparer.OrdinalIgnoreCase);
    public IReadOnlyList<string> ActiveChapters => _activeChapters;
    /// <summary>
    /// The most recently added active chapter counts as current; null when none is active.
    /// </summary>
    public string? CurrentChapter => _activeChapters.Count > 0 ? _activeChapters[^1] : null;
    // the chapter whose finish steps are currently running, if any
    internal string? FinishingChapter { get; set; }

    /// <summary>
    /// A chapter still counts as active while its finish steps run, so it cannot be re-added and
    /// does not yet read as finished.
    /// </summary>
    public bool IsChapterActive(string name) =>
        !string.IsNullOrEmpty(name) &&
        (_activeChapters.Any(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase))
         || string.Equals(FinishingChapter, name, StringComparison.OrdinalIgnoreCase));

    // Turn a chapter on / off.
    internal bool AddActiveChapter(string name)
    {
        // Refuses empty names and duplicates, ignoring case, so each chapter appears at most once.
        if (string.IsNullOrEmpty(name) || IsChapterActive(name)) return false;
        _activeChapters.Add(name);
        // Restarting a chapter clears its finished mark.
        _finishedChapters.Remove(name);
        return true;
    }

    internal bool RemoveActiveChapter(string name)
    {
        if (_activeChapters.RemoveAll(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase)) == 0)
            return false;
        // Only chapters that were actually active are marked finished.
        _finishedChapters.Add(name);
        return true;
    }

    internal void ClearActiveChapters()
    {
        _activeChapters.Clear();
        _finishedChapters.Clear();
    }

    /// <summary>
    /// True only after removal and once its finish steps are no longer running.
    /// </summary>
    public bool HasChapterFinished(string name) =>
        !string.IsNullOrEmpty(name) && _finishedChapters.Contains(name) && !IsChapterActive(name);

    public void SetActiveChapters(params string[] names)
    {
        _activeChapters.Clear();
        foreach (var name in names.Where(n => !string.IsNullOrWhiteSpace(n)))
            _activeChapters.Add(name);
    }

    /// <summary>True while the prolog/intro is running but the story itself hasn't started.</summary>
    public bool IsInProlog => !IsRunning && IsChapterActive("Prolog");

    /// <summary>True when The Game is active, whether the story is running or the prolog is playing.</summary>
    public bool IsLive => IsRunning || IsInProlog;

    /// <summary>True while the story is resetting.</summary>
    public bool IsResetting { get; internal set; }

    /// <summary>True while the story is stopping.</summary>
    public bool IsStopping { get; internal set; }

    /// <summary>True while the story has ended.</summary>
    public bool HasEnded { get; internal set; }

    public IReadOnlyDictionary<string, bool> Inputs => _inputs;
    public IReadOnlyDictionary<string, bool> Outputs => _outputs;
    public IReadOnlyDictionary<string, string> Markers => _markers;

    /// <summary>
    /// An unknown channel reads as off.
    /// </summary>
    public bool GetInput(string channel) => _inputs.TryGetValue(channel, out var v) && v;
    /// <summary>
    /// Raises no event, unlike SetOutput.
    /// </summary>
    public void SetInput(string channel, bool value) => _inputs[channel] = value;  // quiet

    public bool GetOutput(string channel) => _outputs.TryGetValue(channel, out var v) && v;

    public void SetOutput(string channel, bool value)
    {
        var wasOn = GetOutput(channel);
        _outputs[channel] = value;
        if (wasOn != value) OutputChanged?.Invoke(channel);  // change only, so the UI isn't spammed
    }

    public double GetLevel(string channel) =>
        _levels.TryGetValue(channel, out var v) ? v : 0;  // 0 = no fade

    public void SetLevel(string channel, double percent)
    {
        var wasLevel = GetLevel(channel);
        _levels[channel] = percent;
        // Turning the output on or off may already raise OutputChanged, so going from 0 to 50
        // raises it twice.
        SetOutput(channel, percent > 0);  // on while faded up, off at 0
        if (wasLevel != percent) OutputChanged?.Invoke(channel);
    }


    /// <summary>Raised only when an output's value actually changes (the UI listens to this).</summary>
    public event Action<string?>? OutputChanged;

    public Game.OutputMap OutputSettings { get; } = new();

    public string GetMarker(string name) => _markers.TryGetValue(name, out var v) ? v : string.Empty;
    public void SetMarker(string name, string value) => _markers[name] = value;

    /// <summary>Shared story variables.</summary>
    public VariableStore Variables { get; } = new();

    /// <summary>Back to the very first state: no outputs, no markers, nothing running, nothing ended. Inputs kept.</summary>
    public void Reset()
    {
        _outputs.Clear();
        _levels.Clear();
        // After everything is cleared, listeners get a null channel instead of one event per
        // output.
        OutputChanged?.Invoke(null);
        _markers.Clear();
        // IsResetting and inputs are left as they are.
        Variables.ResetToDefaults();
        Timer.Reset();
        IsRunning = false;
        HasEnded = false;
        IsStopping = false;
        ClearActiveChapters();
    }

    public GameTimer Timer { get; } = new();
}
