using System.IO;
using DaldeTix.Core.Game;
using Velopack.Locators;

namespace DaldeTix.Services;

/// <summary>
/// Wo DaldeTix seine Dateien hat. Der Grundordner gehört diesem Rechner; darin liegt im Ordner
/// <c>Show</c> die lokale Kopie der offenen Show. Töne und Anzeigeinhalte liegen im Ordner der
/// Show (<c>Assets</c>), solange eine Show offen ist, sonst im Grundordner.
/// </summary>
public static class AppPaths
{
    /// <summary>Der Grundordner dieses Rechners; wird bei Bedarf angelegt.</summary>
    public static string BaseFolder => Ordner(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DaldeTix"));

    /// <summary>Die lokale Kopie der offenen Show: eine JSON-Datei je Teil.</summary>
    public static string ShowFolder => Ordner(Path.Combine(BaseFolder, "Show"));

    /// <summary>Ein Teil der Show in der lokalen Kopie.</summary>
    public static string ShowFile(string name) => Path.Combine(ShowFolder, name);

    public static string DisplayFile => ShowFile("Display.json");

    /// <summary>Die Töne der Show (frühere Versionen: im Grundordner).</summary>
    public static string MediaFolder => Path.Combine(Ablage, "Media");

    /// <summary>Die eigenen Seiten der Anzeigen.</summary>
    public static string DisplayContentFolder => Path.Combine(Ablage, "Display");

    /// <summary>Der Ordner der Dateien neben der Show: <c>Assets</c> im Showordner, ohne Show der Grundordner.</summary>
    private static string Ablage => ShowDatei.Aktuell is { } show ? AblageVon(show) : BaseFolder;

    /// <summary>Der Ordner <c>Assets</c> neben einer Showdatei.</summary>
    public static string AblageVon(string showDatei) => Path.Combine(Path.GetDirectoryName(showDatei)!, "Assets");

    /// <summary>Ob DaldeTix installiert läuft (nicht aus einem Build-Ordner).</summary>
    public static bool IstInstalliert => InstallierteVersion is not null;

    /// <summary>Die installierte Version; null, wenn DaldeTix nicht installiert läuft.</summary>
    public static string? InstallierteVersion
    {
        get
        {
            try { return VelopackLocator.IsCurrentSet ? VelopackLocator.Current.CurrentlyInstalledVersion?.ToString() : null; }
            catch (Exception) { return null; }
        }
    }

    /// <summary>Liest eine gespeicherte Datei und hebt alte Feldnamen in die heutige Form.</summary>
    public static string ReadJson(string pfad) => LogicMigration.Upgrade(File.ReadAllText(pfad));

    private static string Ordner(string pfad)
    {
        Directory.CreateDirectory(pfad);
        return pfad;
    }
}
