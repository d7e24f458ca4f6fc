/*
 * Shows the game to the gamemaster and hands every button press to GameService. The commands go
 * through `_game.Run` to the engine or to ChapterFlow, and whether each one is enabled depends on
 * the state's IsLive or IsRunning flags. `Beobachten` hooks StateChanged and Undo.Restored, and
 * both lead to `Aktualisieren`, which rewrites the text properties on every call. It rebuilds
 * Chapters and Panels only when a joined key string differs from the last one. Because the command
 * flags depend on that state, it asks WPF to requery commands when the status or the chapter rows
 * change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Der Gamemaster: Prolog, Story und Reset, die Kapitel, die Panels der offenen Kapitel,
/// die Uhr, das Protokoll und der Stand der Hardware. Alles geht über GameService und die
/// Regelmaschine.
/// </summary>
public sealed class GamemasterViewModel : INotifyPropertyChanged
{
    private readonly GameService _game = GameService.Current;
    /// <summary>
    /// Null means no panels have been built yet; a joined string is never null, so the first
    /// `Aktualisieren` always builds them.
    /// </summary>
    private string? _panelStand;
    /// <summary>
    /// Starts empty, so with no playable chapters the key stays equal and the initial empty list is
    /// kept without a notification.
    /// </summary>
    private string _kapitelStand = string.Empty;
    private string _status = string.Empty, _zeit = string.Empty, _laufend = string.Empty, _hardware = string.Empty;

    public GamemasterViewModel()
    {
        // The prologue can start only while the state is not live, the story only while the game
        // is not running, and stopping needs a live state.
        StartPrologCommand = new RelayCommand(_ => _game.Run("Prologue", e => e.StartPrologAsync()), _ => !_game.State.IsLive);
        StartStoryCommand = new RelayCommand(_ => _game.Run("Start story", e => e.StartGameAsync()), _ => !_game.IsRunning);
        StopStoryCommand = new RelayCommand(_ => _game.Run("Stop story", e => e.StopGameAsync()), _ => _game.State.IsLive);
        ResetCommand = new RelayCommand(_ => _game.ResetGame());
        NextChapterCommand = new RelayCommand(_ => _game.Run("Next chapter", e => e.NextChapterAsync()), _ => _game.IsRunning);
        // The command parameter is cast to string, so the binding must pass the chapter name; any
        // other non-null type throws InvalidCastException when the command runs. Events from the
        // chapter flow are fed back through the engine's RaiseAsync so rules can react.
        StartChapterCommand = new RelayCommand(p => _game.Run("Start chapter",
            e => ChapterFlow.StartChapterAsync(e.State, (string)p, ereignis => e.RaiseAsync(ereignis))), _ => _game.IsRunning);
        StopChapterCommand = new RelayCommand(p => _game.Run("Stop chapter",
            e => ChapterFlow.StopChapterAsync(e.State, (string)p, ereignis => e.RaiseAsync(ereignis))), _ => _game.IsRunning);
        // Fills the properties once at construction, before any subscription exists.
        Aktualisieren();
    }

    public ICommand StartPrologCommand { get; }
    public ICommand StartStoryCommand { get; }
    public ICommand StopStoryCommand { get; }
    public ICommand ResetCommand { get; }
    public ICommand NextChapterCommand { get; }
    public ICommand StartChapterCommand { get; }
    public ICommand StopChapterCommand { get; }

    /// <summary>Die Panels der Kapitel, die gerade offen sind.</summary>
    public ObservableCollection<PanelViewModel> Panels { get; } = new();

    /// <summary>Die spielbaren Kapitel, in der Folge der Show, und ob sie laufen.</summary>
    public IReadOnlyList<KapitelZeile> Chapters { get; private set; } = [];

    public ObservableCollection<string> Log => _game.Log.Entries;

    public string Status { get => _status; private set => Setze(ref _status, value, nameof(Status)); }
    public string Timer { get => _zeit; private set => Setze(ref _zeit, value, nameof(Timer)); }
    public string RunningChapters { get => _laufend; private set => Setze(ref _laufend, value, nameof(RunningChapters)); }
    public string Hardware { get => _hardware; private set => Setze(ref _hardware, value, nameof(Hardware)); }

    /// <summary>Hört auf das Spiel, solange die Seite steht.</summary>
    public void Beobachten(bool an)
    {
        // Removing first means repeated `Beobachten(true)` calls never subscribe twice, and
        // removing a handler that is not attached does nothing.
        _game.StateChanged -= Geaendert;
        _game.Undo.Restored -= Zurueckgeholt;
        if (!an) return;
        _game.StateChanged += Geaendert;
        _game.Undo.Restored += Zurueckgeholt;
    }

    private void Geaendert(object? sender, EventArgs e) => Aktualisieren();

    /// <summary>Rückgängig und Wiederholen ersetzen die Regeln und Panels; die Buttons hängen an ihrer Regel.</summary>
    private void Zurueckgeholt(object? sender, EventArgs e)
    {
        // Undo replaces the rules behind the panel entries, so the same set of open chapters would
        // otherwise keep stale entries; clearing the key forces a rebuild.
        _panelStand = null;
        Aktualisieren();
    }

    /// <summary>Liest den Stand neu; gebaut wird nur neu, was sich in seiner Form geändert hat.</summary>
    public void Aktualisieren()
    {
        var state = _game.State;
        // Running takes precedence over prologue, and prologue over ended; for example, a state
        // that is not running but is in the prologue shows "Prologue".
        var status = state.IsRunning ? "Story running" : state.IsInProlog ? "Prologue"
            : state.HasEnded ? "Story ended" : "Ready";
        // Compared before the assignment, because the setter would make the two equal.
        if (status != Status) CommandManager.InvalidateRequerySuggested();
        Status = status;
        Timer = state.Timer.DisplayText;
        // With active chapters Intro and Hall this reads "Intro, Hall".
        RunningChapters = state.ActiveChapters.Count == 0 ? "none" : string.Join(", ", state.ActiveChapters);
        Hardware = HardwareStand();

        var kapitel = ChapterFlow.PlayableChapters(state).Select(k => new KapitelZeile(k, state.IsChapterActive(k))).ToList();
        // KapitelZeile is a record, so its generated ToString contains Name and IsRunning. The key
        // therefore also changes when a chapter starts or stops, not only when the list of
        // chapters changes.
        var kapitelStand = string.Join("|", kapitel);
        if (kapitelStand != _kapitelStand)
        {
            _kapitelStand = kapitelStand;
            Chapters = kapitel;
            Melde(nameof(Chapters));
            CommandManager.InvalidateRequerySuggested();
        }

        // The panels are keyed by the names of the open chapters in order; a change in order also
        // rebuilds them.
        var offen = OffeneKapitel().ToList();
        var panelStand = string.Join("|", offen);
        if (panelStand != _panelStand)
        {
            _panelStand = panelStand;
            Panels.Clear();
            foreach (var name in offen)
                Panels.Add(new PanelViewModel(name, _game.Panels.Entries(name, _game.Rules).Select(Stueck).ToList()));
        }
        // Runs on every update, even when nothing was rebuilt, so each entry always reflects the
        // current IsLive flag.
        foreach (var stueck in Panels.SelectMany(p => p.Entries))
            stueck.Refresh(state.IsLive);
    }

    /// <summary>
    /// Offen ist ein Kapitel, das läuft, und Global, solange das Spiel läuft; bevor die Story
    /// läuft, die Kapitel, deren Panel vor dem Start offen steht.
    /// </summary>
    private IEnumerable<string> OffeneKapitel()
    {
        var state = _game.State;
        // The candidates are the prologue, then Always, then the logic's chapters. Distinct
        // ignores case and keeps the first occurrence, so a logic chapter that repeats one of the
        // first two names keeps their position.
        return new[] { Chapter.PrologName, Chapter.AlwaysName }
            .Concat(_game.Logic.Chapters.Select(k => k.Name))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Where(k => state.IsChapterActive(k)
                || (state.IsLive && string.Equals(k, Chapter.AlwaysName, StringComparison.OrdinalIgnoreCase))
                || (!state.IsRunning && _game.Panels.IsOpenBeforeStart(k)));
    }

    /// <summary>
    /// Kinds without their own view model fall back to the plain entry.
    /// </summary>
    private static PanelEntryViewModel Stueck(PanelEntry eintrag) => eintrag.Item.Kind switch
    {
        PanelItemKind.Button => new PanelButtonViewModel(eintrag),
        PanelItemKind.Indicator => new PanelIndicatorViewModel(eintrag),
        PanelItemKind.Marker => new PanelMarkerViewModel(eintrag),
        _ => new PanelEntryViewModel(eintrag),
    };

    /// <summary>Was die Dienste von der Hardware melden, eine Zeile je Teil.</summary>
    private string HardwareStand()
    {
        var zeilen = new List<string>();
        var geraete = _game.Devices;
        // The start error is appended only when one is present, for example "Devices: not started
        // - " followed by the error.
        if (!geraete.IsRunning) zeilen.Add("Devices: not started" + (geraete.StartError is { } f ? " - " + f : string.Empty));
        foreach (var d in geraete.Devices)
            zeilen.Add($"Device \"{d.Name}\": " + (!d.HasBox ? "no master" : geraete.IsConnected(d.Serial) ? "connected" : "not connected"));

        var dmx = _game.Dmx.Settings;
        zeilen.Add(dmx.Enabled ? $"DMX: {dmx.Output}" : "DMX: off");

        // IsOnline is a nullable bool here, and null shows as "unknown".
        foreach (var s in _game.Shelly.Settings.Devices)
            zeilen.Add($"Shelly \"{s.Name}\": " + _game.Shelly.Engine.IsOnline(s.Name) switch
            {
                true => "online",
                false => "offline",
                null => "unknown",
            });

        var anzeigen = _game.Display;
        // Individual displays are listed only when displays are enabled and the engine runs.
        if (!anzeigen.IsEnabled) zeilen.Add("Displays: off");
        else if (!anzeigen.Engine.IsRunning) zeilen.Add("Displays: not started");
        else
            foreach (var a in anzeigen.Settings.Displays)
                zeilen.Add($"Display \"{a.Name}\": " + (anzeigen.Engine.IsOnline(a.Name) ? "online" : "offline"));
        // A window problem is reported whatever the display state above.
        if (anzeigen.WindowProblem is { } problem) zeilen.Add("Display windows: " + problem);
        return string.Join("\n", zeilen);
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    private void Setze(ref string feld, string wert, string name)
    {
        // Ordinal string equality, so assigning the same text raises no PropertyChanged.
        if (feld == wert) return;
        feld = wert;
        Melde(name);
    }
}

/// <summary>Das Panel eines Kapitels, wie der Gamemaster es sieht.</summary>
public sealed record PanelViewModel(string Chapter, IReadOnlyList<PanelEntryViewModel> Entries);

/// <summary>Ein spielbares Kapitel und ob es läuft.</summary>
public sealed record KapitelZeile(string Name, bool IsRunning);
