using System.IO;
using System.Text.Json;

namespace DaldeTix.Services;

/// <summary>
/// Eine Show ist eine Datei <c>.daldetix</c> in ihrem eigenen Ordner; daneben liegen im Ordner
/// <c>Assets</c> ihre Töne und Anzeigeinhalte. Die Datei hält alle Teile der lokalen Kopie
/// (<see cref="AppPaths.ShowFolder"/>) als Name → Inhalt. DaldeTix arbeitet auf der lokalen Kopie;
/// Speichern schreibt sie in die Datei, Öffnen holt sie aus ihr.
/// </summary>
public static class ShowDatei
{
    public const string Endung = ".daldetix";

    private static string Zeiger => Path.Combine(AppPaths.BaseFolder, "CurrentShow.txt");

    /// <summary>Die offene Show (Pfad der Datei); null, solange keine gespeichert wurde.</summary>
    public static string? Aktuell
    {
        get
        {
            if (!_gelesen)
            {
                var pfad = File.Exists(Zeiger) ? File.ReadAllText(Zeiger).Trim() : string.Empty;
                _aktuell = pfad.Length == 0 ? null : pfad;
                _gelesen = true;
            }
            return _aktuell;
        }
        private set
        {
            File.WriteAllText(Zeiger, value ?? string.Empty);
            _aktuell = value;
            _gelesen = true;
            OrtGesetzt?.Invoke();
        }
    }

    /// <summary>Die offene Show wurde gesetzt (Speichern, Öffnen, Neu); ihre Ablage kann jetzt woanders liegen.</summary>
    public static event Action? OrtGesetzt;

    private static string? _aktuell;
    private static bool _gelesen;

    /// <summary>Der Ordner von DaldeTix unter den Dokumenten; darin liegen die Sicherungen.</summary>
    public static string Hauptordner => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DaldeTix");

    /// <summary>Wo eine neue Show vorgeschlagen wird.</summary>
    public static string Vorschlagsordner => Path.Combine(Hauptordner, "Shows");

    /// <summary>
    /// Jede Show bekommt ihren eigenen Ordner: "C:\Shows\Bank.daldetix" wird
    /// "C:\Shows\Bank\Bank.daldetix"; liegt sie schon in einem Ordner ihres Namens, bleibt sie dort.
    /// </summary>
    public static string ZielFuer(string gewaehlt)
    {
        var name = Path.GetFileNameWithoutExtension(gewaehlt);
        var ordner = Path.GetDirectoryName(Path.GetFullPath(gewaehlt))!;
        if (!string.Equals(Path.GetFileName(ordner), name, StringComparison.OrdinalIgnoreCase))
            ordner = Path.Combine(ordner, name);
        return Path.Combine(ordner, name + Endung);
    }

    /// <summary>
    /// Schreibt die lokale Kopie nach <paramref name="ziel"/>, das danach die offene Show ist.
    /// </summary>
    /// <param name="mitAblage">Töne und Anzeigeinhalte in den neuen Showordner mitnehmen.</param>
    public static void Speichern(string ziel, bool mitAblage)
    {
        ziel = Path.GetFullPath(ziel);
        Schreiben(ziel, LokaleTeile());
        if (mitAblage)
        {
            // Noch am alten Ort gelesen: AppPaths zeigt bis zum Umstellen auf die bisherige Ablage.
            var alt = new[] { AppPaths.MediaFolder, AppPaths.DisplayContentFolder };
            var neu = AppPaths.AblageVon(ziel);
            foreach (var quelle in alt)
                Kopieren(quelle, Path.Combine(neu, Path.GetFileName(quelle)));
        }
        Directory.CreateDirectory(AppPaths.AblageVon(ziel));
        Aktuell = ziel;
    }

    /// <summary>Legt den jetzigen Stand als Sicherung unter <see cref="Hauptordner"/>\Backups ab.</summary>
    public static string Sichern()
    {
        var name = Aktuell is { } show ? Path.GetFileNameWithoutExtension(show) : "Unsaved show";
        var ziel = Path.Combine(Hauptordner, "Backups",
            $"{DateTime.Now:yyyy-MM-dd HHmmss} {name}{Endung}");
        Schreiben(ziel, LokaleTeile());
        return ziel;
    }

    /// <summary>Übernimmt die Show aus <paramref name="pfad"/> in die lokale Kopie; sie ist danach die offene Show.</summary>
    public static void Laden(string pfad)
    {
        pfad = Path.GetFullPath(pfad);
        var teile = Lesen(pfad);
        LokalErsetzen(teile);
        Aktuell = pfad;
    }

    /// <summary>Eine neue, leere Show unter <paramref name="ziel"/>; die lokale Kopie wird geleert.</summary>
    public static void NeuAnlegen(string ziel)
    {
        ziel = Path.GetFullPath(ziel);
        var leer = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Schreiben(ziel, leer);
        Directory.CreateDirectory(AppPaths.AblageVon(ziel));
        LokalErsetzen(leer);
        Aktuell = ziel;
    }

    /// <summary>
    /// Ob der jetzige Stand in seiner eigenen Show steht. Mit <paramref name="speichern"/> wird er
    /// zuvor in sie geschrieben; ohne Show (oder ist ihre Datei weg) steht er nirgends.
    /// </summary>
    public static bool StehtInSeinerShow(bool speichern)
    {
        if (Aktuell is not { } show || !File.Exists(show)) return false;
        if (speichern)
        {
            Speichern(show, mitAblage: false);
            return true;
        }
        return Gleich(Lesen(show), LokaleTeile());
    }

    /// <summary>Beim Start mit einer Datei: die bisherige Show wegstellen, dann diese öffnen.</summary>
    /// <returns>Was dabei geschah, für das Protokoll.</returns>
    public static string? BeimStartOeffnen(string datei)
    {
        datei = Path.GetFullPath(datei);
        if (string.Equals(datei, Aktuell, StringComparison.OrdinalIgnoreCase))
            return BeimStartAbgleichen();

        string? gesichert = null;
        if (!StehtInSeinerShow(true) && LokaleTeile().Count > 0)
            gesichert = Sichern();
        Laden(datei);
        return $"Show opened: {Path.GetFileNameWithoutExtension(datei)}."
               + (gesichert == null ? string.Empty : " The previous state is kept as a backup in " + gesichert + ".");
    }

    /// <summary>
    /// Beim Start ohne Datei: die lokale Kopie mit der Datei der offenen Show vergleichen. Ist die
    /// Datei neuer (anderswo geändert), wird sie übernommen und der lokale Stand gesichert.
    /// </summary>
    /// <returns>Was dabei geschah, für das Protokoll; null, wenn beide gleich sind.</returns>
    public static string? BeimStartAbgleichen()
    {
        if (Aktuell is not { } show) return null;
        var name = Path.GetFileNameWithoutExtension(show);
        if (!File.Exists(show))
            return $"The show file {show} was not found - DaldeTix works on its local copy. Save the show to write the file again.";

        var datei = Lesen(show);
        var lokal = LokaleTeile();
        if (Gleich(datei, lokal)) return null;

        var lokalStand = Directory.EnumerateFiles(AppPaths.ShowFolder)
            .Select(File.GetLastWriteTimeUtc).DefaultIfEmpty(DateTime.MinValue).Max();
        if (File.GetLastWriteTimeUtc(show) > lokalStand)
        {
            var gesichert = Sichern();
            LokalErsetzen(datei);
            return $"The show \"{name}\" was changed outside this DaldeTix and has been loaded. The previous local state is kept as a backup in {gesichert}.";
        }
        return $"The show \"{name}\" has changes that are not saved yet - File > Save show keeps them.";
    }

    /// <summary>
    /// Töne früherer Versionen, die noch im Grundordner liegen, wandern in den Ordner der offenen Show.
    /// Was dort schon unter gleichem Namen liegt, bleibt, wo es ist.
    /// </summary>
    /// <returns>Wie viele Töne verschoben wurden.</returns>
    public static int AlteToeneUebernehmen()
    {
        if (Aktuell == null) return 0;
        var alt = Path.Combine(AppPaths.BaseFolder, "Media");
        var neu = AppPaths.MediaFolder;
        if (!Directory.Exists(alt) || string.Equals(Path.GetFullPath(alt), Path.GetFullPath(neu), StringComparison.OrdinalIgnoreCase))
            return 0;

        var verschoben = 0;
        foreach (var datei in Directory.GetFiles(alt, "*", SearchOption.AllDirectories))
        {
            var ziel = Path.Combine(neu, Path.GetRelativePath(alt, datei));
            if (File.Exists(ziel)) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(ziel)!);
            File.Move(datei, ziel);
            verschoben++;
        }
        return verschoben;
    }

    private static SortedDictionary<string, string> LokaleTeile()
    {
        var teile = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var datei in Directory.GetFiles(AppPaths.ShowFolder, "*.json"))
            teile[Path.GetFileName(datei)] = File.ReadAllText(datei);
        return teile;
    }

    private static void LokalErsetzen(IDictionary<string, string> teile)
    {
        foreach (var datei in Directory.GetFiles(AppPaths.ShowFolder, "*.json"))
            if (!teile.ContainsKey(Path.GetFileName(datei)))
                File.Delete(datei);
        foreach (var (name, inhalt) in teile)
            File.WriteAllText(Path.Combine(AppPaths.ShowFolder, Path.GetFileName(name)), inhalt);
    }

    private static SortedDictionary<string, string> Lesen(string pfad)
    {
        var teile = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(pfad))
                    ?? throw new InvalidDataException($"{Path.GetFileName(pfad)} is not a DaldeTix show.");
        return new SortedDictionary<string, string>(teile, StringComparer.OrdinalIgnoreCase);
    }

    private static void Schreiben(string ziel, SortedDictionary<string, string> teile)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(ziel)!);
        // Erst daneben schreiben, dann ersetzen: ein Abbruch lässt die alte Datei ganz.
        var neu = ziel + ".new";
        File.WriteAllText(neu, JsonSerializer.Serialize(teile, new JsonSerializerOptions { WriteIndented = true }));
        File.Move(neu, ziel, overwrite: true);
    }

    private static bool Gleich(SortedDictionary<string, string> a, SortedDictionary<string, string> b)
        => a.Count == b.Count && a.All(p => b.TryGetValue(p.Key, out var w) && w == p.Value);

    private static void Kopieren(string von, string nach)
    {
        if (!Directory.Exists(von) || string.Equals(Path.GetFullPath(von), Path.GetFullPath(nach), StringComparison.OrdinalIgnoreCase))
            return;
        foreach (var datei in Directory.GetFiles(von, "*", SearchOption.AllDirectories))
        {
            var ziel = Path.Combine(nach, Path.GetRelativePath(von, datei));
            Directory.CreateDirectory(Path.GetDirectoryName(ziel)!);
            File.Copy(datei, ziel, overwrite: true);
        }
    }
}
