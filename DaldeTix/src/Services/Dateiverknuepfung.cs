using Microsoft.Win32;

namespace DaldeTix.Services;

/// <summary>
/// Verbindet die Show-Dateien (<c>.daldetix</c>) mit DaldeTix: ein Doppelklick öffnet die Show.
/// Eingetragen wird nur für den angemeldeten Benutzer (HKCU), ohne Adminrechte.
/// </summary>
public static class Dateiverknuepfung
{
    private const string Klassen = @"Software\Classes\";
    private const string Art = "DaldeTix.Show";

    /// <summary>Trägt die Endung auf das Programm unter <paramref name="programm"/> ein.</summary>
    public static void Einrichten(string? programm)
    {
        if (string.IsNullOrEmpty(programm)) return;
        using (var endung = Registry.CurrentUser.CreateSubKey(Klassen + ShowDatei.Endung))
            endung.SetValue(string.Empty, Art);
        using (var art = Registry.CurrentUser.CreateSubKey(Klassen + Art))
            art.SetValue(string.Empty, "DaldeTix show");
        using (var symbol = Registry.CurrentUser.CreateSubKey(Klassen + Art + @"\DefaultIcon"))
            symbol.SetValue(string.Empty, $"\"{programm}\",0");
        using var befehl = Registry.CurrentUser.CreateSubKey(Klassen + Art + @"\shell\open\command");
        befehl.SetValue(string.Empty, $"\"{programm}\" \"%1\"");
    }

    /// <summary>Nimmt die Verbindung wieder heraus (beim Deinstallieren).</summary>
    public static void Entfernen()
    {
        Registry.CurrentUser.DeleteSubKeyTree(Klassen + ShowDatei.Endung, throwOnMissingSubKey: false);
        Registry.CurrentUser.DeleteSubKeyTree(Klassen + Art, throwOnMissingSubKey: false);
    }
}
