namespace DaldeTix.Services;

/// <summary>
/// Eine Stimmliste zu einem <see cref="NAudioPlayer"/>: Play trägt die gestarteten Stimmen ein
/// und trägt sie aus, wenn sie verklungen sind.
/// </summary>
public sealed class Tonmitschrift
{
    private readonly HashSet<Tonstimme> _laufend = new();

    /// <summary>Angelegt von <see cref="NAudioPlayer.Mitschreiben"/> für seine Stimmen.</summary>
    internal Tonmitschrift(NAudioPlayer spieler) { }

    internal void Gestartet(Tonstimme stimme) { lock (_laufend) _laufend.Add(stimme); }

    internal void Verklungen(Tonstimme stimme) { lock (_laufend) _laufend.Remove(stimme); }
}
