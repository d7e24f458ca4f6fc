using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;
using DaldeTix.Controls;
using DaldeTix.Core.Rules;
using DaldeTix.Display;

namespace DaldeTix.Services;

/// <summary>
/// The Displays on the control station - the started intro says these may stay dark until the
/// house is ready, so neither the server NOR its own windows exist before AllowOutput.
/// </summary>
public sealed class DisplayService
{
    private readonly IMessageLog _log;
    private bool _ausgabeErlaubt;
    private readonly DisplayWindowManager _windows;
    private DispatcherTimer? _abgleich;   // gleicht die Fenster laufend mit dem Monitor-Bestand ab

    public DisplayService(IMessageLog log, DisplayWindowManager? windows = null)
    {
        _log = log;
        _windows = windows ?? new DisplayWindowManager((url, monitor) =>
        {
            var window = new DisplayWindow(url, monitor);
            window.Show();
            return window;
        });
        Engine = new DisplayEngine(log)
        {
            MediaFolder = () => AppPaths.MediaFolder,
            ContentFolder = () => AppPaths.DisplayContentFolder,
            AppFile = () => AppFilePath,   // the installer the Android displays download
        };
        Engine.Reported += OnReported;
        // The server thread only says WHAT changed; the screen work (and the event it raises)
        // belongs on the control window's thread.
        Engine.StatusChanged += (_, _) => AufOberflaeche(() => StatusChanged?.Invoke(this, EventArgs.Empty));
        // Settings are loaded before the engine is updated, but the engine is not started here;
        // only AllowOutput or Save can start it.
        Load();
        Engine.Update(Settings);
    }

    public static string AppFilePath => Path.Combine(AppContext.BaseDirectory, "Android", "DaldeTixDisplay.apk");

    public DisplaySettings Settings { get; private set; } = new();
    public DisplayEngine Engine { get; }
    public bool IsEnabled => Settings.Enabled;
    public event EventHandler? Changed;
    public event EventHandler? StatusChanged;

    /// <summary>The house is on; the started intro has had its say, so the displays may start running.</summary>
    public void AllowOutput()
    {
        _ausgabeErlaubt = true;
        StartOrStop();
        // The timer is made only once, so repeated calls add no second tick. Without an
        // application dispatcher no timer exists, and windows are matched only on Save.
        if (_abgleich is null)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher is not null)
            {
                // Alle 3 s den Monitor-Bestand prüfen - folgt Hotplug ohne eigene Monitor-Verwaltung.
                _abgleich = new DispatcherTimer(DispatcherPriority.Background, dispatcher)
                        { Interval = TimeSpan.FromSeconds(3) };
                _abgleich.Tick += (_, _) => FensterAbgleichen();
                _abgleich.Start();
            }
        }
    }

    public void Shutdown()
    {
        // The flag is cleared first, so any later reconcile closes the windows instead of
        // reopening them.
        _ausgabeErlaubt = false;
        _abgleich?.Stop();
        _windows.CloseAll();
        Engine.Dispose();
    }

    /// <summary>Die DisplayWindow-Fenster direkt aus dem Verwalter (für die Testseite).</summary>
    public IReadOnlyCollection<string> OpenWindowKeys => _windows.OpenKeys;

    /// <summary>Ob die Fenster gerade gesperrt sind - laufende Änderungen löschen sie, die Anzeige sagt es.</summary>
    public string? WindowProblem => DisplayWindow.Problem;

    /// <summary>
    /// Die Ausgabe-Fenster auf der Kontrollstation mit den Ausgabegeräten abgleichen - ergänzen,
    /// entfernen, verschieben; lässt es das Betriebssystem nicht zu, Fenster neu aufbauen.
    /// </summary>
    public void FensterAbgleichen()
    {
        // Any failed condition closes every window rather than leaving stale ones, so a set window
        // problem keeps the screens closed until Save clears it.
        if (!_ausgabeErlaubt || !Settings.Enabled || !Engine.IsRunning || !string.IsNullOrEmpty(DisplayWindow.Problem))
        {
            _windows.CloseAll();
            return;
        }
        try
        {
            _windows.Reconcile(Settings.Displays.Select(d => new WantedDisplayWindow(
                    d.Key, $"http://127.0.0.1:{Engine.Port}/d/{d.Key}?kiosk=1", d.Monitor)));
        }
        catch (Exception ex) { _log.Write("Display window: " + ex.Message); }
    }

    public void Save()
    {
        // A failed write is only logged; the engine and windows still take the in-memory settings.
        try { File.WriteAllText(AppPaths.DisplayFile, ToJson()); }
        catch (Exception ex) { _log.Write("Display settings could not be saved: " + ex.Message); }
        Engine.Update(Settings);
        StartOrStop();
        // The problem is cleared before reconciling, so a saved change gives the windows another
        // try.
        DisplayWindow.ResetProblem();
        FensterAbgleichen();
        PickLists.Current.RefreshDisplays();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public string ToJson() => RuleJson.Serialize(Settings);

    public void Replace(string json)
    {
        // Blank text, or JSON that parses to null, gives default settings, which Save then writes.
        // A parse exception escapes before Settings is assigned.
        Settings = string.IsNullOrWhiteSpace(json) ? new DisplaySettings()
                : RuleJson.Deserialize<DisplaySettings>(json) ?? new DisplaySettings();
        Save();
    }

    private void StartOrStop()
    {
        if (Settings.Enabled && _ausgabeErlaubt) Engine.Start();
        else Engine.Stop();
    }

    private void Load()
    {
        if (!File.Exists(AppPaths.DisplayFile)) return;
        // On a load error the default settings stay in place.
        try { Settings = RuleJson.Deserialize<DisplaySettings>(AppPaths.ReadJson(AppPaths.DisplayFile)) ?? new DisplaySettings(); }
        catch (Exception ex) { _log.Write("Display settings could not be loaded: " + ex.Message); }
    }

    private void OnReported(string display, string name, string value)
        => AufOberflaeche(() => GameService.Current?.Raise(new DisplayEvent(display, name, value)));

    private static void AufOberflaeche(Action arbeit)
    {
        var dispatcher = Application.Current?.Dispatcher;
        // Runs inline when there is no WPF dispatcher or we are already on its thread; otherwise
        // it is queued and returns at once.
        if (dispatcher is null || dispatcher.CheckAccess()) arbeit();
        else dispatcher.BeginInvoke(arbeit);
    }

    /// <summary>One name to another across every rule, saved; returns what was renamed.</summary>
    public int RenameInRules(string oldName, string newName)
    {
        var game = GameService.Current;
        var renamed = DisplayRenamer.RenameDisplay(game.Rules, oldName, newName);
        // When nothing matched, the rules are neither saved nor logged.
        if (renamed > 0)
        {
            game.SaveRules();
            _log.Write($"\"{oldName}\" is now \"{newName}\" - updated in {renamed} rule place(s).");
        }
        return renamed;
    }

    /// <summary>How many places use a name - so the rename can SAY what it touches.</summary>
    public int CountUses(string name) => DisplayRenamer.CountUses(GameService.Current.Rules, name);

    /// <summary>Publish what the engine knows itself, for the template services.</summary>
    public void PublishState(GameState state)
    {
        // Nothing is published while the engine is stopped.
        if (!Engine.IsRunning) return;
        var snapshot = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var definition in state.Variables.Definitions.Where(d => !string.IsNullOrWhiteSpace(d.Name)))
            snapshot["marker." + definition.Name] = state.Variables.Get(definition.Name);
        var lists = PickLists.Current;
        foreach (var output in lists.Outputs)
            snapshot["output." + output] = state.GetOutput(output) ? "1" : "0";
        foreach (var level in lists.AnalogOutputs)
            snapshot["level." + level] = Math.Round(state.GetLevel(level))
                    .ToString(CultureInfo.InvariantCulture);
        snapshot["chapter"] = state.CurrentChapter ?? string.Empty;
        snapshot["story.running"] = state.IsRunning ? "1" : "0";
        // Negative time is clamped to 0, and the cast truncates: 12.9 s gives "12".
        snapshot["timer.remaining"] = ((int)Math.Max(0, state.Timer.Remaining.TotalSeconds))
                .ToString(CultureInfo.InvariantCulture);
        Engine.SetState(snapshot);
    }
}
