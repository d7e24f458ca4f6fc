using System.IO;

namespace DaldeTix.Services;

/// <summary>
/// Der einheitliche Papierkorb: nicht mehr löschen, sondern in den Deleted-Ordner
/// neben dem Medienordner legen.
///
/// Ein Gang sammelt alles in einen zeitgestempelten Unterordner; wer etwas daraus zurückholt
/// und wieder löscht, legt es ins selbe Fach zurück.
/// </summary>
public static class Papierkorb
{
    /// <summary>So lange liegt etwas drin, danach räumt Aufräumen das Fach leer.</summary>
    public const int Tage = 30;

    private const string Zeitformat = "yyyy-MM-dd HHmmss";

    /// <summary>Der Ordner "Deleted" neben dem Medienordner.</summary>
    public static string Ordner => Path.Combine(Path.GetDirectoryName(AppPaths.MediaFolder.TrimEnd('\\', '/')) ?? AppPaths.BaseFolder, "Deleted");

    /// <summary>
    /// Der Ort in Worten: ist eine Show geöffnet, der Deleted-Ordner im Showordner,
    /// sonst der volle Pfad.
    /// </summary>
    public static string OrtInWorten =>
        ShowDatei.Aktuell == null ? Ordner : "Assets\\Deleted in the show folder";

    /// <summary>
    /// Wege (relativ zum Medienordner) in den Papierkorb legen.
    /// Rückgabe: der beschriftete Unterordner dieses Ganges, damit die Rückgängig-Leiste ihn wiederfindet.
    /// </summary>
    public static string Hineinlegen(IReadOnlyList<string> wege)
    {
        var basis = Ordner;
        var jetzt = DateTime.Now.ToString(Zeitformat, System.Globalization.CultureInfo.InvariantCulture);
        // The 17-character timestamp, a space and 8 hex digits of a GUID, 26 characters in all.
        // Two passes in the same second get different folders. Aufraeumen reads the first 17
        // characters back as the age.
        var fach = Path.Combine(basis, $"{jetzt} {Guid.NewGuid():N}".Substring(0, Zeitformat.Length + 9));
        Directory.CreateDirectory(fach);

        Verschieben(wege, AppPaths.MediaFolder, fach);
        return fach;
    }

    /// <summary>Wege aus einem Fach zurück ins Medienverzeichnis holen.</summary>
    public static void Zurueckholen(string fach, IReadOnlyList<string> wege)
        => Verschieben(wege, fach, AppPaths.MediaFolder);

    /// <summary>Zurückgeholtes wieder löschen: ins selbe Fach zurück.</summary>
    public static void Wiederhineinlegen(string fach, IReadOnlyList<string> wege)
    {
        Directory.CreateDirectory(fach);
        Verschieben(wege, AppPaths.MediaFolder, fach);
    }

    private static void Verschieben(IReadOnlyList<string> wege, string von, string nach)
    {
        foreach (var weg in wege)
        {
            var quelle = Path.Combine(von, weg);
            var ziel = Path.Combine(nach, weg);

            // Struktur mitnehmen, sonst liegt jede Datei nackt im Fach.
            Directory.CreateDirectory(Path.GetDirectoryName(ziel)!);

            if (Directory.Exists(quelle))
            {
                // Ein leerer Ordner am Ziel steht nur im Weg - der räumt sich ab.
                if (Directory.Exists(ziel) && !Directory.EnumerateFileSystemEntries(ziel).Any())
                    Directory.Delete(ziel);

                Directory.Move(quelle, Frei(ziel));
            }
            else if (File.Exists(quelle))
            {
                File.Move(quelle, Frei(ziel));
            }
        }
    }

    /// <summary>Einen Namen wählen, der am Ziel noch frei ist – den alten nie überschreiben.</summary>
    private static string Frei(string weg)
    {
        if (!Directory.Exists(weg) && !File.Exists(weg)) return weg;

        var ordner = Path.GetDirectoryName(weg)!;
        var name = Path.GetFileNameWithoutExtension(weg);
        var endung = Path.GetExtension(weg);
        for (var i = 1; ; i++)
        {
            // "a.wav" becomes "a (restored).wav", then "a (restored 2).wav", and so on up to the
            // first free name.
            var kandidat = Path.Combine(ordner, i == 1 ? $"{name} (restored){endung}" : $"{name} (restored {i}){endung}");
            if (!Directory.Exists(kandidat) && !File.Exists(kandidat)) return kandidat;
        }
    }

    /// <summary>Räumt alles leer, was länger als <see cref="Tage"/> Tage im Papierkorb liegt.</summary>
    public static void Aufraeumen(DateTime? jetzt = null)
    {
        try
        {
            if (!Directory.Exists(Ordner)) return;

            // The optional now lets the cutoff be computed for a fixed moment. Stamps are local
            // time, like DateTime.Now.
            var grenze = (jetzt ?? DateTime.Now).AddDays(-Tage);
            foreach (var fach in Directory.GetDirectories(Ordner))
            {
                var name = Path.GetFileName(fach);
                var alter = name.Length >= Zeitformat.Length && DateTime.TryParseExact(
                    name[..Zeitformat.Length], Zeitformat, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out var stempel)
                    ? stempel : Directory.GetCreationTime(fach);

                if (alter < grenze)
                {
                    try { Directory.Delete(fach, recursive: true); }
                    catch (Exception)
                    {
                        // Ein Fach, das gerade verwendet wird, räumt der nächste Start ab.
                    }
                }
            }
        }
        catch (Exception)
        {
            // Aufräumen ist nie der Grund, das Programm nicht zu starten.
        }
    }
}
