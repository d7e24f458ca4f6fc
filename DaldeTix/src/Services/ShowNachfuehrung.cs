using System.IO;

namespace DaldeTix.Services;

/// <summary>
/// Hält ein Auge auf die Töne der Show: kommt im Medienordner etwas dazu, fällt weg oder wird
/// umbenannt (auch im Explorer), meldet es <see cref="ToeneGeaendert"/> - gebündelt, einmal nach
/// einer halben Sekunde Ruhe. Zieht die Show um, folgt es ihrem Medienordner.
/// </summary>
public sealed class ShowNachfuehrung : IDisposable
{
    /// <summary>Die Töne haben sich geändert. Kommt auf einem Hintergrund-Thread.</summary>
    public static event Action? ToeneGeaendert;

    private FileSystemWatcher? _waechter;
    private readonly Timer _ruhe;

    public ShowNachfuehrung()
    {
        _ruhe = new Timer(_ => ToeneGeaendert?.Invoke());
        Beobachten();
        ShowDatei.OrtGesetzt += OrtGesetzt;
    }

    /// <summary>Liegen die Töne der Show jetzt woanders, wird dort beobachtet und neu gelesen.</summary>
    private void OrtGesetzt()
    {
        if (string.Equals(_waechter?.Path, AppPaths.MediaFolder, StringComparison.OrdinalIgnoreCase)) return;
        _waechter?.Dispose();
        Beobachten();
        Anstossen();
    }

    private void Beobachten()
    {
        _waechter = null;
        // Ist der Ordner nicht erreichbar (die Show auf einem abgezogenen Laufwerk), bleibt er
        // unbeobachtet - der Start geht weiter.
        try { Directory.CreateDirectory(AppPaths.MediaFolder); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { return; }
        _waechter = new FileSystemWatcher(AppPaths.MediaFolder)
        {
            IncludeSubdirectories = true,
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName,
        };
        _waechter.Created += (_, _) => Anstossen();
        _waechter.Deleted += (_, _) => Anstossen();
        _waechter.Renamed += (_, _) => Anstossen();
        _waechter.EnableRaisingEvents = true;
    }

    private void Anstossen() => _ruhe.Change(TimeSpan.FromMilliseconds(500), Timeout.InfiniteTimeSpan);

    public void Dispose()
    {
        ShowDatei.OrtGesetzt -= OrtGesetzt;
        _waechter?.Dispose();
        _ruhe.Dispose();
    }
}
