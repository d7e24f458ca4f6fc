using System.Text.Json.Serialization;
using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

/// <summary>
/// Die festen Angaben eines Timers: Dauer in Minuten und Zählrichtung.
/// </summary>
public sealed class TimerSettings
{
    /// Dauer in Minuten.
    public int DurationMinutes { get; set; } = 60;
    public bool CountDown { get; set; } = true;

    /// <summary>
    /// These bounds apply in ApplyTo. For example, 0 minutes becomes 1 and 900 becomes 600.
    /// </summary>
    public const int MinMinutes = 1;
    public const int MaxMinutes = 600;

    /// Überträgt die Angaben auf einen Zeitgeber; die Dauer wird auf die Grenzen
    /// beschränkt, Nachlaufen ist immer eingeschaltet.
    public void ApplyTo(GameTimer timer)
    {
        timer.Duration = TimeSpan.FromMinutes(Math.Clamp(DurationMinutes, MinMinutes, MaxMinutes));
        timer.CountsDown = CountDown;
        timer.RunsPastEnd = true;
    }

    /// Der umgekehrte Weg: die Angaben aus einem Zeitgeber.
    public static TimerSettings From(GameTimer timer) =>
        new()
        {
            DurationMinutes = (int)Math.Round(timer.Duration.TotalMinutes),
            CountDown = timer.CountsDown,
        };
}
