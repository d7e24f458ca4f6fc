using System.Collections;
using System.Collections.ObjectModel;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Dmx;
using DaldeTix.Shelly;
using DaldeTix.Transport.Devices;

namespace DaldeTix.Services;

/// <summary>
/// Auswahllisten für die Aktionsfelder: alles Erreichbare, was man auswählen kann,
/// statt es in ein Feld zu tippen. Die Regeln bleiben Text in der Datei;
/// die Listen sind nur die Schreibhilfe. Sie sind veränderlich:
/// Kapitel und Regelnamen ändern sich im Lauf der Arbeit.
/// </summary>
public sealed class PickLists
{
    /// <summary>
    /// The lists are built lazily on first access. The constructor already reads
    /// GameService.Current, so that must be usable by then.
    /// </summary>
    private static readonly Lazy<PickLists> Lazy = new(() => new PickLists());

    /// <summary>
    /// Eine einzige geteilte Liste je Sorte (Kapitelnamen, Audiodateinamen, DMX-Ziele):
    /// gesammelt einmal pflegen, überall auswählbar.
    /// </summary>
    public static PickLists Current => Lazy.Value;

    /// <summary>Audiodateien des Medienordners.</summary>
    public ObservableCollection<string> AudioFiles { get; }
    /// <summary>Eingänge – die je Gerät vorhandenen Kanäle.</summary>
    public ObservableCollection<string> Inputs { get; }
    /// <summary>
    /// Ausgänge – die je Gerät vorhandenen Kanäle.
    /// </summary>
    public ObservableCollection<string> Outputs { get; }
    /// <summary>Wahrheitswerte für an/aus.</summary>
    public IReadOnlyList<bool> BooleanValues { get; } = [true, false];

    /// <summary>Analog-Ausgaben der Geräte.</summary>
    public ObservableCollection<string> AnalogOutputs { get; } = [];

    /// <summary>Digital-Ausgaben der Geräte.</summary>
    public ObservableCollection<string> DigitalOutputs { get; } = [];

    /// <summary>Kapitelnamen – goto-chapter und chapter in Bedingungen.</summary>
    public ObservableCollection<string> Chapters { get; }

    /// <summary>Kapitelnamen der Story (ohne Prolog) – set start chapter.</summary>
    public ObservableCollection<string> StoryChapters { get; } = [];

    /// <summary>Kapitelbereiche der Regeln (Global + Kapitel) – Regelspalte Kapitel.</summary>
    public ObservableCollection<string> RuleChapters { get; } = [];

    /// <summary>Regelnamen.</summary>
    public ObservableCollection<string> RuleNames { get; }

    /// <summary>Variablennamen.</summary>
    public ObservableCollection<string> VariableNames { get; } = [];

    /// <summary>DMX-Ziele, -Effekte, -Szenen und -Kanäle.</summary>
    public ObservableCollection<string> DmxTargets { get; } = [];
    public ObservableCollection<string> DmxEffects { get; } = [];
    public ObservableCollection<string> DmxScenes { get; } = [];
    public ObservableCollection<string> DmxChannels { get; } = [];

    public ObservableCollection<string> ShellyDevices { get; } = [];

    public IReadOnlyList<string> ShellyColors => DaldeTix.Shelly.ShellyColors.Names;

    private PickLists()
    {
        AudioFiles = [];
        Inputs = [];
        Outputs = [];
        Chapters = [];
        RuleNames = [];
        RefreshAudioFiles();
        RefreshChannels();
        RefreshDmx();
        RefreshShelly();
    }

    /// <summary>Nach jedem DMX-Speichern.</summary>
    public void RefreshDmx()
    {
        var settings = GameService.Current.Dmx.Settings;
        Sync(DmxTargets, settings.TargetNames);
        Sync(DmxEffects, settings.Effects.Select(e => e.Name).Where(n => !string.IsNullOrWhiteSpace(n)));
        Sync(DmxChannels, settings.ChannelNames);
        Sync(DmxScenes, settings.Scenes.Select(x => x.Name).Where(n => !string.IsNullOrWhiteSpace(n)));
    }

    /// <summary>Nach jedem Shelly-Speichern – wie bei DMX.</summary>
    public void RefreshShelly()
    {
        Sync(ShellyDevices, GameService.Current.Shelly.Settings.Devices.Select(d => d.Name)
            .Where(n => !string.IsNullOrWhiteSpace(n)));
    }

    /// <summary>Nach jeder Änderung der Variablenliste.</summary>
    public void RefreshVariableNames(IEnumerable<VariableDefinition> definitions) =>
        Sync(VariableNames, definitions.Select(d => d.Name)
            .Where(n => !string.IsNullOrWhiteSpace(n)));

    /// <summary>
    /// Die Listen als Namenskenntnis für die Regelprüfung, samt den unterstützten
    /// Ausgängen je Shelly-Gerät.
    /// </summary>
    public KnownNames AsKnownNames()
    {
        // Prolog and Global are always valid chapter names in rules, even when the file does not
        // list them as sections.
        var kenntnis = new KnownNames
        {
            Inputs = KnownNames.Of(Inputs),
            Outputs = KnownNames.Of(Outputs),
            DigitalOutputs = KnownNames.Of(DigitalOutputs),
            AnalogOutputs = KnownNames.Of(AnalogOutputs),
            AudioFiles = KnownNames.Of(AudioFiles),
            Chapters = KnownNames.Of(Chapters.Concat(["Prolog", "Global"])),
            Markers = KnownNames.Of(VariableNames),
            Rules = KnownNames.Of(RuleNames),
            DmxTargets = KnownNames.Of(DmxTargets),
            DmxEffects = KnownNames.Of(DmxEffects),
            DmxScenes = KnownNames.Of(DmxScenes),
            ShellyOutputs = GameService.Current.Shelly.Settings.Devices
                .Where(d => !string.IsNullOrWhiteSpace(d.Name))
                .GroupBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(
                    g => g.Key,
                    g => KnownNames.Of(
                        g.First().Outputs.Where(o => o.IsSupported).Select(o => o.Key)),
                    StringComparer.OrdinalIgnoreCase),
        };
        return kenntnis;
    }

    /// <summary>
    /// Nach jedem Datei- oder Stationswechsel: die Kapitel der Datei für
    /// Kapitelauswahl, Startkapitel und Regelbereiche.
    /// </summary>
    public void RefreshChapters(IEnumerable<string> sectionNames)
    {
        var namen = sectionNames.ToList();
        Sync(Chapters, namen);
        Sync(StoryChapters, namen.Where(n => !Chapter.IsPrologName(n)));
        // Global always comes first among the rule chapters, with no duplicate even if the file
        // has its own Global section.
        Sync(RuleChapters, new[] { "Global" }.Concat(
            namen.Where(n => !string.Equals(n, "Global", StringComparison.OrdinalIgnoreCase))));
    }

    /// <summary>Nach jeder Änderung der Regelliste, damit die Wahlfelder aktuell bleiben.</summary>
    public void RefreshRuleNames(IEnumerable<DaldeTix.Core.Rules.Rule> rules) =>
        Sync(RuleNames, rules.Select(r => r.Name).Where(n => !string.IsNullOrWhiteSpace(n)));

    /// <summary>
    /// Updates the bound list in place instead of replacing it, so views keep their selection and
    /// get only minimal change events. Duplicates in soll are dropped, and the result matches
    /// soll's order.
    /// </summary>
    private static void Sync(ObservableCollection<string> ziel, IEnumerable<string> soll)
    {
        var liste = soll.Distinct().ToList();

        // Überflüssige Einträge      raus ...
        for (int i = ziel.Count - 1; i >= 0; i--)
            if (!liste.Contains(ziel[i])) ziel.RemoveAt(i);

        // ... und die Reihenfolge der Soll-Liste herstellen.
        for (int i = 0; i < liste.Count; i++)
        {
            if (i < ziel.Count && ziel[i] == liste[i]) continue;
            int alt = ziel.IndexOf(liste[i]);
            // Moving an existing entry, rather than removing and inserting it, keeps a selected
            // value from being lost.
            if (alt >= 0) ziel.Move(alt, i);       // vorhanden: behutsam verschieben
            else ziel.Insert(i, liste[i]);         // fehlt: einfügen
        }
    }

    /// <summary>
    /// Die Audiodateien des Medienordners samt Unterordnern, als relative Pfade
    /// mit '/' und nach Namen sortiert.
    /// </summary>
    public void RefreshAudioFiles()
    {
        string wurzel = AppPaths.MediaFolder;
        // Paths use '/' on every platform so that rule text stays the same regardless of the
        // system separator. A missing media folder gives an empty list.
        IEnumerable<string> datein = Directory.Exists(wurzel)
            ? [.. Directory.GetFiles(wurzel, "*", SearchOption.AllDirectories)
                .Select(p => Path.GetRelativePath(wurzel, p).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)]
            : [];
        Sync(AudioFiles, datein);
    }

    /// <summary>
    /// Nach jedem Gerätespeichern und beim Öffnen einer Datei: die Ein- und Ausgänge
    /// der Geräte, analoge und digitale Ausgänge getrennt.
    /// </summary>
    public void RefreshChannels()
    {
        var devices = GameService.Current.Devices;
        Sync(Inputs, devices.InputChannels);
        Sync(Outputs, devices.OutputChannels);
        Sync(AnalogOutputs, GameService.Current.Devices.AnalogOutputChannels);
        Sync(DigitalOutputs, GameService.Current.Devices.DigitalOutputChannels);
    }
}
