using System.IO;

namespace DaldeTix.Services;

/// <summary>
/// Die Sperre auf den Gamemaster: gemerkt auf diesem Rechner, damit ein Neustart gesperrt bleibt.
/// </summary>
public static class AdminSperre
{
    private static string Datei => Path.Combine(AppPaths.BaseFolder, "Locked.txt");

    public static bool Gesperrt => File.Exists(Datei);

    public static void Merken(bool gesperrt)
    {
        try
        {
            if (gesperrt) File.WriteAllText(Datei, "DaldeTix is locked to the game master.");
            else File.Delete(Datei);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            GameService.Current.WriteLog("The lock could not be kept: " + ex.Message);
        }
    }
}
