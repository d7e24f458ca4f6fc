using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

/// Dauer und Richtung eines Kapitel-Timers, so wie sie die Dateien führen.
public sealed class TimerSettings
{
    public int DurationMinutes { get; set; } = 60;
    public bool CountDown { get; set; } = true;

    public const int MinMinutes = 1;
    public const int MaxMinutes = 600;

    /// In den Timer übertragen – die Dauer auf den erlaubten Bereich begrenzt; der
    /// Timer läuft über das Ende hinaus weiter.
    public void ApplyTo(GameTimer timer)
    {
        // A stored value outside 1 to 600 minutes is clamped, e.g. 0 becomes 1 minute and 900
        // becomes 600.
        timer.Duration = TimeSpan.FromMinutes(Math.Clamp(DurationMinutes, MinMinutes, MaxMinutes));
        timer.CountsDown = CountDown;
        timer.RunsPastEnd = true;
    }

    /// Was ein Timer gerade eingestellt hat – die Dauer auf ganze Minuten gerundet.
    public static TimerSettings From(GameTimer timer) => new()
    {
        DurationMinutes = (int)Math.Round(timer.Duration.TotalMinutes),
        CountDown = timer.CountsDown
    };
}
