using System.Net.Sockets;
using DaldeTix.Core.Rules;

namespace DaldeTix.Transport.Devices;

/// <summary>
/// The connection between the <b>device tab</b> and the real boxes. It holds the
/// device settings, knows the <see cref="DeviceHost"/> and translates both directions.
/// </summary>
/// <remarks>
/// The device settings are the single place in DaldeTix where hardware becomes channels:
/// every <see cref="ChannelSettings"/> with a <see cref="ChannelSettings.DeviceId"/>
/// <em>is</em> its port on a device. The rules know only the channel name as before, the
/// <see cref="IMessageLog"/> describes exactly what <see cref="SetOutput"/> does, so a show
/// behaves the same with and without the box plugged in - and a channel without a port, or
/// none of this tab, behaves like the test panel.
/// </remarks>
public sealed class DeviceService : IOutputController, IAsyncDisposable
{
    /// <summary>
    /// How long after a (re)connect the ports report on their own. The firmware pushes its
    /// initial state during connect; a first report within this window is that push, and
    /// <see cref="ChannelInput.IsInitial"/> may be set.
    /// </summary>
    internal static readonly TimeSpan InitialReportWindow = TimeSpan.FromSeconds(2);

    private readonly IMessageLog _log;
    private readonly IOutputController? _fallback;
    private readonly object _gate = new();

    // Guarded by _gate.
    private readonly Dictionary<string, DeviceSettings> _devices =
        new(StringComparer.Ordinal);
    private readonly Dictionary<string, ChannelSettings> _channels =
        new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<(string Serial, int Port), bool> _portStates = new();
    private readonly HashSet<(string Serial, int Port)> _reportedSinceConnect = new();
    private readonly Dictionary<string, DateTime> _connectedAtUtc = new();
    private readonly CancellationTokenSource _retry = new();

    public DeviceService(
        IMessageLog log,
        IOutputController? fallback = null,
        DeviceHostOptions? options = null)
    {
        _log = log;
        _fallback = fallback;
        Host = new DeviceHost(options, log);

        Host.MasterConnected += OnMasterConnected;
        Host.MasterDisconnected += (_, _) => DevicesChanged?.Invoke(this, EventArgs.Empty);
        Host.DiscoveredMastersChanged += (_, _) => DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The protocol host behind the device tab.</summary>
    public DeviceHost Host { get; }

    /// <summary>Whether port 12095 could be opened. <see cref="StartAsync"/> retries while it could not.</summary>
    public bool IsRunning { get; private set; }

    /// <summary>Why <see cref="IsRunning"/> is false, for the status line.</summary>
    public string? StartError { get; private set; }

    /// <summary>A port of a box <em>with a channel</em> changed - a visitor at a door button.</summary>
    public event EventHandler<ChannelInput>? InputChanged;

    /// <summary>Any patched port of the current configuration reported. For the test panel.</summary>
    public event EventHandler<PortState>? PortStateChanged;

    /// <summary>
    /// Plugged masters, assignment accepted, patches changed. For the device tab - the
    /// channels themselves are the editor's, since they double as the test panel.
    /// </summary>
    public event EventHandler? DevicesChanged;

    /// <summary>
    /// A plugged box became reachable. For the device tab: after a show change a fresh
    /// master lets the channel test powers its ports again, so the buttons must come back.
    /// </summary>
    public event EventHandler<string>? MasterConnected;

    // ── Start ───────────────────────────────────────────────────────────────

    /// <summary>
    /// Opens port 12095 and searches for plugged masters. Retries every
    /// <paramref name="retryInterval"/> while the port is in use, so a test app holding it
    /// does not end the show setup.
    /// </summary>
    public async Task<bool> StartAsync(TimeSpan? retryInterval = null)
    {
        if (TryStart(logFailure: true)) return true;

        var interval = retryInterval ?? TimeSpan.FromSeconds(3);
        _ = Task.Run(async () =>
        {
            try
            {
                while (!IsRunning)
                {
                    // The delay is cancelled by DisposeAsync, which ends the loop through the
                    // catch below. A failing retry sets StartError again but does not log it.
                    await Task.Delay(interval, _retry.Token);
                    TryStart(logFailure: false);
                }
            }
            catch (OperationCanceledException)
            {
            }
        });
        await Task.CompletedTask;
        return false;
    }

    private bool TryStart(bool logFailure)
    {
        try
        {
            // The host start is blocked on synchronously so that a socket failure surfaces here as
            // a SocketException. Any other exception propagates to the caller.
            Host.StartAsync().GetAwaiter().GetResult();
            // Discovery runs for the whole setup, not only while the device tab is open:
            // channels may already be patched when a box arrives.
            Host.SearchForNewMasters = true;
            IsRunning = true;
            StartError = null;
        }
        catch (SocketException ex)
        {
            StartError = "Port 12095 is in use.";
            if (logFailure) _log.Write($"Geraet: {StartError} ({ex.Message})");
        }

        // This event is raised on success and on failure alike, so the status line can pick up
        // StartError.
        DevicesChanged?.Invoke(this, EventArgs.Empty);
        return IsRunning;
    }

    // ── Device state ────────────────────────────────────────────────────────

    /// <summary>The device tab's settings, in tab order.</summary>
    public IReadOnlyList<DeviceSettings> Devices
    {
        get
        {
            lock (_gate)
                return _devices.Values
                    .Select(d => d.Clone())
                    .OrderBy(d => d.Order)
                    .ThenBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
        }
    }

    /// <summary>
    /// Every channel, in editor order. One entry per channel name - the editor keeps that
    /// invariant, since patching is keyed the same way.
    /// </summary>
    public IReadOnlyList<ChannelSettings> Channels
    {
        get
        {
            lock (_gate)
                return _channels.Values
                    .Select(c => c.Clone())
                    .OrderBy(c => c.Order)
                    .ThenBy(c => c.Name, StringComparer.OrdinalIgnoreCase)
                    .ToList();
        }
    }

    /// <summary>Channels patched to a device, by port.</summary>
    public IReadOnlyList<ChannelSettings> ChannelsOf(string deviceId)
    {
        lock (_gate)
            return _channels.Values
                .Where(c => c.DeviceId == deviceId)
                .Select(c => c.Clone())
                .OrderBy(c => c.Port)
                .ToList();
    }

    /// <summary>
    /// The device's free ports that can take that kind - for the port picker. The port a
    /// channel keeps while it is edited is <paramref name="own"/>.
    /// </summary>
    public IReadOnlyList<int> PortsFor(string deviceId, ChannelKind kind, int own = 0)
    {
        lock (_gate)
        {
            if (!_devices.TryGetValue(deviceId, out var device))
                return Array.Empty<int>();
            var taken = _channels.Values
                .Where(c => c.DeviceId == deviceId && c.Port != own)
                .Select(c => c.Port)
                .ToHashSet();
            return device.Ports
                .Where(p => !taken.Contains(p) && DeviceSettings.KindsFor(device.Type, p).Contains(kind))
                .ToList();
        }
    }

    /// <summary>Whether the device has one port that can take that kind at all.</summary>
    public bool Fits(string? deviceId, ChannelKind kind)
    {
        lock (_gate)
            return _devices.TryGetValue(deviceId ?? "", out var device)
                   && device.Ports.Any(p => DeviceSettings.KindsFor(device.Type, p).Contains(kind));
    }

    /// <summary>
    /// The channel on a port - what that port reports into, and what its indicator shows.
    /// Null for a free or unknown port.
    /// </summary>
    public ChannelSettings? ChannelAt(string deviceId, int port)
    {
        lock (_gate)
            return _channels.Values.FirstOrDefault(c => c.DeviceId == deviceId && c.Port == port)?.Clone();
    }

    /// <summary>The serials assigned to devices - not a second time, the editor stamps with it.</summary>
    public IReadOnlySet<string> AssignedSerials
    {
        get
        {
            lock (_gate)
                return _devices.Values
                    .Where(d => d.HasBox)
                    .Select(d => d.Serial)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>The settings of one device, or null.</summary>
    public DeviceSettings? Find(string? id)
    {
        lock (_gate)
            return _devices.GetValueOrDefault(id ?? "")?.Clone();
    }

    /// <summary>Names that make sense to patch an input channel to ("btn.foyer" …), in name order.</summary>
    public IEnumerable<string> InputChannels => ChannelsWith(input: true);

    /// <summary>The names of channels a device output can be mapped to.</summary>
    public IEnumerable<string> OutputChannels => ChannelsWith(input: false);

    private List<string> ChannelsWith(bool input)
    {
        lock (_gate)
            return _channels.Values
                .Where(c => ChannelKinds.IsInput(c.Kind) == input && !string.IsNullOrWhiteSpace(c.Name))
                .Select(c => c.Name)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToList();
    }

    /// <summary>
    /// Replaces the whole state - device tab on load, editor on open. Boxes whose assignment
    /// survived are assigned again right away.
    /// </summary>
    public void Load(IEnumerable<DeviceSettings> devices, IEnumerable<ChannelSettings> channels)
    {
        lock (_gate)
        {
            _devices.Clear();
            _channels.Clear();
            foreach (var d in devices) _devices[d.Id] = d.Clone();
            foreach (var c in channels.Where(c => !string.IsNullOrWhiteSpace(c.Name)))
                _channels[c.Name.Trim()] = c.Clone();

            // Patches from shows that kept the channel type out of the channel file.
            foreach (var c in _channels.Values.Where(c => c.KindFromOldFile))
            {
                // The kind is re-derived from the port's type while keeping its input or output
                // direction. An unpatched channel keeps its stored kind, and the flag is cleared
                // either way.
                if (c.IsPatched && _devices.TryGetValue(c.DeviceId, out var device))
                    c.Kind = DeviceSettings.KindFor(device.Type, c.Port, ChannelKinds.IsInput(c.Kind));
                c.KindFromOldFile = false;
            }

            // A show without an order gets one by name; a show with one keeps its list.
            if (_channels.Values.All(c => c.Order == 0))
            {
                var order = 1;
                foreach (var c in _channels.Values
                             .OrderBy(c => c.Name, StringComparer.OrdinalIgnoreCase))
                    c.Order = order++;
            }

            // A patch that does not fit its device any more (port reconfigured, box retyped)
            // would be a dead wire.
            foreach (var c in _channels.Values.Where(c => c.IsPatched))
            {
                // This check runs after the kind fix above, so upgraded channels are validated
                // against their corrected kind.
                if (!_devices.TryGetValue(c.DeviceId, out var device)
                    || !DeviceSettings.KindsFor(device.Type, c.Port).Contains(c.Kind))
                    c.Unpatch();
            }
        }

        // Devices is read after the lock is released, because it takes the lock itself. Assign
        // then runs without _gate held.
        foreach (var device in Devices.Where(d => d.HasBox))
            Host.Assign(device.Serial, device.Type, RolesFor(device));

        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    // ── Device editing ──────────────────────────────────────────────────────

    /// <summary>Saves a device (under its id). A new device is appended at the end of the tab order.</summary>
    public async Task ApplyAsync(DeviceSettings settings)
    {
        var copy = settings.Clone();
        string? oldBox;
        lock (_gate)
        {
            oldBox = _devices.GetValueOrDefault(copy.Id)?.Serial;
            if (!_devices.ContainsKey(copy.Id) && copy.Order == 0)
                copy.Order = _devices.Values.Select(g => g.Order).DefaultIfEmpty(0).Max() + 1;
            _devices[copy.Id] = copy;
        }

        if (!string.IsNullOrWhiteSpace(oldBox)
            && !string.Equals(oldBox, copy.Serial, StringComparison.OrdinalIgnoreCase))
        {
            // The old box is unassigned and its cached states are forgotten before the new one is
            // configured, so indicators never show readings from the previous box.
            await Host.UnassignAsync(oldBox);
            ForgetBox(oldBox);
        }
        if (copy.HasBox) await ConfigureAsync(copy);
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Puts a master into a device's box. The patches follow their port - nobody has to
    /// re-patch a replacement box.
    /// </summary>
    public async Task AssignBoxAsync(string deviceId, string serial)
    {
        DeviceSettings copy;
        string? oldBox;
        lock (_gate)
        {
            if (!_devices.TryGetValue(deviceId, out var device)) return;
            oldBox = device.Serial;
            device.Serial = serial;
            copy = device.Clone();
        }

        if (!string.IsNullOrWhiteSpace(oldBox)
            && !string.Equals(oldBox, serial, StringComparison.OrdinalIgnoreCase))
        {
            await Host.UnassignAsync(oldBox);
            ForgetBox(oldBox);
        }
        if (copy.HasBox) await ConfigureAsync(copy);
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Removes a device's box. The device tab then offers the free masters again.</summary>
    public async Task ClearBoxAsync(string deviceId)
    {
        string? box;
        lock (_gate)
        {
            if (!_devices.TryGetValue(deviceId, out var device) || !device.HasBox) return;
            box = device.Serial;
            device.Serial = "";
        }
        await Host.UnassignAsync(box);
        ForgetBox(box);
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Removes a device and all of its patches. The channels survive - they still work as a test panel.</summary>
    public async Task RemoveAsync(string deviceId)
    {
        string? box;
        lock (_gate)
        {
            if (!_devices.TryGetValue(deviceId, out var device)) return;
            box = device.HasBox ? device.Serial : null;
            _devices.Remove(deviceId);
            foreach (var c in _channels.Values.Where(c => c.DeviceId == deviceId))
                c.Unpatch();
        }
        if (box != null)
        {
            await Host.UnassignAsync(box);
            ForgetBox(box);
        }
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    // ── Channel editing ─────────────────────────────────────────────────────

    /// <summary>
    /// Saves a channel (patched or not) under its name. <paramref name="previousName"/>
    /// renames; a port holds one channel, so saving one takes the port from any other.
    /// </summary>
    public async Task SaveChannelAsync(ChannelSettings channel, string? previousName = null)
    {
        var copy = channel.Clone();
        copy.Name = copy.Name.Trim();
        if (string.IsNullOrWhiteSpace(copy.Name)) return;

        var affected = new HashSet<string>(StringComparer.Ordinal);
        lock (_gate)
        {
            // The old entry is removed only when the name really changes, ignoring case. Renaming
            // "door" to "Door" keeps the entry and simply overwrites it below.
            if (!string.IsNullOrWhiteSpace(previousName)
                && !string.Equals(previousName, copy.Name, StringComparison.OrdinalIgnoreCase)
                && _channels.Remove(previousName.Trim(), out var renamed))
                Mark(affected, renamed.DeviceId);

            // Replacing a channel of the same name keeps its place in the list.
            if (_channels.TryGetValue(copy.Name, out var existing))
            {
                Mark(affected, existing.DeviceId);
                // An order the editor sent explicitly takes precedence. Only a zero order inherits
                // the replaced channel's place.
                if (copy.Order == 0) copy.Order = existing.Order;
            }
            if (copy.Order == 0)
                copy.Order = _channels.Count == 0 ? 1 : _channels.Values.Max(c => c.Order) + 1;

            // The editor hands over whatever the port picker showed - re-check against the
            // device now, since another channel may have been saved in between.
            if (copy.IsPatched
                && (!_devices.TryGetValue(copy.DeviceId, out var device)
                    || !DeviceSettings.KindsFor(device.Type, copy.Port).Contains(copy.Kind)))
                copy.Unpatch();

            // A port holds one channel - saving another one takes the port.
            if (copy.IsPatched)
            {
                // The matching channels are materialized with ToList before unpatching. Unpatch
                // mutates the matched channels, so this avoids changing them mid-query.
                foreach (var other in _channels.Values
                             .Where(c => c.DeviceId == copy.DeviceId && c.Port == copy.Port
                                         && !string.Equals(c.Name, copy.Name, StringComparison.OrdinalIgnoreCase))
                             .ToList())
                    other.Unpatch();
            }

            // The channel is keyed by its trimmed name. The dictionary ignores case, so "Door"
            // replaces "door".
            _channels[copy.Name] = copy;
            Mark(affected, copy.DeviceId);
        }

        // Only devices whose patches changed are reconfigured, so unrelated boxes receive no
        // traffic. This happens outside the lock because it awaits network calls.
        await ReconfigureAsync(affected);
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Removes a channel. Devices with the port on record configure it as unused from now on.</summary>
    public async Task RemoveChannelAsync(string name)
    {
        var affected = new HashSet<string>(StringComparer.Ordinal);
        lock (_gate)
        {
            if (!_channels.Remove(name.Trim(), out var channel)) return;
            Mark(affected, channel.DeviceId);
        }
        await ReconfigureAsync(affected);
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sets a channel's port (null = the port picker's "-" entry). The channel keeps
    /// its place and name - this is all a test panel needs: one click wires its buttons.
    /// </summary>
    public async Task PatchAsync(string channelName, string? deviceId, int port)
    {
        ChannelSettings channel;
        lock (_gate)
        {
            if (!_channels.TryGetValue(channelName.Trim(), out var c)) return;
            channel = c.Clone();
        }
        channel.DeviceId = deviceId ?? "";
        // Clearing the device also zeroes the port, so an unpatched channel never keeps a stale
        // port number.
        channel.Port = string.IsNullOrWhiteSpace(deviceId) ? 0 : port;
        await SaveChannelAsync(channel);
    }

    /// <summary>Moves a channel next to another one in the editor's order (drag & drop).</summary>
    public void MoveChannel(string name, string targetName, bool after)
    {
        lock (_gate)
        {
            var order = _channels.Values
                .OrderBy(c => c.Order)
                .ThenBy(c => c.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var moved = order.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            var target = order.FirstOrDefault(c => string.Equals(c.Name, targetName, StringComparison.OrdinalIgnoreCase));
            if (moved == null || target == null || ReferenceEquals(moved, target)) return;

            order.Remove(moved);
            // The index is computed after the moved item has been removed. Inserting at the
            // target, or just after it, therefore lands correctly whether the item moved up or
            // down.
            var index = order.IndexOf(target) + (after ? 1 : 0);
            order.Insert(Math.Clamp(index, 0, order.Count), moved);
            // Orders are renumbered from 1, so gaps and ties from loading disappear after any
            // move.
            for (var i = 0; i < order.Count; i++) order[i].Order = i + 1;
        }
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Moves a device next to another one in the device tab order (drag & drop).</summary>
    public void MoveDevice(string id, string targetId, bool after)
    {
        lock (_gate)
        {
            var order = _devices.Values
                .OrderBy(d => d.Order)
                .ThenBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            var moved = order.FirstOrDefault(d => d.Id == id);
            var target = order.FirstOrDefault(d => d.Id == targetId);
            if (moved == null || target == null || ReferenceEquals(moved, target)) return;

            order.Remove(moved);
            var index = order.IndexOf(target) + (after ? 1 : 0);
            order.Insert(Math.Clamp(index, 0, order.Count), moved);
            for (var i = 0; i < order.Count; i++) order[i].Order = i + 1;
        }
        DevicesChanged?.Invoke(this, EventArgs.Empty);
    }

    private static void Mark(HashSet<string> affected, string? deviceId)
    {
        if (!string.IsNullOrWhiteSpace(deviceId)) affected.Add(deviceId);
    }

    /// <summary>Configures the devices whose patches just changed - and only those.</summary>
    private async Task ReconfigureAsync(IEnumerable<string> deviceIds)
    {
        foreach (var id in deviceIds)
        {
            var device = Find(id);
            if (device is { HasBox: true }) await ConfigureAsync(device);
        }
    }

    /// <summary>The patched channels of a device, as port roles for the firmware.</summary>
    private IReadOnlyDictionary<int, PortRole> RolesFor(DeviceSettings device)
    {
        lock (_gate)
            return device.RolesFor(_channels.Values.Select(c => c.Clone()).ToList());
    }

    /// <summary>
    /// Assigns the box with the device's port roles and sends them to the master, so the
    /// wiring follows every port.
    /// </summary>
    private async Task ConfigureAsync(DeviceSettings device)
    {
        var roles = RolesFor(device);
        // The assignment is done first so that its held outputs and levels can be trimmed against
        // the new roles before UpdatePortsAsync pushes the ports to the master.
        var assignment = Host.Assign(device.Serial, device.Type, roles);

        // Held port values of ports that are no output any more go with their role.
        lock (_gate)
        {
            // Only the held values of ports that are still outputs survive. A port that turned
            // into an input or was freed would otherwise keep a held value that the host might
            // replay.
            foreach (var port in assignment.Outputs.Keys.Where(p => roles.GetValueOrDefault(p) is not (DigitalOutputRole or DcOutputRole)).ToList())
                assignment.Outputs.Remove(port);
            foreach (var port in assignment.Levels.Keys.Where(p => roles.GetValueOrDefault(p) is not DcOutputRole).ToList())
                assignment.Levels.Remove(port);
            // Cached states are dropped for every non-output port. The next input report on such a
            // port then starts with previous == null and is treated as fresh.
            foreach (var port in device.Ports.Where(p => roles.GetValueOrDefault(p) is not (DigitalOutputRole or DcOutputRole)))
                _portStates.Remove((device.Serial, port));
        }

        await Host.UpdatePortsAsync(device.Serial, roles);
    }

    private void ForgetBox(string serial)
    {
        lock (_gate)
            foreach (var key in _portStates.Keys.Where(k => k.Serial == serial).ToList())
                _portStates.Remove(key);
    }

    // ── Test panel ──────────────────────────────────────────────────────────

    /// <inheritdoc cref="DeviceHost.GetConnection"/>
    public bool IsConnected(string serial) => Host.GetConnection(serial)?.IsOpen == true;

    /// <summary>The last reported state of a wired port; null if it never reported. For indicators.</summary>
    public bool? GetPortState(string serial, int port)
    {
        lock (_gate)
            return _portStates.TryGetValue((serial, port), out var state) ? state : null;
    }

    /// <summary>Makes the master at the PC blink - *which box is this* during the setup.</summary>
    public async Task IdentifyAsync(string serial, TimeSpan? duration = null)
    {
        var connection = Host.GetConnection(serial)
                         ?? throw new InvalidOperationException("Master ist nicht verbunden.");
        await connection.ShowIndicatorAsync(true);
        await Task.Delay(duration ?? TimeSpan.FromSeconds(5));
        // The indicator is only switched off if the connection is still open after the delay. A
        // box that dropped meanwhile gets no second call.
        if (connection.IsOpen) await connection.ShowIndicatorAsync(false);
    }

    // ── IOutputController ───────────────────────────────────────────────────

    public void SetOutput(string channel, bool value)
    {
        string serial;
        int port;
        lock (_gate)
        {
            // A channel the editor has as an output - anything else (unknown or an input) is the
            // fallback controller's job, like a plain DaldeTix without the device tab.
            if (!_channels.TryGetValue(channel.Trim(), out var entry) || !ChannelKinds.IsOutput(entry.Kind))
            {
                // The fallback is called while the lock is held, so a fallback that calls back
                // into this service on another thread would block until this method returns.
                _fallback?.SetOutput(channel, value);
                return;
            }

            var device = entry.IsPatched && _devices.TryGetValue(entry.DeviceId, out var d)
                ? d
                : null;
            if (device is not { HasBox: true })
            {
                // No box, or a free port (a test panel channel): the log shows the dead wire.
                _log.Write($"{channel} → {(value ? "ON" : "OFF")}  ({(entry.IsPatched ? "no box assigned" : "channel is not on a port yet")})");
                return;
            }
            serial = device.Serial;
            port = entry.Port;
        }

        // The connection check happens outside the lock, because the host is not guarded by _gate.
        if (!IsConnected(serial))
            _log.Write($"{channel} → {(value ? "ON" : "OFF")}  (box {serial} not connected - will follow once it is)");

        // The task is fire-and-forget. SetPortAsync catches and logs the expected transport errors
        // itself, so nothing is lost unobserved here. The output is sent even when the box is not
        // connected.
        _ = SetPortAsync(serial, port, value);
    }

    /// <inheritdoc cref="IOutputController.SetLevel"/>
    public void SetLevel(string channel, double percent)
    {
        string serial;
        int port;
        lock (_gate)
        {
            // Only a dimmer channel drives a DAC - anything else follows its threshold.
            if (!_channels.TryGetValue(channel.Trim(), out var entry) || entry.Kind != ChannelKind.AnalogOutput)
            {
                _log.Write($"{channel}: kein stufenloser Ausgang - wird auf {(percent >= 50 ? "ON" : "OFF")} geschaltet");
                // This call re-enters _gate while the lock is held, which works because Monitor
                // locks are reentrant. Below 50 switches off, so 49.9 gives OFF and 50 gives ON.
                SetOutput(channel, percent >= 50);
                return;
            }

            var device = entry.IsPatched && _devices.TryGetValue(entry.DeviceId, out var d)
                ? d
                : null;
            if (device is not { HasBox: true })
            {
                _log.Write($"{channel} → {percent:0.##}%  ({(entry.IsPatched ? "no box assigned" : "channel is not on a port yet")})");
                return;
            }
            serial = device.Serial;
            port = entry.Port;
        }

        if (!IsConnected(serial))
            _log.Write($"{channel} → {percent:0.##}%  (box {serial} not connected - will follow once it is)");

        // The percent is clamped to 0..100 and scaled to 0..1 for the DAC. For example, 150
        // becomes 1.0, -5 becomes 0.0, and 37.5 becomes 0.375.
        _ = SetLevelAsync(serial, port, (float)(Math.Clamp(percent, 0, 100) / 100.0));
    }

    /// <inheritdoc cref="DeviceHost.SetLevelAsync"/>
    public async Task SetLevelAsync(string serial, int port, float value)
    {
        try
        {
            await Host.SetLevelAsync(serial, port, value);
        }
        catch (Exception ex) when (ex is InvalidOperationException or ArgumentException
                                      or System.Net.WebSockets.WebSocketException or IOException)
        {
            _log.Write($"Geraet {serial}: Ausgang {port} konnte nicht gestellt werden ({ex.Message})");
        }
    }

    /// <inheritdoc cref="DeviceHost.SetOutputAsync"/>
    public async Task SetPortAsync(string serial, int port, bool value)
    {
        try
        {
            await Host.SetOutputAsync(serial, port, value);
        }
        catch (Exception ex) when (ex is InvalidOperationException or ArgumentException
                                      or System.Net.WebSockets.WebSocketException or IOException)
        {
            _log.Write($"Geraet {serial}: Ausgang {port} konnte nicht gestellt werden ({ex.Message})");
        }
    }

    /// <summary>Named channels with a stepless output.</summary>
    public IEnumerable<string> AnalogOutputChannels => OutputsOfKind(ChannelKind.AnalogOutput);

    /// <summary>Named channels that switch something.</summary>
    public IEnumerable<string> DigitalOutputChannels => OutputsOfKind(ChannelKind.DigitalOutput);

    private List<string> OutputsOfKind(ChannelKind kind)
    {
        lock (_gate)
            return _channels.Values
                .Where(c => c.Kind == kind && !string.IsNullOrWhiteSpace(c.Name))
                .Select(c => c.Name)
                .ToList();
    }

    // ── Masters ─────────────────────────────────────────────────────────────

    private void OnMasterConnected(object? sender, DeviceConnection connection)
    {
        // MarkConnected runs before the handlers are attached, so the connect time is already set
        // when the first pushed report arrives.
        MarkConnected(connection.Serial);
        // The handlers capture connection.Serial, so reports are routed to whichever device holds
        // that serial at the time of the report, not at the time of the connect.
        connection.InputChanged += (_, e) => OnPortReported(connection.Serial, e.Port, e.State);

        connection.RfidChanged += (_, e) =>
        {
            // Any tag read (known or not) is logged and counts as an active input.
            if (e.TagId is not null)
                _log.Write($"Geraet {connection.Serial}: RFID-Tag {e.TagId} an Port {e.Port}");
            // A tag read reports true and a removed tag reports false. The port then goes through
            // the same follow-up and change logic as a button.
            OnPortReported(connection.Serial, e.Port, e.TagId is not null);
        };

        DevicesChanged?.Invoke(this, EventArgs.Empty);
        MasterConnected?.Invoke(this, connection.Serial);
    }

    /// <summary>
    /// Forgets which ports reported since the last connect, so the next report of each port
    /// counts as the initial push. See <see cref="InitialReportWindow"/>.
    /// </summary>
    internal void MarkConnected(string serial)
    {
        lock (_gate)
        {
            // Clearing only this serial's keys leaves other boxes' report history intact. Every
            // port of this box then counts as unreported again for the next InitialReportWindow.
            _reportedSinceConnect.RemoveWhere(k => k.Serial == serial);
            _connectedAtUtc[serial] = DateTime.UtcNow;
        }
    }

    internal void OnPortReported(string serial, int port, bool value)
    {
        string name;
        bool? previous;
        bool followUp;
        lock (_gate)
        {
            var device = _devices.Values.FirstOrDefault(d =>
                string.Equals(d.Serial, serial, StringComparison.OrdinalIgnoreCase));
            var entry = device == null
                ? null
                : _channels.Values.FirstOrDefault(c => c.DeviceId == device.Id && c.Port == port);
            // Reports from unassigned boxes, free ports, output ports or nameless channels are
            // dropped before any state is stored. That is why GetPortState stays null for them.
            if (entry == null || !ChannelKinds.IsInput(entry.Kind) || string.IsNullOrWhiteSpace(entry.Name))
                return;
            name = entry.Name.Trim();

            previous = _portStates.TryGetValue((serial, port), out var state) ? state : null;
            // The new value is stored before the follow-up check, so the comparison uses the
            // previous value captured on the line above, not this one.
            _portStates[(serial, port)] = value;

            // The first report after a connect within the window is the port's state being
            // pushed by the master.
            followUp = _reportedSinceConnect.Add((serial, port))
                       && DateTime.UtcNow - _connectedAtUtc.GetValueOrDefault(serial, DateTime.MinValue)
                       < InitialReportWindow;
        }

        // This event and InputChanged are raised outside the lock so that handlers can call back
        // into this service without deadlocking on _gate.
        PortStateChanged?.Invoke(this, new PortState(serial, port, value));

        // An unchanged state is no event, unless it is the initial push; that push is marked
        // as a follow-up unless it brings a change the master made while away.
        if (previous == value && !followUp) return;
        // The input is flagged as a follow-up only for the initial push when the port had no
        // stored state or reported the same value as before. A push that differs from the stored
        // value counts as a real change made while the box was away. Example: the port was held
        // true, the box reconnects and pushes false, so the event carries IsInitial = false.
        InputChanged?.Invoke(this, new ChannelInput(name, value, followUp && (previous == null || previous == value)));
    }

    public async ValueTask DisposeAsync()
    {
        _retry.Cancel();
        await Host.DisposeAsync();
    }
}
