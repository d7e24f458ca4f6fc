using DaldeTix.Core.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Rule = DaldeTix.Core.Rules.Rule;

namespace DaldeTix.Services;

/// <summary>
/// Der gemeinsame Container für Auswahllisten im Editor.
///
/// Die Audiodateien hängen an einer Stelle, unter <see cref="AppPaths.MediaFolder"/>.
/// Eine einzige, verzögert angelegte Instanz (<see cref="Current"/>) hält alle Listen.
/// </summary>
public sealed class PickLists : INotifyPropertyChanged
{
    /// <summary>
    /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first reads of Current still
    /// build only one instance. The constructor reads GameService.Current, which must be usable by
    /// the first access.
    /// </summary>
    private static readonly System.Lazy<PickLists> Lazy = new(() => new PickLists());

    public static PickLists Current => Lazy.Value;

    public ObservableCollection<string> AudioFiles { get; } = [];
    public ObservableCollection<string> Inputs { get; } = [];
    public ObservableCollection<string> Outputs { get; } = [];
    public ObservableCollection<string> AnalogOutputs { get; } = [];
    public ObservableCollection<string> DigitalOutputs { get; } = [];

    /// <summary>Alle definierten Kapitel.</summary>
    public ObservableCollection<string> Chapters { get; } = [];

    /// <summary>Kapitel ohne den Prolog, für Quelle und Ziel einer Weiche.</summary>
    public ObservableCollection<string> StoryChapters { get; } = [];

    /// <summary>Kapitel mit <c>Global</c> an erster Stelle, für die Zielwahl von Regeln.</summary>
    public ObservableCollection<string> RuleChapters { get; } = [];
    public ObservableCollection<string> RuleNames { get; } = [];

    public ObservableCollection<string> DmxTargets { get; } = [];
    public ObservableCollection<string> DmxEffects { get; } = [];
    public ObservableCollection<string> DmxScenes { get; } = [];
    public ObservableCollection<string> DmxChannels { get; } = [];

    public IReadOnlyList<string> ShellyColors => Shelly.ShellyColors.Names;

    public ObservableCollection<string> ShellyDevices { get; } = [];

    public ObservableCollection<string> DisplayNames { get; } = [];
    public ObservableCollection<string> DisplayVideos { get; } = [];
    public ObservableCollection<string> DisplayImages { get; } = [];
    public ObservableCollection<string> DisplaySounds { get; } = [];
    public ObservableCollection<string> DisplayPages { get; } = [];

    /// <summary>Alle definierten Wertespeicher, für „Wert setzen“ und die Bedingungszeile.</summary>
    public ObservableCollection<string> VariableNames { get; } = [];
    public IReadOnlyList<bool> BooleanValues { get; } = [true, false];

    /// <summary>
    /// Chapters, rule names and variables start from the loaded show; the editor refreshes them
    /// when they change.
    /// </summary>
    private PickLists()
    {
        RefreshAudioFiles();
        RefreshChannels();
        RefreshDmx();
        RefreshShelly();
        RefreshDisplays();
        var game = GameService.Current;
        RefreshChapters(game.Logic.Chapters.Select(c => c.Name));
        RefreshRuleNames(game.Rules);
        RefreshVariableNames(game.Variables.Definitions);
    }

    /// <summary>
    /// Übernimmt die gerade definierten Kapitel in alle Auswahllisten, die Kapitel nennen.
    /// </summary>
    public void RefreshChapters(IEnumerable<string> chapterNames)
    {
        var alle = chapterNames.ToList();

        Sync(Chapters, alle);

        // Der Prolog ist weder Quelle noch Ziel einer Weiche. Für Regeln steht <c>Global</c>
        // immer vorn und kommt nur einmal vor.
        Sync(StoryChapters, alle.Where(n => !DaldeTix.Core.Game.Chapter.IsPrologName(n)));
        // Any case variant of "Global" among the chapters is dropped, so exactly one "Global"
        // leads the list. For example, ["Global", "Intro", "global"] becomes ["Global", "Intro"].
        Sync(RuleChapters, new[] { "Global" }.Concat(alle.Where(n =>
            !string.Equals(n, "Global", System.StringComparison.OrdinalIgnoreCase))));
    }

    /// <summary>Die definierten Regeln, für <c>call &lt;regel&gt;</c> und die Probeausführung.</summary>
    public void RefreshRuleNames(IEnumerable<Rule> rules) =>
        Sync(RuleNames, rules.Select(r => r.Name).Where(n => !string.IsNullOrWhiteSpace(n)));

    /// <summary>
    /// Liest die definierten Wertespeicher neu ein.
    /// </summary>
    public void RefreshVariableNames(IEnumerable<VariableDefinition> definitions)
    {
        // Nur die Namen.
        Sync(VariableNames, definitions.Select(d => d.Name).Where(n => !string.IsNullOrWhiteSpace(n)));

        // The stamp rises and is announced even when the names are unchanged. That lets bindings
        // that depend on the definitions themselves re-evaluate. The collections raise their own
        // change events.
        VariableStamp++;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(VariableStamp)));
    }

    /// <summary>Hochgezählt, wenn sich die Wertespeicher ändern.</summary>
    public int VariableStamp { get; private set; }
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Die bekannten Namen für die Prüfung, zusammengestellt aus den Auswahllisten.
    /// </summary>
    public DaldeTix.Core.Rules.KnownNames AsKnownNames()
    {
        var names = new DaldeTix.Core.Rules.KnownNames();
        names.Inputs = DaldeTix.Core.Rules.KnownNames.Of(Inputs);
        names.Outputs = DaldeTix.Core.Rules.KnownNames.Of(Outputs);
        names.DigitalOutputs = DaldeTix.Core.Rules.KnownNames.Of(DigitalOutputs);
        names.AnalogOutputs = DaldeTix.Core.Rules.KnownNames.Of(AnalogOutputs);
        names.AudioFiles = DaldeTix.Core.Rules.KnownNames.Of(AudioFiles);
        // "Prolog" and "Global" always count as known chapters, whether or not they appear among
        // the defined chapters.
        names.Chapters = DaldeTix.Core.Rules.KnownNames.Of(Chapters.Concat(["Prolog", "Global"]));
        names.Markers = DaldeTix.Core.Rules.KnownNames.Of(VariableNames);
        // The definitions are read straight from the game service. Names differing only in case
        // are grouped first, so the first definition wins and ToDictionary never sees a duplicate
        // key.
        names.MarkerDefinitions = GameService.Current.Variables.Definitions
            .Where(d => !string.IsNullOrWhiteSpace(d.Name))
            .GroupBy(d => d.Name, System.StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), System.StringComparer.OrdinalIgnoreCase);
        names.Rules = DaldeTix.Core.Rules.KnownNames.Of(RuleNames);
        names.DmxTargets = DaldeTix.Core.Rules.KnownNames.Of(DmxTargets);
        names.DmxEffects = DaldeTix.Core.Rules.KnownNames.Of(DmxEffects);
        names.DmxScenes = DaldeTix.Core.Rules.KnownNames.Of(DmxScenes);
        names.Displays = DaldeTix.Core.Rules.KnownNames.Of(DisplayNames);
        names.DisplayPages = DaldeTix.Core.Rules.KnownNames.Of(DisplayPages);
        // Video, Bild und Ton zusammen in einem Satz.
        names.DisplayMedia = DaldeTix.Core.Rules.KnownNames.Of(
            DisplayVideos.Concat(DisplayImages).Concat(DisplaySounds));
        // Each device name maps to the keys of its supported outputs only. For duplicate names,
        // ignoring case, the first device is used.
        names.ShellyOutputs = GameService.Current.Shelly.Settings.Devices
            .Where(d => !string.IsNullOrWhiteSpace(d.Name))
            .GroupBy(d => d.Name, System.StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key,
                          g => DaldeTix.Core.Rules.KnownNames.Of(g.First().Outputs
                              .Where(o => o.IsSupported).Select(o => o.Key)),
                          System.StringComparer.OrdinalIgnoreCase);
        return names;
    }

    /// <summary>
    /// Liest den Dateibaum unter dem Medienordner neu ein und sortiert die relativen Pfade.
    /// </summary>
    public void RefreshAudioFiles()
    {
        var wurzel = AppPaths.MediaFolder;

        // A missing media folder yields an empty list, which clears the pick list. Paths are
        // relative with forward slashes, so "sfx\door.wav" on Windows becomes "sfx/door.wav".
        var gefunden = Directory.Exists(wurzel)
            ? Directory.GetFiles(wurzel, "*", SearchOption.AllDirectories)
                .Select(p => Path.GetRelativePath(wurzel, p).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
            : Enumerable.Empty<string>();

        Sync(AudioFiles, gefunden);
        // The display media lists are filtered from AudioFiles, so they must be refreshed after
        // it.
        RefreshDisplayMedia();
    }

    private static readonly string[] VideoEndungen = [".mp4", ".m4v", ".webm", ".mov", ".ogv"];
    private static readonly string[] BildEndungen = [".jpg", ".jpeg", ".png", ".gif", ".webp", ".bmp", ".avif", ".svg"];
    private static readonly string[] TonEndungen = [".mp3", ".wav", ".ogg", ".m4a", ".aac", ".flac"];

    /// <summary>
    /// GetExtension returns only the last extension with its dot, so "a.tar.MP4" yields ".MP4",
    /// which matches ".mp4" ignoring case.
    /// </summary>
    private static bool Hat(string datei, string[] endungen) =>
        endungen.Contains(Path.GetExtension(datei), StringComparer.OrdinalIgnoreCase);

    /// <summary>Die Seiten für die Anzeigen: <c>@panel</c>, dann die Unterordner mit einer
    /// <c>index.html</c> und die HTML-Dateien im Inhaltsordner.</summary>
    public void RefreshDisplayPages()
    {
        // "@panel" always comes first, even when the folder is missing or reading it throws.
        var seiten = new List<string> { "@panel" };
        try
        {
            var ordner = AppPaths.DisplayContentFolder;
            if (Directory.Exists(ordner))
            {
                // Subfolders come before loose files, and each group is sorted on its own. A
                // folder is listed by its name, a file with its ".html" extension.
                seiten.AddRange(Directory.GetDirectories(ordner)
                    .Where(d => File.Exists(Path.Combine(d, "index.html")))
                    .Select(Path.GetFileName).OrderBy(n => n,
                        StringComparer.CurrentCultureIgnoreCase));
                seiten.AddRange(Directory.GetFiles(ordner, "*.html")
                    .Select(Path.GetFileName).OrderBy(n => n,
                        StringComparer.CurrentCultureIgnoreCase));
            }
        }
        catch (IOException)
        {
        }
        Sync(DisplayPages, seiten);
    }

    /// <summary>Video, Bild und Tonfeld speisen sich aus der Gesamtliste der Mediendateien.</summary>
    public void RefreshDisplayMedia()
    {
        Sync(DisplayVideos, AudioFiles.Where(f => Hat(f, VideoEndungen)));
        Sync(DisplayImages, AudioFiles.Where(f => Hat(f, BildEndungen)));
        Sync(DisplaySounds, AudioFiles.Where(f => Hat(f, TonEndungen)));
    }

    public void RefreshDmx()
    {
        var ges = GameService.Current.Dmx.Settings;

        Sync(DmxTargets, ges.TargetNames);
        Sync(DmxEffects, ges.Effects.Select(e => e.Name).Where(n => !string.IsNullOrWhiteSpace(n)));
        Sync(DmxChannels, ges.ChannelNames);
        Sync(DmxScenes, ges.Scenes.Select(x => x.Name).Where(n => !string.IsNullOrWhiteSpace(n)));
    }

    public void RefreshShelly() =>
        Sync(ShellyDevices, GameService.Current.Shelly.Settings.Devices.Select(d => d.Name).Where(n => !string.IsNullOrWhiteSpace(n)));

    public void RefreshDisplays()
    {
        Sync(DisplayNames, GameService.Current.Display.Settings.Names);
        RefreshDisplayPages();
    }

    /// <summary>
    /// Übernimmt die Ein- und Ausgänge der Geräte in die Auswahllisten des Editors.
    /// </summary>
    public void RefreshChannels()
    {
        var ges = GameService.Current.Devices;

        Sync(Inputs, ges.InputChannels);
        Sync(Outputs, ges.OutputChannels);
        Sync(AnalogOutputs, GameService.Current.Devices.AnalogOutputChannels);
        Sync(DigitalOutputs, GameService.Current.Devices.DigitalOutputChannels);
    }

    // Gleicht die Liste Eintrag für Eintrag ab, statt sie neu zu füllen: unveränderte
    // Einträge bleiben stehen.
    private static void Sync(ObservableCollection<string> ziel, IEnumerable<string> soll)
    {
        // Distinct uses ordinal, case-sensitive equality and keeps each first occurrence. This is
        // also the comparison the later passes use.
        var liste = soll.Distinct().ToList();

        // Going backwards keeps the remaining indices valid while removing.
        for (int i = ziel.Count - 1; i >= 0; i--)
            if (!liste.Contains(ziel[i]))
                ziel.RemoveAt(i);

        // After step i, ziel[0..i] equals liste[0..i]. So IndexOf can only find an item at i or
        // later, and Move pulls it forward. For example, [A,B,C] with target [C,A] becomes [A,C]
        // after removal, then [C,A] after one Move.
        for (int i = 0; i < liste.Count; i++)
        {
            if (i < ziel.Count && ziel[i] == liste[i])
                continue;

            int vorhanden = ziel.IndexOf(liste[i]);
            if (vorhanden >= 0)
                ziel.Move(vorhanden, i);
            else
                ziel.Insert(i, liste[i]);
        }
    }
}
