namespace DaldeTix.Core.Rules;

/// <summary>
/// Die Tonausgabe.
/// </summary>
public interface IAudioPlayer
{
    /// <param name="volume">Lautstärke; 1 spielt die Datei unverändert.</param>
    /// <param name="loop">Wiederholt den Ton, bis er gestoppt wird.</param>
    /// <param name="fadeInSeconds">Einfaden auf das Volume statt einsetzen.</param>
    void Play(string fileName, double volume = 1.0, bool loop = false, double fadeInSeconds = 0);

    /// <param name="fadeOutSeconds">Ausfaden statt schweigen; 0 schweigt sofort.</param>
    void Stop(string fileName, double fadeOutSeconds = 0);

    /// <summary>
    /// Stops every sound rather than one file. A fade of 0 stops at once.
    /// </summary>
    void StopAll(double fadeOutSeconds = 0);
}
