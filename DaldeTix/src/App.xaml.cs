using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using DaldeTix.Classes;
using DaldeTix.Services;
using Velopack;

namespace DaldeTix;

public partial class App : Application
{

    private ShowNachfuehrung? _show;

    /// <summary>
    /// The static constructor runs once, before the first App instance exists, so this setup is in
    /// place before OnStartup.
    /// </summary>
    static App() => EnterBestaetigt.Einrichten();

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // Nach einem Neustart: erst warten bis der alte Prozess weg ist
        // — sonst wären seine Dateien noch zu.
        var warte = Array.IndexOf(e.Args, "--after");
        // The wait only happens when a number follows "--after". A missing or non-numeric id
        // starts without waiting.
        if (warte >= 0 && warte + 1 < e.Args.Length && int.TryParse(e.Args[warte + 1], out var vorher))
        {
            // GetProcessById throws ArgumentException when the old process is already gone, so
            // there is nothing to wait for. After 10 seconds startup goes on regardless.
            try { Process.GetProcessById(vorher).WaitForExit(10_000); }
            catch (ArgumentException) { }
        }

        // Tests laden dieses Hauptprogramm (MainWindow) in ihren eigenen
        // Prozess, um seine Bedienung zu prüfen. Erkennbar daran, dass der
        // Testhost der Einstiegspunkt ist — dann nichts an der echten Show
        // ändern: keine Absturzfenster, keine zweite DaldeTix, kein Sichern.
        if (Assembly.GetEntryAssembly() == typeof(App).Assembly)
        {
            Absturzschutz.Einrichten(this);
            Tonmischer.Vorbereiten();

            // Eine Datei .daldetix bei schon laufendem DaldeTix: melden und
            // beenden. Zu zweit wäre zweimal Bühne, und wer die eine Show
            // ändert, ändert nicht die andere.
            var datei = e.Args.FirstOrDefault(a => a.EndsWith(".daldetix",
                StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(a));
            // Only a start with an existing .daldetix file is blocked. A plain start beside a
            // running DaldeTix is not checked here.
            if (datei != null && LaeuftSchon())
            {
                Dialog.Melden("DaldeTix is already running",
                    "Close DaldeTix first, then open \"" +
                    Path.GetFileNameWithoutExtension(datei) +
                    "\" again - or use File > Open show in the running DaldeTix.");
                StartupUri = null; // MainWindow nicht bauen
                // Shutdown only queues the exit. The return keeps hardware, updates and sound from
                // starting in this process.
                Shutdown();
                return;
            }

            string? hinweis;
            try
            {
                // Die Show hinter der Datei öffnen — oder, ohne Datei, mit
                // der lokalen Kopie abgleichen.
                hinweis = datei != null
                    ? ShowDatei.BeimStartOeffnen(datei)
                    : ShowDatei.BeimStartAbgleichen();
            }
            catch (Exception ex)
            {
                // A failed open or compare does not stop startup. The message reaches the log
                // through hinweis.
                hinweis = datei != null
                    ? $"The show {datei} could not be opened: {ex.Message}"
                    : $"The show could not be compared with the local copy: {ex.Message}";
            }

            // Installiert: die Show-Dateien mit DaldeTix verbinden.
            if (AppPaths.IstInstalliert)
            {
                try
                {
                    Dateiverknuepfung.Einrichten(Environment.ProcessPath);
                }
                catch (Exception ex)
                {
                    // The link failure is appended after a space, so an earlier open message is
                    // kept.
                    hinweis = (hinweis == null ? string.Empty : hinweis + " ") + "Show files could not be linked to DaldeTix: "
                        + ex.Message;
                }
            }

            // This is not awaited, so the window comes up while the hardware is still starting.
            GameService.Current.StartHardwareAsync();
            // Im Hintergrund den Papierkorb aufräumen — das dauert auf
            // einem Netzlaufwerk.
            _ = Task.Run(() => Papierkorb.Aufraeumen());
            if (hinweis != null)
                GameService.Current.WriteLog(hinweis);

            // Erst wenn die App ruht: nach Updates sehen, dann nach der Show fragen.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                // The show question waits for the update check. NachUpdatesSehen catches its own
                // failures, so the question still follows.
                await NachUpdatesSehen(aufWunsch: false);
                try
                {
                    (MainWindow?.DataContext as MainWindowViewModel)?.BeimStartNachShowFragen();
                }
                catch (Exception ex)
                {
                    GameService.Current.WriteLog("The show could not be set up: " + ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            // OnExit disposes this.
            _show = new ShowNachfuehrung();
            // Ändern sich die Töne, die Auswahllisten neu einlesen.
            ShowNachfuehrung.ToeneGeaendert += () =>
                Current?.Dispatcher.BeginInvoke(() => PickLists.Current.RefreshAudioFiles());

            // Alte Toene, die noch im Ordner der App stehen (frühere Versionen),
            // wandern in den Ordner der Show

            try
            {
                // With zero sounds moved, nothing is logged.
                var verschoben = ShowDatei.AlteToeneUebernehmen();
                if (verschoben > 0)
                    GameService.Current.WriteLog($"{verschoben} sound(s) moved into the show folder.");
            }
            catch (Exception ex)
            {
                GameService.Current.WriteLog("Sounds could not be moved into the show: " + ex.Message);
            }

            // Vorwärmen, damit der erste Ton ohne Verzug kommt.
            NAudioPlayer.Vorwaermen();
        }
    }


    /// <summary>Gibt es unter den anderen Prozessen dieses Namens einen offenen DaldeTix?</summary>
    private static bool LaeuftSchon()
    {
        try
        {
            // Both the own handle and the handles of the others are disposed. Comparing ids keeps
            // this process from counting itself.
            using var ich = Process.GetCurrentProcess();
            var andere = Process.GetProcessesByName(ich.ProcessName);
            try { return andere.Any(p => p.Id != ich.Id); }
            finally { foreach (var p in andere) p.Dispose(); }
        }
        catch (Exception) { return false; } // im Zweifel nicht verhindern
    }

    /// <summary>Sieht nach einer neueren Version — beim Start und über das Menü.</summary>
    /// <param name="aufWunsch">true, wenn im Menü danach gefragt wurde</param>
    internal static async Task NachUpdatesSehen(bool aufWunsch)
    {
        // The dialog is only created on the first progress report, so a check that downloads
        // nothing shows no window.
        Dialog.Laufend? laufend = null;
        try
        {
            // Progress may arrive off the UI thread, so each report is posted to the dispatcher.
            await Aktualisierung.PruefenAsync(Aktualisierung.EchteQuelle(), aufWunsch, prozent =>
                Current?.Dispatcher.BeginInvoke(() =>
                {
                    laufend ??= Dialog.Fortschritt(
                        "DaldeTix update", "Downloading the new version ...");
                    laufend.Melden(prozent);
                }));
        }
        catch (Exception e)
        {
            GameService.Current.WriteLog("Update check failed: " + e.Message);
        }
        finally
        {
            // Closing is also posted. Posts at the same priority run in order, so this comes after
            // every queued report that might still create the dialog.
            Current?.Dispatcher.BeginInvoke(() => laufend?.Schliessen());
        }
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // The show watcher stops before the hardware is shut down.
        _show?.Dispose();
        // Die Hardware höchstens zwei Sekunden lang herunterfahren lassen - nur wenn sie gebaut
        // wurde; sonst baute GameService.Current sie hier erst (DMX-Ausgang, Geräte).
        if (GameService.IstGebaut)
        try { Task.Run(() => GameService.Current.ShutdownHardwareAsync()).Wait(TimeSpan.FromSeconds(2)); }
        catch (AggregateException) { }
        base.OnExit(e);
    }
}
