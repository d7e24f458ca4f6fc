/*
 * Backs the DMX page by mirroring the show's DmxSettings as row objects in observable collections.
 * Every edit takes the same path: Merken notes it for undo, the settings model is changed, the DMX
 * service saves it, and then rows and the names offered elsewhere are refreshed. Einlesen rebuilds
 * all rows from the settings and keeps the selected effect and scene by name. Attach hooks undo
 * and starts a 200 ms timer that copies the engine's output frame into the rows, and Detach undoes
 * both. DmxSceneItem edits a scene's entries through the page's Merken and Geaendert.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;
using DaldeTix.Core.Rules;
using DaldeTix.Dmx;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// The DMX page: output and USB adapter, decoders and lamps, groups, effects and scenes.
/// Every change is noted for undo first, then made on the show's DMX settings and saved.
/// </summary>
public sealed class DmxViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Settings reads through this service on every access, so settings replaced by an undo or a
    /// load are seen at once.
    /// </summary>
    private readonly GameService _game = GameService.Current;
    /// <summary>
    /// This timer runs only between Attach and Detach.
    /// </summary>
    private readonly DispatcherTimer _live;
    /// <summary>
    /// It is created on the first delayed save and then reused, and each quick edit restarts it.
    /// </summary>
    private DispatcherTimer? _bald;
    /// <summary>
    /// This is the status text shown on the page, set by rows through Meldung.
    /// </summary>
    private string? _message;
    private DmxEffectItem? _effekt;
    private DmxSceneItem? _szene;

    /// <summary>The effect kinds a dropdown can offer, labelled as the effect row shows them.</summary>
    public static IReadOnlyList<Option<DmxEffectKind>> EffectKinds { get; } =
        Enum.GetValues<DmxEffectKind>().Select(k => new Option<DmxEffectKind>(k, DmxEffectItem.TextOf(k))).ToList();

    /// <summary>
    /// The directions are labelled with their enum names.
    /// </summary>
    public static IReadOnlyList<Option<DmxChaseDirection>> Directions { get; } =
        Enum.GetValues<DmxChaseDirection>().Select(d => new Option<DmxChaseDirection>(d, d.ToString())).ToList();

    /// <summary>
    /// This fixes the order and labels of the output dropdown, and SelectedOutput maps the stored
    /// value onto one of these entries.
    /// </summary>
    public static IReadOnlyList<Option<DmxOutputKind>> OutputChoices { get; } =
    [
        new(DmxOutputKind.None, "No output"),
        new(DmxOutputKind.UsbPro, "USB adapter (DMX USB Pro)"),
        new(DmxOutputKind.ArtNet, "Art-Net"),
        new(DmxOutputKind.Sacn, "sACN (E1.31)"),
    ];

    public static IReadOnlyList<string> FixtureTypes => DmxFixtureTypes.All;

    /// <summary>
    /// Einlesen rebuilds these collections wholesale. Single adds and deletes change the settings
    /// list and the matching collection together.
    /// </summary>
    public ObservableCollection<DmxFixtureItem> Fixtures { get; } = [];
    public ObservableCollection<DmxDecoderItem> Decoders { get; } = [];
    public ObservableCollection<DmxGroupItem> Groups { get; } = [];
    public ObservableCollection<DmxEffectItem> Effects { get; } = [];
    public ObservableCollection<DmxSceneItem> Scenes { get; } = [];
    public ObservableCollection<UsbAdapterOption> UsbAdapters { get; } = [];

    /// <summary>The lamps that belong to no decoder.</summary>
    public IEnumerable<DmxFixtureItem> LooseFixtures => Fixtures.Where(f => !f.Model.IsDecoderLamp);

    public DmxViewModel()
    {
        // Live values refresh five times a second while the page is attached.
        _live = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        _live.Tick += (_, _) => LiveAuffrischen();

        AddDecoderCommand = new RelayCommand(_ => DecoderHinzufuegen());
        // A command parameter of the wrong type arrives as null, and the handler then does
        // nothing.
        DeleteDecoderCommand = new RelayCommand(p => DecoderLoeschen(p as DmxDecoderItem));
        AddLampCommand = new RelayCommand(p => (p as DmxDecoderItem)?.AddLamp());
        // The decoder that holds the lamp is looked up first, and if none holds it, nothing is
        // removed.
        RemoveLampCommand = new RelayCommand(p =>
            Decoders.FirstOrDefault(d => p is DmxFixtureItem l && d.Enthaelt(l))?.RemoveLamp(p as DmxFixtureItem));
        // Without a type as parameter, a dimmer is added.
        AddFixtureCommand = new RelayCommand(p => LampeHinzufuegen(p as string ?? DmxFixtureTypes.Dimmer));
        DeleteFixtureCommand = new RelayCommand(p => LampeLoeschen(p as DmxFixtureItem));

        AddGroupCommand = new RelayCommand(_ => GruppeHinzufuegen());
        DeleteGroupCommand = new RelayCommand(p => GruppeLoeschen(p as DmxGroupItem));
        AddAllCommand = new RelayCommand(p => (p as DmxGroupItem)?.AddAll());
        // The member is removed from the first group whose Members contain it.
        RemoveMemberCommand = new RelayCommand(p =>
            Groups.FirstOrDefault(g => p is DmxMemberItem m && g.Members.Contains(m))?.RemoveMember(p as DmxMemberItem));

        AddEffectCommand = new RelayCommand(_ => EffektHinzufuegen());
        DeleteEffectCommand = new RelayCommand(p => EffektLoeschen(p as DmxEffectItem));
        // A preset applies to the selected effect only. Any other parameter, or no selection, does
        // nothing.
        ApplyPresetCommand = new RelayCommand(p =>
        {
            if (p is DmxEffectPresets.Preset preset) SelectedEffect?.ApplyPreset(preset);
        });

        AddSceneCommand = new RelayCommand(_ => SzeneHinzufuegen());
        DeleteSceneCommand = new RelayCommand(p => SzeneLoeschen(p as DmxSceneItem));
        // The entry is built from the page's NewEntryTarget and NewEntryEffect, and blank values
        // add nothing.
        AddSceneEntryCommand = new RelayCommand(_ => SelectedScene?.EintragHinzufuegen(NewEntryTarget, NewEntryEffect));
        RemoveSceneEntryCommand = new RelayCommand(p => SelectedScene?.EintragEntfernen(p as DmxSceneEntry));

        RefreshUsbCommand = new RelayCommand(_ => AdapterEinlesen());

        // Rows are built here so bindings have data before Attach.
        Einlesen();
    }

    internal DmxSettings Settings => _game.Dmx.Settings;

    // ===========================================================
    // Lebenszyklus
    // ===========================================================

    public void Attach()
    {
        // Removing the handler first keeps a repeated Attach from hooking it twice.
        _game.Undo.Restored -= UndoGeholt;
        _game.Undo.Restored += UndoGeholt;
        // Read in again: an undo while the page was hidden may have replaced the settings.
        Einlesen();
        _live.Start();
    }

    public void Detach()
    {
        _game.Undo.Restored -= UndoGeholt;
        _live.Stop();
    }

    /// <summary>After an undo the settings are other objects, so everything is read in again.</summary>
    private void UndoGeholt(object? sender, EventArgs e)
        => Dispatcher.CurrentDispatcher.BeginInvoke(Einlesen, DispatcherPriority.Background);

    /// <summary>
    /// The row objects are all new afterwards, so the selection is carried over by name. If that
    /// name is gone, the first row is selected, or none when the list is empty.
    /// </summary>
    public void Einlesen()
    {
        var effekt = SelectedEffect?.Name;
        var szene = SelectedScene?.Name;

        Fixtures.Clear();
        foreach (var f in Settings.Fixtures)
            Fixtures.Add(new DmxFixtureItem(this, f));
        Decoders.Clear();
        foreach (var d in Settings.DeviceNames.ToList())
            Decoders.Add(new DmxDecoderItem(this, d));
        Groups.Clear();
        foreach (var g in Settings.Groups)
            Groups.Add(new DmxGroupItem(this, g));
        Effects.Clear();
        foreach (var e in Settings.Effects)
            Effects.Add(new DmxEffectItem(this, e));
        Scenes.Clear();
        foreach (var s in Settings.Scenes)
            Scenes.Add(new DmxSceneItem(this, s));

        // For example, with "Effect 2" selected and still present after an undo, its new row is
        // selected. If it was deleted, "Effect 1" or whichever effect comes first is chosen.
        SelectedEffect = Effects.FirstOrDefault(e => e.Name == effekt) ?? Effects.FirstOrDefault();
        SelectedScene = Scenes.FirstOrDefault(s => s.Name == szene) ?? Scenes.FirstOrDefault();
        WarnungenAuffrischen();
        AdapterEinlesen();
        Melde(nameof(LooseFixtures));
        // An empty property name tells bindings that every property of the page may have changed.
        Melde(string.Empty);
    }

    // ===========================================================
    // Merken und Speichern
    // ===========================================================

    internal void Merken(string was, string? schluessel = null) => _game.Undo.Remember(was, schluessel);

    /// <summary>
    /// Saves the DMX settings. A change the engine must take up at once (a kind, a preset, an
    /// address, a member) saves now; a plain value edit is saved once the quick steps stop.
    /// </summary>
    internal void Geaendert(bool sofort)
    {
        // An immediate save also stops a pending delayed save, through Speichern.
        if (sofort)
        {
            Speichern();
            return;
        }
        if (_bald == null)
        {
            // Background priority lets the save wait behind input and rendering work.
            _bald = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(300) };
            _bald.Tick += (_, _) => Speichern();
        }
        // Stopping and starting moves the deadline to 300 ms after the latest edit. For example,
        // edits at 0, 200 and 400 ms lead to one save at about 700 ms.
        _bald.Stop();
        _bald.Start();
    }

    private void Speichern()
    {
        // Stopping the timer here keeps a delayed save from writing again right after an immediate
        // one.
        _bald?.Stop();
        _game.Dmx.Save();
    }

    public string? Message
    {
        get => _message;
        // Melde with no argument reports "Message" through CallerMemberName.
        private set { _message = value; Melde(); }
    }

    internal void Meldung(string? text) => Message = text;

    /// <summary>The names scenes and group members choose from follow the page (saving refreshed the rules' pick list).</summary>
    internal void ZieleNachAussen()
    {
        // Scene rows reload their entries, because renames rewrite those entries in the model.
        foreach (var s in Scenes) s.ZieleAuffrischen();
        Melde(nameof(TargetNames));
        Melde(nameof(EffectNames));
        Melde(nameof(LooseFixtures));
    }

    internal void WarnungenAuffrischen()
    {
        foreach (var f in Fixtures) f.WarnungAuffrischen();
        foreach (var d in Decoders) d.WarnungAuffrischen();
    }

    internal void GruppenMitgliederAuffrischen()
    {
        foreach (var g in Groups) g.MitgliederEinlesen();
    }

    private void LiveAuffrischen()
    {
        var maschine = _game.Dmx.Engine;
        // The frame is read once per tick, so every fixture row shows values from the same frame.
        var bild = maschine.Frame;
        foreach (var f in Fixtures) f.LiveKanaele(bild);
        foreach (var d in Decoders) d.LiveMelden();
        foreach (var g in Groups) g.LiveAuffrischen(maschine);
    }

    /// <summary>
    /// Moves row <paramref name="a"/> before or after row <paramref name="b"/>, in the rows and
    /// in the model list the rows stand for, so both keep the same order.
    /// </summary>
    public static void Verschieben<TZeile, TModell>(ObservableCollection<TZeile> zeilen, IList<TModell> modelle,
        TZeile a, TZeile b, bool danach, Func<TZeile, TModell> modellVon)
    {
        // Nothing moves when a row is null, missing from the rows, or dropped onto itself.
        if (a is null || b is null || ReferenceEquals(a, b)) return;
        int von = zeilen.IndexOf(a), ziel = zeilen.IndexOf(b);
        if (von < 0 || ziel < 0) return;
        // Once the row has left its place, a target below it moves up by one.
        var nach = ziel + (danach ? 1 : 0);
        if (nach > von) nach--;
        // Dropping a row just before its next row, or just after its previous one, leaves it in
        // place.
        if (nach == von) return;
        zeilen.Move(von, nach);

        var modell = modellVon(a);
        var alt = modelle.IndexOf(modell);
        // If the model is not in the list, only the rows move.
        if (alt < 0) return;
        modelle.RemoveAt(alt);
        // b's index is read again after the removal, so no shift correction is needed here. If b's
        // model is absent, a goes to the end.
        var bei = modelle.IndexOf(modellVon(b));
        modelle.Insert(bei < 0 ? modelle.Count : bei + (danach ? 1 : 0), modell);
    }

    /// <summary>A name of the form "Effect 3" that nothing in <paramref name="vergeben"/> has yet.</summary>
    private static string FreierName(string stamm, Func<string, bool> vergeben)
    {
        // Counting starts at 1 and the first unused number is taken. For example, if only "Effect
        // 2" exists, the result is "Effect 1", and if 1 and 2 both exist, it is "Effect 3".
        var n = 1;
        while (vergeben($"{stamm} {n}")) n++;
        return $"{stamm} {n}";
    }

    // ===========================================================
    // Ausgang
    // ===========================================================

    public bool IsEnabled
    {
        get => Settings.Enabled;
        set => Ausgang(value ? "Switched DMX on" : "Switched DMX off", () => Settings.Enabled = value);
    }

    public Option<DmxOutputKind>? SelectedOutput
    {
        // This returns null if the stored output has no entry in OutputChoices.
        get => OutputChoices.FirstOrDefault(o => o.Value == Settings.Output);
        set
        {
            // Re-selecting the current output makes no undo step and no save.
            if (value is null || value.Value == Settings.Output) return;
            Ausgang("Changed the DMX output", () => Settings.Output = value.Value);
        }
    }

    public bool IsUsb => Settings.Output == DmxOutputKind.UsbPro;
    public bool IsArtNet => Settings.Output == DmxOutputKind.ArtNet;
    public bool IsSacn => Settings.Output == DmxOutputKind.Sacn;

    public string ArtNetAddress
    {
        get => Settings.ArtNetAddress;
        // Null becomes an empty string, and surrounding spaces are removed before storing.
        set => Ausgang("Changed the Art-Net address", () => Settings.ArtNetAddress = (value ?? string.Empty).Trim());
    }

    public int ArtNetUniverse
    {
        get => Settings.ArtNetUniverse;
        // The universe is clamped to 0–32767, so 40000 is stored as 32767 and -1 as 0.
        set => Ausgang("Changed the Art-Net universe", () => Settings.ArtNetUniverse = Math.Clamp(value, 0, 32767));
    }

    public string SacnAddress
    {
        get => Settings.SacnAddress;
        set => Ausgang("Changed the sACN address", () => Settings.SacnAddress = (value ?? string.Empty).Trim());
    }

    public int SacnUniverse
    {
        get => Settings.SacnUniverse;
        // sACN universes are clamped to 1–63999, so 0 is stored as 1 and 70000 as 63999.
        set => Ausgang("Changed the sACN universe", () => Settings.SacnUniverse = Math.Clamp(value, 1, 63999));
    }

    public string NetworkInterface
    {
        get => Settings.NetworkInterface;
        set => Ausgang("Changed the network interface", () => Settings.NetworkInterface = (value ?? string.Empty).Trim());
    }

    /// <summary>The chosen adapter; the drop-down keeps it through Wertwahl, also when the list is read again.</summary>
    public string UsbSerial
    {
        get => Settings.UsbSerial;
        set
        {
            // A null from the dropdown, or the same serial again, leaves the settings untouched
            // and adds no undo step.
            if (value is null || value == Settings.UsbSerial) return;
            Ausgang("Changed the USB DMX adapter", () => Settings.UsbSerial = value);
        }
    }

    /// <summary>One output setting: noted, changed, saved and taken up by the engine at once.</summary>
    private void Ausgang(string was, Action setzen)
    {
        // The note comes before the change, so undo captures the old value.
        Merken(was);
        setzen();
        // Output settings save immediately, not through the 300 ms delay, so the engine switches
        // output at once.
        Speichern();
        // Refreshing every property also updates IsUsb, IsArtNet, IsSacn and SelectedOutput after
        // a change of output kind.
        Melde(string.Empty);
    }

    /// <summary>
    /// The adapters the driver finds now. "First found" stays first, and a chosen adapter that
    /// is not plugged in stays in the list, so the choice does not fall away by itself.
    /// </summary>
    private void AdapterEinlesen()
    {
        var gefunden = UsbProSink.List(out var fehler);
        UsbAdapters.Clear();
        // The empty serial stands for the first adapter found and always heads the list.
        UsbAdapters.Add(new UsbAdapterOption(string.Empty, "The first adapter found"));
        foreach (var a in gefunden)
            UsbAdapters.Add(new UsbAdapterOption(a.Serial, a.Label));
        // For example, if the stored adapter is unplugged, its serial is added with "(not
        // connected)" after its label, so the dropdown still has an entry for it.
        if (!string.IsNullOrWhiteSpace(Settings.UsbSerial) && UsbAdapters.All(a => a.Value != Settings.UsbSerial))
            UsbAdapters.Add(new UsbAdapterOption(Settings.UsbSerial, UsbProSink.LabelOf(Settings.UsbSerial) + " (not connected)"));
        // This holds the text that UsbProSink.List gave through its out parameter.
        UsbProblem = fehler;
        Melde(nameof(UsbProblem));
    }

    public string? UsbProblem { get; private set; }

    public ICommand RefreshUsbCommand { get; }

    // ===========================================================
    // Decoder und Lampen
    // ===========================================================

    public ICommand AddDecoderCommand { get; }
    public ICommand DeleteDecoderCommand { get; }
    public ICommand AddLampCommand { get; }
    public ICommand RemoveLampCommand { get; }
    public ICommand AddFixtureCommand { get; }
    public ICommand DeleteFixtureCommand { get; }

    /// <summary>A new decoder with its first channel on the next free address, and its group.</summary>
    private void DecoderHinzufuegen()
    {
        // The decoder's name also names its group, so it must be free among fixture and group
        // names and among decoder names, ignoring case.
        var name = FreierName(DmxFixtureTypes.DecoderDefaultName,
            n => Settings.IsNameTaken(n) || Settings.DeviceNames.Contains(n, StringComparer.OrdinalIgnoreCase));
        var lampe = new DmxFixture
        {
            Name = DmxFixtureTypes.DecoderLampName(name, 1), Device = name, Type = DmxFixtureTypes.Dimmer,
            Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Dimmer),
        };
        // The address is chosen once the channel count is known, so the whole span fits at the
        // next free address.
        lampe.Address = Settings.NextFreeAddress(lampe.Channels.Count);
        Merken($"Added decoder \"{name}\"");
        Settings.Fixtures.Add(lampe);
        // The decoder is a target of its own through the group of its name.
        Settings.Groups.Add(new DmxGroup { Name = name, Fixtures = [lampe.Name] });
        Speichern();
        // All rows are rebuilt so that the new decoder row, its lamp and its group show up
        // together.
        Einlesen();
        ZieleNachAussen();
        Meldung($"Added \"{name}\" at DMX {lampe.Address}.");
    }

    private void DecoderLoeschen(DmxDecoderItem? decoder)
    {
        if (decoder is null) return;
        Merken($"Deleted decoder \"{decoder.Name}\"");
        // Lamp names are collected before the fixtures go, so they can be stripped from other
        // groups afterwards.
        var namen = decoder.Lamps.Select(l => l.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
        // Every fixture whose Device matches the decoder name, ignoring case, is removed, along
        // with the group of that name.
        Settings.Fixtures.RemoveAll(f => string.Equals(f.Device, decoder.Name, StringComparison.OrdinalIgnoreCase));
        Settings.Groups.RemoveAll(g => string.Equals(g.Name, decoder.Name, StringComparison.OrdinalIgnoreCase));
        foreach (var g in Settings.Groups)
            g.Fixtures.RemoveAll(namen.Contains);
        Speichern();
        Einlesen();
        ZieleNachAussen();
        Meldung($"Deleted \"{decoder.Name}\". Undo brings it back.");
    }

    /// <summary>A fixture of its own, of the chosen type, on the next free address.</summary>
    private void LampeHinzufuegen(string typ)
    {
        var kanaele = DmxFixtureTypes.ChannelsOf(typ);
        // A custom type gets names like "Fixture 1", and other types use their type name, such as
        // "Dimmer 1".
        var name = FreierName(typ == DmxFixtureTypes.Custom ? "Fixture" : typ, n => Settings.IsNameTaken(n));
        var lampe = new DmxFixture { Name = name, Type = typ, Channels = kanaele, Address = Settings.NextFreeAddress(kanaele.Count) };
        Merken($"Added fixture \"{name}\"");
        Settings.Fixtures.Add(lampe);
        // Only the new row is added, so the other rows and the selection stay as they are.
        Fixtures.Add(new DmxFixtureItem(this, lampe));
        WarnungenAuffrischen();
        Speichern();
        GruppenMitgliederAuffrischen();
        ZieleNachAussen();
    }

    private void LampeLoeschen(DmxFixtureItem? lampe)
    {
        if (lampe is null) return;
        Merken($"Deleted fixture \"{lampe.Name}\"");
        Settings.Fixtures.Remove(lampe.Model);
        foreach (var g in Settings.Groups)
            g.Fixtures.RemoveAll(n => string.Equals(n, lampe.Name, StringComparison.OrdinalIgnoreCase));
        Fixtures.Remove(lampe);
        WarnungenAuffrischen();
        Speichern();
        GruppenMitgliederAuffrischen();
        ZieleNachAussen();
    }

    /// <summary>A fixture renamed: scenes, the reset scene, groups and rules follow the name.</summary>
    internal bool RenameFixture(DmxFixtureItem lampe, string? neu)
    {
        // A blank name or the unchanged name returns false without any undo step. The check is
        // case-sensitive, so "lamp" to "Lamp" still counts as a rename.
        neu = (neu ?? string.Empty).Trim();
        var alt = lampe.Model.Name;
        if (neu.Length == 0 || neu == alt) return false;
        if (Settings.IsNameTaken(neu, lampe.Model))
        {
            Meldung($"\"{neu}\" is already the name of a fixture or group.");
            return false;
        }
        Merken($"Renamed fixture \"{alt}\"");
        // The model is renamed first, then the references inside the settings, then group member
        // lists, and then the rules. The rules file is saved only if a rule was rewritten.
        lampe.Model.Name = neu;
        Settings.RenameInside(alt, neu, isEffect: false);
        foreach (var g in Settings.Groups)
            for (var i = 0; i < g.Fixtures.Count; i++)
                if (string.Equals(g.Fixtures[i], alt, StringComparison.OrdinalIgnoreCase)) g.Fixtures[i] = neu;
        RegelnNachfuehren(DmxRenamer.RenameTarget(_game.Rules, alt, neu));
        Speichern();
        GruppenMitgliederAuffrischen();
        ZieleNachAussen();
        return true;
    }

    /// <summary>
    /// A decoder renamed: its lamps name the new decoder, and its group with the rules that
    /// target it follow.
    /// </summary>
    internal bool RenameDecoder(DmxDecoderItem decoder, string? neu)
    {
        neu = (neu ?? string.Empty).Trim();
        var alt = decoder.Name;
        if (neu.Length == 0 || neu == alt) return false;
        // The group is looked up under the old name before the checks. It is null when the decoder
        // has no group.
        var gruppe = Settings.FindGroup(alt);
        // The new name clashes if another decoder already has it, ignoring case, or if IsNameTaken
        // reports it when given the decoder's group.
        if (Settings.DeviceNames.Any(d => !string.Equals(d, alt, StringComparison.OrdinalIgnoreCase)
                                   && string.Equals(d, neu, StringComparison.OrdinalIgnoreCase))
            || Settings.IsNameTaken(neu, gruppe))
        {
            Meldung($"\"{neu}\" is already in use.");
            return false;
        }
        Merken($"Renamed decoder \"{alt}\"");
        // Every lamp of the decoder now points at the new name, and the lamp names are left as
        // they were.
        foreach (var lampe in Settings.LampsOf(alt))
            lampe.Device = neu;
        // Without a group, only the lamps change, and no rules or inner references are rewritten.
        if (gruppe is not null)
        {
            gruppe.Name = neu;
            Settings.RenameInside(alt, neu, isEffect: false);
            RegelnNachfuehren(DmxRenamer.RenameTarget(_game.Rules, alt, neu));
            // The group row is told its name changed, since its model was renamed directly.
            Groups.FirstOrDefault(g => ReferenceEquals(g.Model, gruppe))?.NameGeaendert();
        }
        Speichern();
        GruppenMitgliederAuffrischen();
        ZieleNachAussen();
        return true;
    }

    // ===========================================================
    // Gruppen
    // ===========================================================

    public ICommand AddGroupCommand { get; }
    public ICommand DeleteGroupCommand { get; }
    public ICommand AddAllCommand { get; }
    public ICommand RemoveMemberCommand { get; }

    private void GruppeHinzufuegen()
    {
        // The name must be free among fixtures and groups, for example "Group 1".
        var name = FreierName("Group", n => Settings.IsNameTaken(n));
        Merken($"Added group \"{name}\"");
        var gruppe = new DmxGroup { Name = name };
        Settings.Groups.Add(gruppe);
        Groups.Add(new DmxGroupItem(this, gruppe));
        Speichern();
        ZieleNachAussen();
    }

    private void GruppeLoeschen(DmxGroupItem? gruppe)
    {
        if (gruppe is null) return;
        Merken($"Deleted group \"{gruppe.Name}\"");
        Settings.Groups.Remove(gruppe.Model);
        Groups.Remove(gruppe);
        Speichern();
        ZieleNachAussen();
        // The message comes after the save, telling the user that undo restores the group.
        Meldung($"Deleted \"{gruppe.Name}\". Undo brings it back.");
    }

    internal void RenameGroup(DmxGroupItem gruppe, string? neu)
    {
        neu = (neu ?? string.Empty).Trim();
        var alt = gruppe.Model.Name;
        if (neu.Length == 0 || neu == alt) return;
        if (Settings.IsNameTaken(neu, gruppe.Model))
        {
            Meldung($"\"{neu}\" is already the name of a fixture or group.");
            return;
        }
        Merken($"Renamed group \"{alt}\"");
        // The model is renamed before the references, and rules are saved only if any rule named
        // the old name.
        gruppe.Model.Name = neu;
        Settings.RenameInside(alt, neu, isEffect: false);
        RegelnNachfuehren(DmxRenamer.RenameTarget(_game.Rules, alt, neu));
        Speichern();
        // The row refreshes its name after saving, because the model was changed underneath it.
        gruppe.NameGeaendert();
        ZieleNachAussen();
    }

    // ===========================================================
    // Effekte
    // ===========================================================

    public ICommand AddEffectCommand { get; }
    public ICommand DeleteEffectCommand { get; }
    public ICommand ApplyPresetCommand { get; }

    public DmxEffectItem? SelectedEffect
    {
        get => _effekt;
        set
        {
            // Setting the same row again does nothing, and otherwise the IsSelected flags move so
            // that at most one row is flagged.
            if (ReferenceEquals(_effekt, value)) return;
            if (_effekt != null) _effekt.IsSelected = false;
            _effekt = value;
            if (_effekt != null) _effekt.IsSelected = true;
            Melde();
        }
    }

    private void EffektHinzufuegen()
    {
        // Effect names are checked only against other effects, not against fixture or group names.
        var name = FreierName("Effect", n => Settings.FindEffect(n) != null);
        Merken($"Added effect \"{name}\"");
        var effekt = new DmxEffect { Name = name };
        // The first preset for the new effect's kind fills in its values, and if that kind has no
        // presets, the defaults stay.
        DmxEffectPresets.For(effekt.Kind).FirstOrDefault()?.Apply(effekt);
        Settings.Effects.Add(effekt);
        var zeile = new DmxEffectItem(this, effekt);
        Effects.Add(zeile);
        SelectedEffect = zeile;
        Speichern();
        ZieleNachAussen();
    }

    private void EffektLoeschen(DmxEffectItem? effekt)
    {
        if (effekt is null) return;
        Merken($"Deleted effect \"{effekt.Name}\"");
        var index = Effects.IndexOf(effekt);
        Settings.Effects.Remove(effekt.Model);
        Effects.Remove(effekt);
        // The selection stays at the same position. Deleting row 1 of 4 selects the new row 1, and
        // deleting the last of 3 selects index 1. Deleting the only effect gives index -1, which
        // yields null.
        SelectedEffect = Effects.ElementAtOrDefault(Math.Min(index, Effects.Count - 1));
        Speichern();
        ZieleNachAussen();
        Meldung($"Deleted \"{effekt.Name}\". Undo brings it back.");
    }

    internal void RenameEffect(DmxEffectItem effekt, string? neu)
    {
        neu = (neu ?? string.Empty).Trim();
        var alt = effekt.Model.Name;
        if (neu.Length == 0 || neu == alt) return;
        // Other effects are told apart by reference, and the names are compared ignoring case.
        if (Settings.Effects.Any(e => e != effekt.Model && string.Equals(e.Name, neu, StringComparison.OrdinalIgnoreCase)))
        {
            Meldung($"\"{neu}\" is already the name of another effect.");
            return;
        }
        Merken($"Renamed effect \"{alt}\"");
        effekt.Model.Name = neu;
        // isEffect true makes RenameInside rewrite effect references rather than target names.
        Settings.RenameInside(alt, neu, isEffect: true);
        RegelnNachfuehren(DmxRenamer.RenameEffect(_game.Rules, alt, neu));
        Speichern();
        ZieleNachAussen();
    }

    // ===========================================================
    // Szenen
    // ===========================================================

    public ICommand AddSceneCommand { get; }
    public ICommand DeleteSceneCommand { get; }
    public ICommand AddSceneEntryCommand { get; }
    public ICommand RemoveSceneEntryCommand { get; }

    public IEnumerable<string> TargetNames => Settings.TargetNames;
    /// <summary>
    /// Effects with blank names are left out of the choices.
    /// </summary>
    public IEnumerable<string> EffectNames => Settings.Effects.Select(e => e.Name).Where(n => !string.IsNullOrWhiteSpace(n));

    /// <summary>The target and effect the next scene entry is made of.</summary>
    public string? NewEntryTarget { get; set; }
    public string? NewEntryEffect { get; set; }

    public DmxSceneItem? SelectedScene
    {
        get => _szene;
        // Selecting the same scene raises no change.
        set { if (ReferenceEquals(_szene, value)) return; _szene = value; Melde(); }
    }

    private void SzeneHinzufuegen()
    {
        var name = FreierName("Scene", n => Settings.FindScene(n) != null);
        Merken($"Added scene \"{name}\"");
        var szene = new DmxScene { Name = name };
        Settings.Scenes.Add(szene);
        var zeile = new DmxSceneItem(this, szene);
        Scenes.Add(zeile);
        SelectedScene = zeile;
        Speichern();
    }

    private void SzeneLoeschen(DmxSceneItem? szene)
    {
        if (szene is null) return;
        Merken($"Deleted scene \"{szene.Name}\"");
        Settings.Scenes.Remove(szene.Model);
        Scenes.Remove(szene);
        // After a deletion, the first remaining scene is selected, or none.
        SelectedScene = Scenes.FirstOrDefault();
        Speichern();
    }

    internal bool RenameScene(DmxSceneItem szene, string? neu)
    {
        neu = (neu ?? string.Empty).Trim();
        var alt = szene.Model.Name;
        if (neu.Length == 0 || neu == alt) return false;
        // A scene name must differ, ignoring case, from every other scene.
        if (Settings.Scenes.Any(s => s != szene.Model && string.Equals(s.Name, neu, StringComparison.OrdinalIgnoreCase)))
        {
            Meldung($"\"{neu}\" is already the name of another scene.");
            return false;
        }
        Merken($"Renamed scene \"{alt}\"");
        szene.Model.Name = neu;
        // Only the rules are rewritten for a scene rename, and they are saved only if any rule
        // changed.
        RegelnNachfuehren(DmxRenamer.RenameScene(_game.Rules, alt, neu));
        Speichern();
        return true;
    }

    /// <summary>Rules that named the old name were rewritten; they are saved with it.</summary>
    private void RegelnNachfuehren(int umgestellt)
    {
        // The count comes from the renamer, and zero leaves the rules file as it is.
        if (umgestellt > 0) _game.SaveRules();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when none is given.
    /// </summary>
    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// <summary>A scene: its name and the effects it starts on its targets.</summary>
public sealed class DmxSceneItem : DmxZeile
{
    /// <summary>
    /// The page that owns this scene, used to note undo steps, save and rename.
    /// </summary>
    private readonly DmxViewModel _seite;

    public DmxSceneItem(DmxViewModel seite, DmxScene model)
    {
        _seite = seite;
        Model = model;
        // The collection holds the same entry objects as the model list, so both must be changed
        // together, as the methods below do.
        Entries = new ObservableCollection<DmxSceneEntry>(model.Entries);
    }

    public DmxScene Model { get; }
    public ObservableCollection<DmxSceneEntry> Entries { get; }

    public string Name
    {
        get => Model.Name;
        // The change is raised after the attempt, so bindings reread Model.Name, which still holds
        // the old name if the rename was refused.
        set { _seite.RenameScene(this, value); Melde(); }
    }

    internal void ZieleAuffrischen()
    {
        // A rename of a target or an effect rewrites the entries in place; the rows show them anew.
        Entries.Clear();
        foreach (var e in Model.Entries) Entries.Add(e);
    }

    internal void EintragHinzufuegen(string? ziel, string? effekt)
    {
        // A blank target or effect adds nothing and makes no undo step.
        if (string.IsNullOrWhiteSpace(ziel) || string.IsNullOrWhiteSpace(effekt)) return;
        _seite.Merken($"Added \"{effekt}\" on \"{ziel}\" to scene \"{Name}\"");
        var eintrag = new DmxSceneEntry { Fixture = ziel, Effect = effekt };
        Model.Entries.Add(eintrag);
        Entries.Add(eintrag);
        // Entries save at once rather than after a delay.
        _seite.Geaendert(true);
    }

    internal void EintragEntfernen(DmxSceneEntry? eintrag)
    {
        // Only an entry that is in the model list is removed, so a stale row changes nothing.
        if (eintrag is null || !Model.Entries.Contains(eintrag)) return;
        _seite.Merken($"Removed \"{eintrag.Effect}\" on \"{eintrag.Fixture}\" from scene \"{Name}\"");
        Model.Entries.Remove(eintrag);
        Entries.Remove(eintrag);
        _seite.Geaendert(true);
    }
}
