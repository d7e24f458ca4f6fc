namespace DaldeTix.Core.Rules;

public sealed class GameTimer
{
    public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(60);
    public bool CountsDown { get; set; } = true;
    public bool StartWithGame { get; set; } = true;
    public bool AllowNegative { get; set; }

    public bool AllowAboveDuration { get; set; }

    /// <summary>
    /// Reads the flag for the current direction but sets both, so changing CountsDown later keeps
    /// the same behaviour.
    /// </summary>
    public bool RunsPastEnd
    {
        get => CountsDown
            ? AllowNegative
            : AllowAboveDuration;
        set
        {
            AllowNegative = value;
            AllowAboveDuration = value;
        }
    }

    public bool IsRunning { get; private set; }
    public TimeSpan Elapsed
    {
        get => _elapsed;
        private set => _elapsed = value;
    }
    /// <summary>
    /// Goes negative once Elapsed passes Duration, e.g. 60 min with 62 min elapsed gives -00:02:00.
    /// </summary>
    public TimeSpan Remaining => Duration - _elapsed;
    public TimeSpan Display => CountsDown ? Remaining : Elapsed;
    public string DisplayText => Format(Display);

    public TimeSpan OppositeDisplay => CountsDown ? Elapsed : Remaining;
    public string OppositeDisplayText => Format(OppositeDisplay);

    private TimeSpan _elapsed;

    private static string Format(TimeSpan t)
    {
        var sign = t < TimeSpan.Zero ? "-" : string.Empty;
        t = t.Duration();

        // Hours are not wrapped at 24; 90 minutes prints 01:30:00, and negative values print as
        // -00:02:00.
        return $"{sign}{(int)t.TotalHours:00}:{t.Minutes:00}:{t.Seconds:00}";
    }

    public void Start() => IsRunning = true;
    public void Stop() => IsRunning = false;
    public void SetRemaining(TimeSpan remaining) => SetElapsed(Duration - remaining);
    public void SetElapsed(TimeSpan elapsed) => _elapsed = Clamp(elapsed);
    /// <summary>
    /// Adding time moves Elapsed back, so a countdown shows more remaining.
    /// </summary>
    public void AddTime(TimeSpan amount) => SetElapsed(_elapsed - amount);
    /// <summary>
    /// Shifts what the display shows: the countdown gains time, the count-up moves forward.
    /// </summary>
    public void ShiftDisplay(TimeSpan amount) => AddTime(CountsDown ? amount : -amount);
    public void Reset()
    {
        IsRunning = false;
        _elapsed = TimeSpan.Zero;
    }

    public bool Advance(TimeSpan delta)
    {
        if (!IsRunning || delta <= TimeSpan.Zero) return false;
        // Whole seconds before and after let callers redraw only when the shown second changes,
        // or when the timer has just run out (the last second already shows 0 on a countdown),
        // whether it stops there or runs on past the end.
        var before = (long)Display.TotalSeconds;
        var warVorbei = HasFinished;
        SetElapsed(_elapsed + delta);
        var after = (long)Display.TotalSeconds;

        if (CountsDown && !AllowNegative && Remaining <= TimeSpan.Zero)
            IsRunning = false;
        else if (!CountsDown && !AllowAboveDuration && _elapsed >= Duration)
            IsRunning = false;

        return before != after || HasFinished != warVorbei || !IsRunning;
    }

    /// <summary>
    /// Independent of the overrun flags, so this is true once the end is passed even while the
    /// timer keeps running.
    /// </summary>
    public bool HasFinished => CountsDown ? Remaining <= TimeSpan.Zero : _elapsed >= Duration;

    private TimeSpan Clamp(TimeSpan elapsed)
    {
        // Elapsed never drops below zero, so AddTime cannot push a countdown above Duration.
        if (elapsed < TimeSpan.Zero) elapsed = TimeSpan.Zero;
        // Capped at Duration unless the flag for the current direction lets it run past the end.
        if (!RunsPastEnd && elapsed > Duration) elapsed = Duration;
        return elapsed;
    }
}
