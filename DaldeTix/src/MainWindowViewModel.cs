using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DaldeTix.Pages;
using DaldeTix.ViewModels;
using DaldeTix.Services;

namespace DaldeTix;

public class MainWindowViewModel : INotifyPropertyChanged
{
    private object _currentPage;
    /// <summary>
    /// The lock is read back at construction, so a restart keeps the game master lock.
    /// </summary>
    private bool _isAdminLocked = AdminSperre.Gesperrt;

    public object CurrentPage
    {
        get => _currentPage;
        set { _currentPage = value; OnPropertyChanged(nameof(CurrentPage)); }
    }

    // Der Reiter, der gerade offen ist: Settings, Gamelogic oder Gamemaster.
    public string ActiveButtonTag
    {
        get => _activeButtonTag;
        set
        {
            _activeButtonTag = value;
            OnPropertyChanged(nameof(ActiveButtonTag));
            OnPropertyChanged(nameof(IsUndoVisible)); // Rückgängig hängt am Reiter
        }
    }

    public ObservableCollection<string> ChapterButtons
    {
        get => _chapterButtons;
        set { _chapterButtons = value; OnPropertyChanged(nameof(ChapterButtons)); }
    }

    /// <summary>Die Show: neu, öffnen, speichern, speichern unter.</summary>
    public ICommand NewShowCommand { get; }
    public ICommand OpenShowCommand { get; }
    public ICommand SaveShowCommand { get; }
    public ICommand SaveShowAsCommand { get; }

    /// <summary>Titelzeile: der Name der offenen Show.</summary>
    public string WindowTitle
    {
        get
        {
            // This is computed on every read. It only refreshes when WindowTitle is raised, which
            // happens after a successful save.
            var pfad = ShowDatei.Aktuell;
            return pfad == null ? "DaldeTix" : $"DaldeTix — {Path.GetFileNameWithoutExtension(pfad)}";
        }
    }


 
    private string _activeButtonTag;
    private ObservableCollection<string> _chapterButtons;

    /// <summary>"Rückgängig machen": die letzte Änderung zurücknehmen</summary>
    public ICommand UndoCommand { get; }
    /// <summary>und "Wiederholen": die zuletzt zurückgenommene Änderung wieder ausführen</summary>
    public ICommand RedoCommand { get; }

    /// <summary>Tipp am Knopf: was Rückgängig machen zurückholen würde</summary>
    public string UndoHint
    {
        get
        {
            var worum = GameService.Current.Undo.NextDescription;
            return worum == null ? "Nothing to undo  (Ctrl+Z)" : $"Undo: {worum}  (Ctrl+Z)";
        }
    }

    /// <summary>Tipp am Knopf: was Wiederholen zurückholen würde</summary>
    public string RedoHint
    {
        get
        {
            var worum = GameService.Current.Undo.NextRedoDescription;
            return worum == null ? "Nothing to redo  (Ctrl+Y)" : $"Redo: {worum}  (Ctrl+Y)";
        }
    }

    /// <summary>Rückgängig/Wiederholen nur bei Settings und Gamelogic, nie im gesperrten Modus</summary>
    public bool IsUndoVisible => !IsAdminLocked &&
        (ActiveButtonTag == "Settings" || ActiveButtonTag == "Gamelogic");

    /// <summary>
    /// Gesperrt: die Reiter sind weg, gezeigt wird nur der Gamemaster.
    /// Der Zustand wird gemerkt.
    /// </summary>
    public bool IsAdminLocked
    {
        get => _isAdminLocked;
        set
        {
            // When the binding writes back the same value, nothing is saved and nothing is raised
            // again.
            if (_isAdminLocked == value) return;
            _isAdminLocked = value;
            AdminSperre.Merken(value);

            // Beim Sperren auf den Gamemaster wechseln.
            if (value && ActiveButtonTag != "Gamemaster")
                GamemasterZeigen();

            OnPropertyChanged(nameof(IsAdminLocked));
            OnPropertyChanged(nameof(ShowTabs));
            OnPropertyChanged(nameof(IsUndoVisible));
            // The relay commands check IsAdminLocked, so WPF has to requery them to enable or
            // disable the menu items and tabs.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
    }

    /// <summary>Die Reiter — im gesperrten Modus weg.</summary>

    public bool ShowTabs => !IsAdminLocked;

    private void GamemasterZeigen()
    {
        // A new page is built every time. The previous page and its state are dropped.
        CurrentPage = new Pages.Gamemaster();
        ActiveButtonTag = "Gamemaster";
    }

    public ICommand OpenSettingsCommand { get; }
    public ICommand OpenGamelogicCommand { get; }
    public ICommand OpenGamemasterCommand { get; }
    public ICommand AddChapterCommand { get; }

    public MainWindowViewModel()
    {
        ChapterButtons = new ObservableCollection<string>();

        // Settings und Gamelogic nur, wenn nicht gesperrt.
        OpenSettingsCommand = new RelayCommand(obj =>
        {
            CurrentPage = new Pages.Settings();
            ActiveButtonTag = "Settings";
        }, _ => !IsAdminLocked);

        OpenGamelogicCommand = new RelayCommand(obj =>
        {
            CurrentPage = new Pages.Gamelogic();
            ActiveButtonTag = "Gamelogic";
        }, _ => !IsAdminLocked);

        OpenGamemasterCommand = new RelayCommand(obj => GamemasterZeigen());
        // Speichern geht auch im gesperrten Modus
        SaveShowCommand = new RelayCommand(_ => ShowSpeichern(unterNeuemNamen: false));

        // Speichern unter, Öffnen und Neu nur, wenn nicht gesperrt
        SaveShowAsCommand = new RelayCommand(_ => ShowSpeichern(unterNeuemNamen: true),
            _ => !IsAdminLocked);
        OpenShowCommand = new RelayCommand(_ => ShowOeffnen(), _ => !IsAdminLocked);
        NewShowCommand = new RelayCommand(_ => NeueShow(), _ => !IsAdminLocked);

        // Rückgängig macht die letzte Änderung wieder rückgängig
        UndoCommand = new RelayCommand(obj => Schritt(v => v.Undo(), getan: "Undone"),
            obj => !IsAdminLocked && GameService.Current.Undo.CanUndo);
        RedoCommand = new RelayCommand(obj => Schritt(v => v.Redo(), getan: "Redone"),
            obj => !IsAdminLocked && GameService.Current.Undo.CanRedo);
        // The history can change from any page, so the hints and Undo/Redo enablement are
        // refreshed on every change.
        GameService.Current.Undo.Changed += (_, _) =>
        {
            OnPropertyChanged(nameof(UndoHint));
            OnPropertyChanged(nameof(RedoHint));
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        };

        AddChapterCommand = new RelayCommand(obj => AddChapter());

        // War zuletzt gesperrt: gleich den Gamemaster zeigen
        if (_isAdminLocked)
            GamemasterZeigen();
    }

    /// <summary>Einen Schritt zurück oder vor; die offene Gamelogic-Seite zieht nach.</summary>
    private void Schritt(Func<UndoHistory, string> richtung, string getan)
    {
        var schritt = richtung(GameService.Current.Undo);
        // Null means there was nothing to step. No log entry is written and no page is refreshed.
        if (schritt == null) return;

        // Only an open Gamelogic page is told to reload after a step.
        if (CurrentPage is Gamelogic)
            (((System.Windows.FrameworkElement)CurrentPage).DataContext as GamelogicViewModel)?.NachDemZurueck();
        GameService.Current.WriteLog($"{getan}: {schritt}");
    }

    /// <summary>Speichern — dorthin, wo die Show liegt, oder unter einem neu gewählten Pfad.</summary>

    private void ShowSpeichern(bool unterNeuemNamen)
    {
        // Ohne neuen Namen dorthin, wo die offene Show schon liegt
        var ziel = unterNeuemNamen ? null : ShowDatei.Aktuell;
        // A first save and Save as both need a target chosen. Cancelling leaves everything
        // unchanged.
        if (ziel == null)
        {
            var titel = ShowDatei.Aktuell == null ? "New show - where should it be kept?" : "Save show";
            var vorschlag = ShowDatei.Aktuell is { } alt ? Path.GetFileNameWithoutExtension(alt) : "New show";
            ziel = ZielWaehlen(titel, vorschlag);
            if (ziel == null) return;
        }

        try
        {
            ShowDatei.Speichern(ziel, true);
            GameService.Current.WriteLog("Show saved: " + ziel);
            // The title is updated only after the save succeeds.
            OnPropertyChanged(nameof(WindowTitle));
        }
        catch (Exception e)
        {
            Dialog.Melden("Could not save the show", e.Message);
        }
    }

    private void ShowOeffnen()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Title = "Open show",
            Filter = "DaldeTix show (*.daldetix)|*.daldetix",
            InitialDirectory = Directory.Exists(ShowDatei.Vorschlagsordner) ? ShowDatei.Vorschlagsordner : null,
        };
        if (dialog.ShowDialog() != true) return;

        // A backup is only made when the current state is not already held in its own show.
        var sichern = !ShowDatei.StehtInSeinerShow(true);
        if (!Frage($"Open \"{Path.GetFileNameWithoutExtension(dialog.FileName)}\"?" +
                   "\n\n" + SicherungsHinweis(sichern) + "DaldeTix restarts to load the show.", "Open show"))
            return;

        try
        {
            // Order: backup, silence, then load. Any failure shows a message and skips the
            // restart, so this process keeps running.
            if (sichern) ShowDatei.Sichern();

            // Stumm stellen, bevor die Show gewechselt wird.
            GameService.Current.Audio.StopAll(0);

            ShowDatei.Laden(dialog.FileName);
        }
        catch (Exception e)
        {
            Dialog.Melden("Could not open the show", e.Message);
            return;
        }

        Neustarten();

    }


    /// <summary>Eine neue, leere Show anlegen und mit ihr neu starten.</summary>
    private void NeueShow()
    {
        // Cancelling the target choice returns before any question, backup or change.
        var ziel = ZielWaehlen("New show - where should it be kept?", "New show");
        if (ziel == null) return;
        var sichern = !ShowDatei.StehtInSeinerShow(true);
        if (!Frage("Start the new, empty show \"" + System.IO.Path.GetFileNameWithoutExtension(ziel)
                + "\"?\n\n" + SicherungsHinweis(sichern) + "DaldeTix restarts with the new show.", "New show"))
            return;

        try
        {
            if (sichern) ShowDatei.Sichern();
            GameService.Current.Audio.StopAll(0); // stumm vor dem Wechsel (siehe ShowOeffnen)
            ShowDatei.NeuAnlegen(ziel);
        }
        catch (Exception e)
        {
            Dialog.Melden("Could not start a new show", e.Message);
            return;
        }
        Neustarten();
    }

    /// <summary>Was beim Wechsel mit der offenen Show passiert.</summary>
    internal static string SicherungsHinweis(bool sichern)
        => sichern
            ? "The current state is kept as a backup in\n"
              + Path.Combine(ShowDatei.Hauptordner, "Backups") + "\n\n"
            : ShowDatei.Aktuell == null ? string.Empty
                : $"\"{Path.GetFileNameWithoutExtension(ShowDatei.Aktuell)}\" is saved and stays where it is.\n\n";

    /// <summary>Wo eine Show liegt — der Ordner wird vorgeschlagen, ist aber kein Muss</summary>
    /// <returns>der Pfad, oder null wenn abgebrochen wurde</returns>
    private static string ZielWaehlen(string titel, string vorschlag)
    {
        var ordner = ShowDatei.Vorschlagsordner;
        // The folder is created so the dialog can start in it. If it already exists, this does
        // nothing.
        Directory.CreateDirectory(ordner);
        var dialog = new Microsoft.Win32.SaveFileDialog
        {
            Title = titel,
            Filter = "DaldeTix show (*.daldetix)|*.daldetix",
            InitialDirectory = ordner,
            FileName = vorschlag,
            OverwritePrompt = false, // gefragt wird unten, für das endgültige Ziel
        };
        if (dialog.ShowDialog() != true) return null; // Abbrechen verändert nichts

        // ZielFuer can change the chosen path, so the overwrite question checks the final path,
        // not the one the dialog showed.
        var neu = ShowDatei.ZielFuer(dialog.FileName);
        if (System.IO.File.Exists(neu))
            if (!Frage($"The show \"{System.IO.Path.GetFileNameWithoutExtension(neu)}\" already exists " +
                       $"in\n{System.IO.Path.GetDirectoryName(neu)}\n\nReplace it?", "Save show"))
                return null;
        return neu;
    }

    /// <summary>
    /// Beim Start ohne offene Show: eine neue anlegen, eine öffnen oder später.
    /// </summary>
    public void BeimStartNachShowFragen()
    {
        if (ShowDatei.Aktuell != null) return; // es ist schon eine Show offen

        var auswahl = Dialog.Waehlen(
            "Welcome to DaldeTix",
            "A show holds everything for one room: chapters, rules, panels, channels and sounds. "
                + "It lives in its own folder.\n\nStart with a new show, or open one you already have.",
            new[] { "New show...", "Open show...", "Later" });
        // "New show..." saves the current state under a new name, without a restart. "Later" or
        // any other result does nothing.
        if (auswahl == 0) ShowSpeichern(unterNeuemNamen: true);
        else if (auswahl == 1) ShowOeffnen();
    }

    /// <summary>
    /// Startet DaldeTix neu; der neue Prozess wartet, bis dieser beendet ist.
    /// </summary>
    private static void Neustarten()
    {
        // The new process gets this process id after "--after" and waits up to 10 seconds for it
        // to end. Without shell execute, the argument list is passed to the program directly.
        Process.Start(new ProcessStartInfo(Environment.ProcessPath)
        {
            ArgumentList = { "--after", Environment.ProcessId.ToString() },
            UseShellExecute = false,
        });
        // This process exits right away, and the new one takes over once it is gone.
        Application.Current.Shutdown();
    }

    /// <summary>Rückfrage vor etwas Bleibendem.</summary>
    private static bool Frage(string text, string titel)
        => Dialog.Fragen(titel, text);

    private void AddChapter()
    {
        // The number follows the count: with 2 chapters the next one is "Chapter 3".
        ChapterButtons.Add($"Chapter {ChapterButtons.Count + 1}");
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

public class RelayCommand : ICommand
{
    private readonly Action<object> _execute;
    private readonly Func<object, bool> _canExecute;

    public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    /// <summary>
    /// Without a canExecute function, the command is always enabled.
    /// </summary>
    public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);
    public void Execute(object parameter) => _execute(parameter);

    public event EventHandler CanExecuteChanged
    {
        // Enablement is only re-checked when WPF requeries, which is why lock and history changes
        // call InvalidateRequerySuggested.
        add => System.Windows.Input.CommandManager.RequerySuggested += value;
        remove => System.Windows.Input.CommandManager.RequerySuggested -= value;
    }
}
