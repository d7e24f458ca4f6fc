using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Transport.Devices;
using Newtonsoft.Json.Linq;

namespace DaldeTix.Services;

/// <summary>
/// Das Spiel: baut alle Teile und fügt sie zusammen - die Regelmaschine mit dem Ton, den
/// Geräten als Ausgängen, DMX, Shelly und den Anzeigen, das Protokoll, die Uhr, und die
/// Teile der Show (Regeln, Merker, Ausgänge, Geräte, Kapitel, Panels), geladen aus der
/// lokalen Kopie und dorthin gespeichert.
/// </summary>
public sealed partial class GameService
{
    private static readonly Lazy<GameService> Einzig = new(() => new GameService());

    /// <summary>Das eine Spiel des Programms; der erste Zugriff baut es.</summary>
    public static GameService Current => Einzig.Value;

    /// <summary>Ob das Spiel schon gebaut ist; ein abgewiesener zweiter Start baut es nie.</summary>
    public static bool IstGebaut => Einzig.IsValueCreated;

    private readonly Dispatcher? _oberflaeche;
    private readonly DispatcherTimer? _uhr;
    private readonly Stopwatch _seitTakt = Stopwatch.StartNew();

    private GameService()
    {
        Log = new MessageLog();
        Audio = new NAudioPlayer(Log);
        Devices = new DeviceService(Log, options: Geraetesuche());
        Engine = new RuleEngine(Audio, Devices, Log);
        Dmx = new DmxService(Log, Engine);
        Shelly = new ShellyService(Log);
        Display = new DisplayService(Log);
        Engine.Dmx = Dmx.Engine;
        Engine.Shelly = Shelly.Engine;
        Engine.Display = Display.Engine;

        // Die Regeln laufen auf dem Thread des Fensters.
        _oberflaeche = Application.Current?.Dispatcher;
        if (_oberflaeche is { } d)
        {
            Engine.Post = arbeit => d.BeginInvoke(arbeit);
            Engine.IsOnThread = d.CheckAccess;
        }

        Laden();

        Undo = new UndoHistory(Log);
        Undo.Add(() => RuleJson.Serialize(Rules), json => { Setzen(Rules, json); SaveRules(); });
        Undo.Add(() => RuleJson.Serialize(Variables.Definitions), json => { Setzen(Variables.Definitions, json); SaveVariables(); });
        Undo.Add(() => RuleJson.Serialize(OutputSettings), json =>
        {
            OutputSettings.Settings = RuleJson.Deserialize<OutputMap>(json)?.Settings ?? new();
            SaveOutputSettings();
        });
        Undo.Add(() => RuleJson.Serialize(Geraetestand()), json =>
        {
            var stand = RuleJson.Deserialize<Geraetedatei>(json) ?? new();
            Devices.Load(stand.Devices, stand.Channels);
            SaveDevices();
        });
        Undo.Add(() => RuleJson.Serialize(Logic), json => { Logic = RuleJson.Deserialize<LogicSettings>(json) ?? new(); SaveLogic(); });
        Undo.Add(() => RuleJson.Serialize(Panels), json => { Panels = RuleJson.Deserialize<PanelSet>(json) ?? new(); SavePanels(); });
        Undo.Add(Display.ToJson, Display.Replace);
        Undo.Add(Dmx.ToJson, Dmx.Replace);
        Undo.Add(Shelly.ToJson, Shelly.Replace);

        // Erst nach dem Laden: die Auswahllisten lesen selbst aus diesem Spiel.
        // Der Stand, den eine Box beim Verbinden meldet, ist kein Ereignis: er wird nur vermerkt.
        Devices.InputChanged += (_, e) => AufOberflaeche(() =>
        {
            if (e.IsInitial) State.SetInput(e.Channel, e.Value);
            else Raise(new InputChanged(e.Channel, e.Value));
        });
        Devices.DevicesChanged += (_, _) => AufOberflaeche(() => PickLists.Current.RefreshChannels());
        State.OutputChanged += _ => ZustandGeaendert();
        Variables.Changed += (_, _) => ZustandGeaendert();

        // Die Spieluhr tickt, solange das Programm läuft; sie zählt auch die Rückläufe der Ausgänge.
        if (_oberflaeche is not null)
        {
            _uhr = new DispatcherTimer(DispatcherPriority.Normal, _oberflaeche) { Interval = TimeSpan.FromMilliseconds(100) };
            _uhr.Tick += async (_, _) =>
            {
                var vergangen = _seitTakt.Elapsed;
                _seitTakt.Restart();
                try { await Engine.TickAsync(vergangen); }
                catch (Exception ex) { WriteLog("Timer: " + ex.Message); }
                ZustandGeaendert();
            };
            _uhr.Start();
        }
    }

    /// <summary>Das Protokoll hinter <see cref="WriteLog"/>.</summary>
    public MessageLog Log { get; }
    public NAudioPlayer Audio { get; }
    public DeviceService Devices { get; }
    public RuleEngine Engine { get; }
    public DmxService Dmx { get; }
    public ShellyService Shelly { get; }
    public DisplayService Display { get; }
    public UndoHistory Undo { get; }

    public GameState State => Engine.State;
    public List<Rule> Rules => Engine.Rules;
    public VariableStore Variables => State.Variables;
    public OutputMap OutputSettings => State.OutputSettings;

    /// <summary>Die Kapitel der Show.</summary>
    public LogicSettings Logic { get; private set; } = new();

    /// <summary>Die Panels des Gamemasters, je Kapitel; ihre Reset-Liste geht an die Regelmaschine.</summary>
    public PanelSet Panels
    {
        get => _panels;
        private set { _panels = value; Engine.ResetList = value.ResetList; }
    }
    private PanelSet _panels = new();

    public bool IsRunning => State.IsRunning;
    public bool IsProlog => State.IsInProlog;

    /// <summary>Der Zustand hat sich geändert (Ausgänge, Merker, Kapitel, Uhr).</summary>
    public event EventHandler? StateChanged;

    public void WriteLog(string message) => Log.Write(message);

    /// <summary>Ein Ereignis an die Regeln; Fehler landen im Protokoll.</summary>
    public void Raise(GameEvent gameEvent) => _ = RaiseAsync(gameEvent);

    private async Task RaiseAsync(GameEvent gameEvent)
    {
        try { await Engine.RaiseAsync(gameEvent); }
        catch (Exception ex) { WriteLog($"{gameEvent.Describe()}: {ex.Message}"); }
        ZustandGeaendert();
    }

    private void ZustandGeaendert() => AufOberflaeche(() =>
    {
        Display.PublishState(State);
        StateChanged?.Invoke(this, EventArgs.Empty);
    });

    /// <summary>Ein Kanal heißt anders: alle Regeln und Panels ziehen nach.</summary>
    /// <returns>Wie viele Stellen umgestellt wurden.</returns>
    public int RenameChannel(string oldName, string newName)
    {
        var regeln = ChannelRenamer.Rename(Rules, oldName, newName);
        var panels = Panels.RenameChannel(oldName, newName);
        if (regeln > 0) SaveRules();
        if (panels > 0) SavePanels();
        return regeln + panels;
    }

    /// <summary>Die Hardware in Gang: Anzeigen, Shelly, die Geräte-Master.</summary>
    public async Task StartHardwareAsync()
    {
        try
        {
            Display.AllowOutput();
            Shelly.Engine.Start();
            await Devices.StartAsync();
        }
        catch (Exception ex) { WriteLog("The hardware could not be started: " + ex.Message); }
    }

    /// <summary>Alles herunterfahren; jeder Teil für sich, damit einer, der scheitert, die anderen nicht aufhält.</summary>
    public async Task ShutdownHardwareAsync()
    {
        _uhr?.Stop();
        Versuchen(Display.Shutdown);
        Versuchen(Shelly.Engine.Dispose);
        Versuchen(Dmx.Engine.Dispose);
        Versuchen(Audio.Dispose);
        try { await Devices.DisposeAsync(); }
        catch (Exception ex) { WriteLog("Shutdown: " + ex.Message); }
    }

    private void Versuchen(Action arbeit)
    {
        try { arbeit(); }
        catch (Exception ex) { WriteLog("Shutdown: " + ex.Message); }
    }

    // ---- die Teile der Show: laden aus der lokalen Kopie, speichern dorthin ----

    private static string RulesFile => AppPaths.ShowFile("Rules.json");
    private static string VariablesFile => AppPaths.ShowFile("Variables.json");
    private static string OutputsFile => AppPaths.ShowFile("Outputs.json");
    private static string DevicesFile => AppPaths.ShowFile("Devices.json");
    private static string LogicFile => AppPaths.ShowFile("Logic.json");
    private static string PanelsFile => AppPaths.ShowFile("Panels.json");

    private void Laden()
    {
        if (Lesen<List<Rule>>(RulesFile) is { } regeln) Rules.AddRange(regeln);
        if (Lesen<List<VariableDefinition>>(VariablesFile) is { } merker) Variables.Definitions.AddRange(merker);
        Variables.ResetToDefaults();
        if (Lesen<OutputMap>(OutputsFile) is { } ausgaenge) OutputSettings.Settings = ausgaenge.Settings;
        var geraete = Lesen<Geraetedatei>(DevicesFile);
        if (geraete != null) AlteArtenMerken(geraete.Channels, Lesen<JObject>(DevicesFile));
        geraete ??= new();
        Devices.Load(geraete.Devices, geraete.Channels);
        Logic = Lesen<LogicSettings>(LogicFile) ?? new();
        Panels = Lesen<PanelSet>(PanelsFile) ?? new();
        KapitelfolgeSetzen();
    }

    public void SaveRules()
    {
        Schreiben(RulesFile, Rules);
        PickLists.Current.RefreshRuleNames(Rules);
    }

    public void SaveVariables()
    {
        Schreiben(VariablesFile, Variables.Definitions);
        PickLists.Current.RefreshVariableNames(Variables.Definitions);
    }

    public void SaveOutputSettings() => Schreiben(OutputsFile, OutputSettings);

    /// <summary>Die Kanal-Auswahllisten folgen den Geräten selbst (DevicesChanged).</summary>
    public void SaveDevices() => Schreiben(DevicesFile, Geraetestand());

    public void SaveLogic()
    {
        Schreiben(LogicFile, Logic);
        KapitelfolgeSetzen();
        PickLists.Current.RefreshChapters(Logic.Chapters.Select(c => c.Name));
    }

    public void SavePanels() => Schreiben(PanelsFile, Panels);

    /// <summary>Die Regelmaschine spielt die Kapitel in der Folge der Show.</summary>
    private void KapitelfolgeSetzen()
    {
        State.ChapterOrder.Clear();
        State.ChapterOrder.AddRange(Logic.Chapters.Select(c => c.Name));
    }

    /// <summary>
    /// Ein Kanal, der in der Datei keine Art trägt (eine ältere Show), bekommt sie in
    /// DeviceService.Load von seinem Port.
    /// </summary>
    private static void AlteArtenMerken(List<ChannelSettings> kanaele, JObject? datei)
    {
        var gelesen = (datei?.GetValue("Channels", StringComparison.OrdinalIgnoreCase) as JArray)?.ToList() ?? [];
        for (var i = 0; i < kanaele.Count && i < gelesen.Count; i++)
            kanaele[i].KindFromOldFile = gelesen[i] is JObject k && k.GetValue("Kind", StringComparison.OrdinalIgnoreCase) is null;
    }

    private Geraetedatei Geraetestand() => new() { Devices = Devices.Devices.ToList(), Channels = Devices.Channels.ToList() };

    private T? Lesen<T>(string datei) where T : class
    {
        if (!File.Exists(datei)) return null;
        try { return RuleJson.Deserialize<T>(AppPaths.ReadJson(datei)); }
        catch (Exception ex)
        {
            WriteLog($"{Path.GetFileName(datei)} could not be loaded: {ex.Message}");
            return null;
        }
    }

    private void Schreiben(string datei, object inhalt)
    {
        try { File.WriteAllText(datei, RuleJson.Serialize(inhalt)); }
        catch (Exception ex) { WriteLog($"{Path.GetFileName(datei)} could not be saved: {ex.Message}"); }
    }

    private static void Setzen<T>(List<T> liste, string json)
    {
        liste.Clear();
        liste.AddRange(RuleJson.Deserialize<List<T>>(json) ?? new());
    }

    /// <summary>
    /// Wohin die Gerätesuche ruft, eine Einstellung dieses Rechners (<c>Network.json</c> im Grundordner,
    /// Feld <c>DeviceDiscovery</c>, etwa ["127.0.0.1"] für den Stand-in); ohne sie alle Subnetze.
    /// </summary>
    private DeviceHostOptions? Geraetesuche()
    {
        var datei = Path.Combine(AppPaths.BaseFolder, "Network.json");
        if (!File.Exists(datei)) return null;
        try
        {
            var adressen = JsonSerializer.Deserialize<Netzwerk>(File.ReadAllText(datei))?.DeviceDiscovery;
            return adressen is { Count: > 0 } ? new DeviceHostOptions { BroadcastAddresses = adressen.Select(IPAddress.Parse).ToList() } : null;
        }
        catch (Exception ex) when (ex is IOException or JsonException or FormatException)
        {
            WriteLog("Network.json could not be read: " + ex.Message);
            return null;
        }
    }

    private sealed class Netzwerk
    {
        public List<string>? DeviceDiscovery { get; set; }
    }

    private void AufOberflaeche(Action arbeit)
    {
        if (_oberflaeche is null || _oberflaeche.CheckAccess()) arbeit();
        else _oberflaeche.BeginInvoke(arbeit);
    }

    /// <summary>Die Datei der Geräte: die Boxen und ihre Kanäle.</summary>
    private sealed class Geraetedatei
    {
        public List<DeviceSettings> Devices { get; set; } = new();
        public List<ChannelSettings> Channels { get; set; } = new();
    }
}
