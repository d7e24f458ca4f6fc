using System.IO;
using System.Windows;
using System.Windows.Threading;
using DaldeTix.Services;

namespace DaldeTix.Classes;

/// <summary>
/// Fängt Fehler ab, die sonst das Programm beenden würden: ein Fehler auf der Oberfläche wird
/// gemeldet und ins Protokoll und in <c>Crash.log</c> geschrieben; die Show läuft weiter.
/// </summary>
public static class Absturzschutz
{
    public static void Einrichten(Application app)
    {
        app.DispatcherUnhandledException += (_, e) =>
        {
            Festhalten("Error", e.Exception);
            e.Handled = true;
            Dialog.Melden("DaldeTix - an error occurred", e.Exception.Message + "\n\nDaldeTix keeps running. Details are in\n" + Datei);
        };
        AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            Festhalten("Fatal error", e.ExceptionObject as Exception);
        TaskScheduler.UnobservedTaskException += (_, e) =>
        {
            Festhalten("Background error", e.Exception);
            e.SetObserved();
        };
    }

    private static string Datei => Path.Combine(AppPaths.BaseFolder, "Crash.log");

    private static void Festhalten(string art, Exception? fehler)
    {
        try
        {
            File.AppendAllText(Datei, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {art}: {fehler}\n\n");
            // Ins Protokoll nur, wenn das Spiel schon steht: GameService.Current baute sonst hier erst alles.
            if (GameService.IstGebaut) GameService.Current.WriteLog($"{art}: {fehler?.Message}");
        }
        catch (Exception) { /* festhalten darf nie selbst abstürzen */ }
    }
}
