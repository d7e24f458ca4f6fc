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
    public event Action<string>? OutputChanged;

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
        OutputChanged?.Invoke(null!);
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

/// <summary>The story timer.</summary>
public sealed class GameTimer
{
    /// <summary>How long the story runs for / counts back from.</summary>
    public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(60);
    /// <summary>Counts down to zero when true; counts up from zero when false.</summary>
    public bool CountsDown { get; set; } = true;
    /// <summary>Lets a countdown run below zero without stopping.</summary>
    public bool AllowNegative { get; set; } = false;
    /// <summary>Lets a count-up pass the duration without stopping.</summary>
    public bool AllowAboveDuration { get; set; } = false;
    /// <summary>Returns whether the clock may keep running past zero / the end.</summary>
    public bool RunsPastEnd
    {
        // The flag that matters depends on the direction the clock counts.
        get => CountsDown ? AllowNegative : AllowAboveDuration;
        // Setting both keeps Clamp and Advance in agreement whichever direction is chosen later.
        set { AllowNegative = value; AllowAboveDuration = value; }
    }
    /// <summary>True when the story clock starts when the game is started.</summary>
    public bool StartWithGame { get; set; } = true;
    public bool IsRunning { get; private set; }

    private TimeSpan _elapsed;
    public TimeSpan Elapsed
    {
        get => _elapsed;
        private set => _elapsed = value;
    }
    public TimeSpan Remaining => Duration - _elapsed;

    /// <summary>What the clock reads right now: counts from zero, or down from Duration.</summary>
    public TimeSpan Display => CountsDown ? Remaining : Elapsed;

    /// <summary>
    /// The sign is added by hand because Duration() drops it, and hours are not capped at 24: -90 s
    /// shows "-00:01:30".
    /// </summary>
    static string Format(TimeSpan t) { var neg = t < TimeSpan.Zero ? "-" : ""; t = t.Duration(); return $"{neg}{(int)t.TotalHours:00}:{t.Minutes:00}:{t.Seconds:00}"; }
    public string DisplayText => Format(Display);

    /// <summary>The opposite clock: elapsed alongside remaining, or remaining alongside elapsed.</summary>
    public TimeSpan OppositeDisplay => CountsDown ? Elapsed : Remaining;
    public string OppositeDisplayText => Format(OppositeDisplay);

    public void Start() => IsRunning = true;
    public void Stop() => IsRunning = false;

    /// <summary>Sets the remaining time without stopping the clock.</summary>
    public void SetRemaining(TimeSpan remaining) => SetElapsed(Duration - remaining);

    /// <summary>
    /// Every change to the elapsed time passes through Clamp.
    /// </summary>
    public void SetElapsed(TimeSpan elapsed) => _elapsed = Clamp(elapsed);

    /// <summary>Add to the time remaining without stopping the clock (negative for less).</summary>
    public void AddTime(TimeSpan amount) => SetElapsed(_elapsed - amount);

    /// <summary>Shift the visible clock - Display - by an amount. positive = more time up.</summary>
    public void ShiftDisplay(TimeSpan amount) => AddTime(CountsDown ? amount : -amount);

    /// <summary>Back to zero and stopped.</summary>
    public void Reset()
    {
        IsRunning = false;
        // Duration and the counting flags are kept.
        _elapsed = TimeSpan.Zero;
    }

    /// <summary>Called each tick with the elapsed real time. Returns true if the displayed time changed.</summary>
    public bool Advance(TimeSpan delta)
    {
        if (!IsRunning || delta <= TimeSpan.Zero) return false;
        // Whole seconds are compared, so several short ticks inside one second report no change.
        // Truncation goes toward zero, so -0.9 s and 0.9 s both read as 0.
        long before = (long)Display.TotalSeconds;
        SetElapsed(_elapsed + delta);
        long after = (long)Display.TotalSeconds;
        // Once Clamp holds elapsed at Duration, the clock stops here rather than sitting at zero.
        if (CountsDown && !AllowNegative && Remaining <= TimeSpan.Zero) IsRunning = false;
        else if (!CountsDown && !AllowAboveDuration && _elapsed >= Duration) IsRunning = false;
        return before != after;
    }

    /// <summary>True once the clock has reached the relevant end of its range.</summary>
    public bool HasFinished => CountsDown ? Remaining <= TimeSpan.Zero : _elapsed >= Duration;

    private TimeSpan Clamp(TimeSpan elapsed)
    {
        // Elapsed never goes below zero.
        if (elapsed < TimeSpan.Zero) elapsed = TimeSpan.Zero;
        // Example: with a Duration of 60 minutes and neither allowance set, SetRemaining(-5 min)
        // stores 60 minutes elapsed, not 65.
        if (!AllowAboveDuration && !AllowNegative && elapsed > Duration) elapsed = Duration;
        return elapsed;
    }
}
