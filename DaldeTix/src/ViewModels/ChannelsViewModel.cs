using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DaldeTix.Core.Game;
using DaldeTix.Services;
using DaldeTix.Transport.Devices;

namespace DaldeTix.ViewModels;

/// <summary>
/// The channel configuration.
///
/// The channel is the logical thing: an input or an output. It gets a device
/// and a port in the same row; open ports aim at the device, used ones are
/// not offered.
///
/// The operation is the game's own: everything changes in the channel list
/// of its <see cref="GameService"/>, acts through `Engine` and saves on the game.
///
/// Building: each channel is a <see cref="ChannelRow"/>.
/// </summary>
public sealed class ChannelsViewModel : INotifyPropertyChanged
{
    private readonly DeviceService _geraete;

    private string _message;
    private DispatcherTimer? _ruhewerte;
    private string? _gewaehlt;
    private string _kanalstand;

    private readonly GameService _game = GameService.Current;

    /// <summary>The kind choices for new channels, labels from one place.</summary>
    public IReadOnlyList<Option<ChannelKind>> KindChoices { get; } =
        Enum.GetValues<ChannelKind>()
            .Select(k => new Option<ChannelKind>(k, ChannelKinds.Label(k)))
            .ToList();

    /// <summary>The channels; edited in-place, never swapped out.</summary>
    public ObservableCollection<ChannelRow> ChannelRows { get; } = [];

    public ChannelsViewModel()
    {
        _geraete = _game.Devices;
        AddChannelCommand = new RelayCommand(value =>
            AddChannel(value is Option<ChannelKind> option ? option.Value
                : value is ChannelKind kind ? kind : ChannelKind.DigitalInput));

        // A connected box may change a choice (and the rows of this tab), a gone
        // box may hold a channel - either way: rebuild.
        _geraete.DevicesChanged += (_, _) => Nachreichen(LoadChannelsIfChanged);
        // Posted to the dispatcher so the rows are only touched on the UI thread, after the
        // current event.
        _geraete.PortStateChanged += (_, e) => Nachreichen(() => ZustandUebernehmen(e));
        // After an undo, any part of the list may differ, so the rows are always rebuilt without
        // comparing fingerprints.
        _game.Undo.Restored += (_, _) => Nachreichen(LoadChannels);

        LoadChannels();
    }

    public ICommand AddChannelCommand { get; }

    /// <summary>The output setting for a channel, created if missing.</summary>
    internal OutputSetting OutputSettingOf(string name, ChannelKind art)
    {
        var setting = _game.OutputSettings.GetOrAdd(name);
        // Set on every call, so the stored setting always follows the channel's current kind.
        setting.IsAnalog = art == ChannelKind.AnalogOutput;
        return setting;
    }

    internal void SaveOutputs()
    {
        // Stopped first, so a save that is still pending does not run a second time.
        _ruhewerte?.Stop();
        _game.SaveOutputSettings();
    }

    /// <summary>Rest values are entered in quick steps - collect and save them once.</summary>
    internal void SaveOutputsSoon()
    {
        if (_ruhewerte == null)
        {
            // Each call restarts the timer, so the save runs 300 ms after the last entry.
            // SaveOutputs stops the timer, so one Tick saves only once.
            _ruhewerte = new DispatcherTimer(DispatcherPriority.Background)
            { Interval = TimeSpan.FromMilliseconds(300) };
            _ruhewerte.Tick += (_, _) => SaveOutputs();
        }
        _ruhewerte.Stop();
        _ruhewerte.Start();
    }

    /// <summary>
    /// A channel was changed in the row: input key (kind, normally-open,
    /// debounce), or device and port.
    /// </summary>
    internal void SaveChannel(ChannelSettings kanal)
        => Sicher(async () =>
        {
            await _geraete.SaveChannelAsync(kanal);
            // No rebuild: the row that was edited already shows the new values.
            Fertig(null, neuAufbauen: false);
        });

    /// <summary>
    /// The switch button in a row: on the named output of the current game.
    /// Direct on the box, for checking the wiring.
    /// </summary>
    internal void TestSwitch(string name, bool an)
        => Sicher(() =>
        {
            _game.Engine.SetOutput(name, an);
            // Only reached when SetOutput did not throw. A failure shows Sicher's message instead.
            Message = "\"" + name + "\" switched " + (an ? "on" : "off") + ".";
            return Task.CompletedTask;
        });

    /// <summary>The test slider on an output row - the output level test.</summary>
    internal void TestLevel(string name, double prozent)
        => Sicher(() =>
        {
            _game.Engine.SetLevel(name, prozent);
            return Task.CompletedTask;
        });

    /// <summary>Reloads the rows once.</summary>
    public void Neuaufbau() => LoadChannels();

    /// <summary>
    /// A channel dragged to a new place in the list. The move is remembered
    /// for undo and the devices are saved.
    /// </summary>
    public void MoveChannel(ChannelRow gezogen, ChannelRow ziel, bool danach)
    {
        if (gezogen == null || ziel == null || ReferenceEquals(gezogen, ziel)) return;
        int von = ChannelRows.IndexOf(gezogen), nach = ChannelRows.IndexOf(ziel);
        if (von < 0 || nach < 0) return;

        // Dropping "after" targets the slot below the target row. Dragging row 1 after row 3 gives
        // 3 + 1 = 4, which becomes 3 once row 1 has left its place, so Move(1, 3) lands it just
        // below the old row 3.
        int index = nach + (danach ? 1 : 0);
        if (index > von) index--;                // below: the row's own old place drops away
        // A drop right above the next row or right below the previous row gives back the row's own
        // index, so nothing changes and no undo step is noted.
        if (index == von || index < 0 || index >= ChannelRows.Count) return;

        // Noted before the move so the undo snapshot holds the old order.
        _game.Undo.Remember("move channel \"" + gezogen.Model.Name + "\"");

        ChannelRows.Move(von, index);                   // LoadChannels does not run
        _geraete.MoveChannel(gezogen.Model.Name, ziel.Model.Name, danach);
        // Noting the new order here means a DevicesChanged raised by the move or the save finds
        // nothing new, and the rows already moved in place are not rebuilt.
        _kanalstand = Kanalstand();
        _game.SaveDevices();
    }

    /// <summary>Remembers which channel is being worked on (for the rebuild).</summary>
    public void Select(ChannelRow? zeile)
    {
        _gewaehlt = zeile?.Model.Name;
        foreach (var r in ChannelRows) r.IsSelected = ReferenceEquals(r, zeile);
    }

    public string Message { get => _message; private set { _message = value; Changed(nameof(Message)); } }

    /// <summary>
    /// Reloads the rows - unless the state last noted is still current.
    /// </summary>
    private void LoadChannelsIfChanged()
    {
        if (Kanalstand() != _kanalstand) LoadChannels();
    }

    /// <summary>
    /// A fingerprint of the list: name, kind, device and port per channel, in list order.
    /// Normally-open and debounce are not part of it, so changing them never triggers a rebuild.
    /// </summary>
    private string Kanalstand() => string.Join("|",
        _geraete.Channels.Select(c => $"{c.Name}\u0001{c.Kind}\u0001{c.DeviceId}\u0001{c.Port}"));

    private void LoadChannels()
    {
        // Noted before the rows are rebuilt, so events raised during the rebuild compare against
        // the current state.
        _kanalstand = Kanalstand();
        ChannelRows.Clear();
        var choices = Geraetewahl();

        // The devices by id, for the reported port state of a patched channel.
        var geraete = _geraete.Devices.ToDictionary(d => d.Id);

        foreach (var kanal in _geraete.Channels)
        {
            var zeile = new ChannelRow(this, kanal, choices);
            // A port state is only asked for when the channel is patched and its device is known
            // and has a box.
            if (kanal.IsPatched && geraete.TryGetValue(kanal.DeviceId, out var geraet) && geraet.HasBox)
                zeile.ZustandGemeldet(_geraete.GetPortState(geraet.Serial, kanal.Port));
            // The rows are new objects after every rebuild, so the selection is carried over by
            // name, ignoring case.
            zeile.IsSelected = string.Equals(kanal.Name, _gewaehlt, StringComparison.OrdinalIgnoreCase);
            ChannelRows.Add(zeile);
        }
    }

    /// <summary>
    /// A reported port state finds the rows of the channels that sit on this port of
    /// the device.
    /// </summary>
    private void ZustandUebernehmen(PortState stand)
    {
        var geraet = _geraete.Devices.FirstOrDefault(d =>
            string.Equals(d.Serial, stand.Serial, StringComparison.OrdinalIgnoreCase));
        if (geraet == null) return;
        foreach (var zeile in ChannelRows.Where(r =>
                     r.Model.DeviceId == geraet.Id && r.Model.Port == stand.Port))
            zeile.ZustandGemeldet(stand.Value);
    }

    /// <summary>
    /// The choice list for a device: "none" plus, for a kind, all devices that
    /// offer it, without a kind all.
    /// </summary>
    internal IReadOnlyList<DeviceOption> Geraetewahl(ChannelKind? art = null)
    {
        // An empty id stands for "none".
        List<DeviceOption> punkte = [new DeviceOption(string.Empty, "— none —")];
        punkte.AddRange(_geraete.Devices
            .Where(d => art == null || _geraete.Fits(d.Id, art.Value))
            .Select(d => new DeviceOption(d.Id, d.Name)));
        return punkte;
    }

    /// <summary>Whether a device counts for a kind.</summary>
    internal bool Fits(string? deviceId, ChannelKind art) => _geraete.Fits(deviceId, art);

    /// <summary>
    /// The port list for a device of a kind: "none" plus the ports the device
    /// service offers for the kind and the channel's own port.
    /// </summary>
    internal IReadOnlyList<PortOption> PortsOf(string? deviceId, ChannelKind art, int eigener)
    {
        // Port 0 stands for "none". An unknown or null device id leaves only this entry.
        List<PortOption> punkte = [new PortOption(0, "—")];
        var geraet = _geraete.Find(deviceId);
        if (geraet == null) return punkte;
        punkte.AddRange(_geraete.PortsFor(deviceId!, art, eigener)
            .Select(p => new PortOption(p, DeviceTypes.PortLabel(geraet.Type, p))));
        return punkte;
    }

    /// <summary>
    /// A device or a port was chosen in a row. The rows are rebuilt afterwards
    /// only if the channel list really changed.
    /// </summary>
    internal void PatchChannel(ChannelRow row, string deviceId, int port)
        => Sicher(async () =>
        {
            await _geraete.PatchAsync(row.Model.Name, deviceId, port);
            Fertig(null, neuAufbauen: false);
            // A patch can also change what other rows may choose, so the list is compared after
            // the current event and rebuilt only if it differs.
            Nachreichen(LoadChannelsIfChanged);
        });

    /// <summary>
    /// A channel added with the kind button - its name is the kind label
    /// with a number (free ones). No device, no port yet: it will be made
    /// right in the row.
    /// </summary>
    private void AddChannel(ChannelKind art) => Sicher(async () =>
    {
        // Names are compared ignoring case. With "<label> 1" and "<label> 2" taken, the new
        // channel gets "<label> 3".
        var namen = _geraete.Channels.Select(c => c.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var nummer = 1;
        string name;
        do
        {
            name = ChannelKinds.Label(art) + " " + nummer++;
        } while (namen.Contains(name));

        // Remembered before the save, so Undo removes the new channel again.
        _game.Undo.Remember("add channel \"" + name + "\"");
        await _geraete.SaveChannelAsync(new ChannelSettings { Name = name, Kind = art });
        Fertig("\"" + name + "\" added. Device and port are set in the same row.");
    });

    /// <summary>
    /// A channel renamed in the row: the channel is saved under the new name
    /// (the old name goes along as the key to replace), the output setting
    /// follows, and every rule reference is exchanged with it. A collision
    /// with an existing channel is caught first.
    /// </summary>
    internal void RenameChannel(ChannelRow row, string neu)
        => Sicher(async () =>
        {
            var alt = row.Model.Name;
            if (string.IsNullOrWhiteSpace(neu))
            {
                Message = "A channel needs a name.";
                // The rebuild puts the row's text back to the stored name.
                LoadChannels();
                return;
            }

            // Only a change of case is let through for the same channel, e.g. "pump" to "Pump".
            // Any other name already in use, ignoring case, is refused.
            if (!string.Equals(alt, neu, StringComparison.OrdinalIgnoreCase)
                && _geraete.Channels.Any(c => string.Equals(c.Name, neu, StringComparison.OrdinalIgnoreCase)))
            {
                Message = "A channel called \"" + neu + "\" already exists.";
                LoadChannels();
                return;
            }

            _game.Undo.Remember("rename channel \"" + alt + "\"");
            // The row's model takes the new name. A clone is saved, and the old name tells the
            // service which entry to replace.
            row.Model.Name = neu;
            await _geraete.SaveChannelAsync(row.Model.Clone(), alt);
            if (_game.OutputSettings.Rename(alt, neu))
                SaveOutputs();
            var umgestellt = _game.RenameChannel(alt, neu);
            // Noted so the change events that follow do not rebuild the rows again.
            _kanalstand = Kanalstand();
            Fertig(umgestellt > 0
                ? "Renamed. " + umgestellt + " rule reference(s) followed."
                : "Renamed.", neuAufbauen: false);
        });

    /// <summary>
    /// A channel duplicated: the new name (free variant of "name copy") with
    /// kind, normally-open and debounce, plus the output setting; the copy
    /// is placed right after the original.
    /// </summary>
    internal void DuplicateChannel(ChannelRow row)
        => Sicher(async () =>
        {
            var quelle = row.Model;
            var name = FreierName(quelle.Name);
            _game.Undo.Remember("duplicate channel \"" + quelle.Name + "\"");
            await _geraete.SaveChannelAsync(new ChannelSettings
            {
                Name = name,
                Kind = quelle.Kind,
                NormallyOpen = quelle.NormallyOpen,
                DebounceMs = quelle.DebounceMs,
            });
            // Both settings are created if missing and get IsAnalog from the source kind before
            // the values are copied.
            var alt = OutputSettingOf(quelle.Name, quelle.Kind);
            var neu = OutputSettingOf(name, quelle.Kind);
            neu.DefaultValue = alt.DefaultValue;
            neu.RestoreAutomatically = alt.RestoreAutomatically;
            neu.RestoreAfterMilliseconds = alt.RestoreAfterMilliseconds;
            neu.DefaultPercent = alt.DefaultPercent;
            SaveOutputs();
            // Placed only after the save, when the new channel exists. Fertig then rebuilds the
            // rows in the new order.
            _geraete.MoveChannel(name, quelle.Name, after: true);
            Fertig("\"" + name + "\" added - same settings, no port yet.");
        });

    /// <summary>
    /// Finds a free name, ignoring case: "Pump copy", then "Pump copy 2", "Pump copy 3", and so on.
    /// </summary>
    private string FreierName(string vorbild)
    {
        var namen = _geraete.Channels.Select(c => c.Name)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        var kandidat = vorbild + " copy";
        var n = 2;
        while (namen.Contains(kandidat))
            kandidat = $"{vorbild} copy {n++}";
        return kandidat;
    }

    /// <summary>
    /// A channel deleted; remembered first, so that Undo can take it back.
    /// </summary>
    internal void DeleteChannel(ChannelRow row)
        => Sicher(async () =>
        {
            // The snapshot must be taken before the removal for Undo to bring the channel back.
            _game.Undo.Remember("delete channel \"" + row.Model.Name + "\"");
            await _geraete.RemoveChannelAsync(row.Model.Name);
            Fertig("\"" + row.Model.Name + "\" deleted - Undo takes it back.");
        });

    /// <summary>Every change runs through here: a failure shows up as a message, not as a crash.</summary>
    private void Sicher(Func<Task> was)
    {
        // The task is discarded on purpose. Every exception is caught inside, so it never faults
        // unobserved. The part up to the first await runs synchronously on the caller's thread.
        _ = Ausfuehren();

        async Task Ausfuehren()
        {
            try
            {
                await was();
            }
            catch (Exception ex)
            {
                Message = "Did not work: " + ex.Message;
            }
        }
    }

    /// <summary>Saves, refreshes the pick lists, shows the message and rebuilds the rows if asked to.</summary>
    private void Fertig(string? meldung, bool neuAufbauen = true)
    {
        // Rest values still waiting on the timer are written before the devices are saved.
        if (_ruhewerte?.IsEnabled == true) SaveOutputs();
        _game.SaveDevices();
        PickLists.Current.RefreshChannels();     // the new/renamed channel is now offered everywhere
        Message = meldung;
        if (neuAufbauen) Nachreichen(LoadChannels);
    }

    /// <summary>Rebuilds after the current event (the building is heavy).</summary>
    private static void Nachreichen(Action action)
    {
        var disp = Application.Current?.Dispatcher;
        // Without a running WPF application there is no dispatcher, so the action runs at once.
        if (disp == null) action();
        else disp.BeginInvoke(action, DispatcherPriority.Background);
    }

    private static void OnUi(Action action)
    {
        var disp = Application.Current?.Dispatcher;
        if (disp == null || disp.CheckAccess()) action();
        else disp.BeginInvoke(action);
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Changed(params string[] names)
    {
        foreach (var name in names) PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
