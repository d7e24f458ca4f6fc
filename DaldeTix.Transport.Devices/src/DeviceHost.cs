/*
 * Discovers external devices over UDP broadcast, accepts their WebSocket connections and keeps
 * each assigned device's ports, outputs and levels so they can be replayed when it connects.
 * StartAsync binds one UDP socket and one TCP listener, then runs three background loops. The
 * receive loop records devices that answer, and the broadcast loop sends "hello" and per-serial
 * "client/" probes and forgets silent devices. The accept loop hands each TCP client to a
 * handshake routine that routes it to a device or controller channel. All shared dictionaries and
 * the assignment state are guarded by one lock, and DisposeAsync stops everything through a shared
 * cancellation source.
 */
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;

using DaldeTix.Transport.Devices.Protocol;

namespace DaldeTix.Transport.Devices;

/// <summary>
/// Verwaltet die Anbindung externer Geraete: sucht die Masters per UDP-Broadcast,
/// nimmt ihre WebSocket-Verbindungen an, ordnet jedem Geraet seine Ports zu und
/// sendet ihm den Zustand.
/// </summary>
public sealed class DeviceHost : IAsyncDisposable
{
    /// <summary>SIO_UDP_CONNRESET</summary>
    private const int SioUdpConnReset = -1744830452;

    /// <summary>
    /// Never null after construction; a missing options object is replaced by defaults in the
    /// constructor.
    /// </summary>
    private readonly DeviceHostOptions _options;
    private readonly DaldeTix.Core.Rules.IMessageLog _log;
    /// <summary>
    /// Guards _discovered, _assignments and each assignment's Connection, Outputs and Levels;
    /// events are raised and network I/O is awaited only after leaving it.
    /// </summary>
    private readonly object _gate = new();

    /// <summary>
    /// Set by StartAsync; a non-null value is what marks the host as started.
    /// </summary>
    private UdpClient? _udp;
    private TcpListener? _tcp;

    /// <summary>Alle gesehenen Geraete, je Seriennummer (auch ungebundene).</summary>
    private readonly Dictionary<string, DiscoveredDevice> _discovered = [];
    /// <summary>
    /// Keyed by serial; only serials in here are accepted on either WebSocket channel and probed
    /// with "client/" broadcasts.
    /// </summary>
    private readonly Dictionary<string, DeviceAssignment> _assignments = [];

    /// <summary>
    /// Cancelled only by DisposeAsync; every loop and socket call observes this token rather than
    /// the one given to StartAsync.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();
    private readonly List<Task> _loops = [];
    /// <summary>
    /// Guarded by its own lock, not _gate, because LogOnce is called outside _gate.
    /// </summary>
    private readonly HashSet<string> _loggedOnce = [];

    public DeviceHost(DeviceHostOptions? options = null, DaldeTix.Core.Rules.IMessageLog? log = null)
    {
        // If the options give port 0, the OS chooses a free port and UdpPort and WebSocketPort
        // report the chosen one.
        _options = options ?? new DeviceHostOptions();
        _log = log ?? DaldeTix.Core.Rules.NullMessageLog.Instance;
    }

    /// <summary>Port, auf dem gehort (und geantwortet) wird — nach <see cref="StartAsync"/>.</summary>
    public int UdpPort => (_udp?.Client.LocalEndPoint as IPEndPoint)?.Port ?? 0;

    /// <summary>Port der WebSocket-Annahme — nach <see cref="StartAsync"/>.</summary>
    public int WebSocketPort => (_tcp?.LocalEndpoint as IPEndPoint)?.Port ?? 0;

    /// <summary>Solange gesetzt, wird per "hello" nach neuen Masters gesucht.</summary>
    public bool SearchForNewMasters { get; set; }

    /// <summary>Alle gesehenen Geraete, zugeordnet oder nicht.</summary>
    public IReadOnlyList<DiscoveredDevice> DiscoveredMasters
    {
        // Returns a snapshot sorted by serial, so callers can enumerate it while discovery keeps
        // changing the dictionary.
        get { lock (_gate) return _discovered.Values.OrderBy(m => m.Serial).ToList(); }
    }

    /// <summary>Alle zugeordneten Geraete.</summary>
    public IReadOnlyList<DeviceAssignment> Assignments
    {
        // A copied list; the assignment objects inside are shared and changed later under _gate.
        get { lock (_gate) return [.. _assignments.Values]; }
    }

    /// <summary>Die Liste der gefundenen Geraete hat sich geaendert.</summary>
    public event EventHandler? DiscoveredMastersChanged;

    /// <summary>Ein zugeordnetes Geraet hat sich angemeldet (wird neu angemeldet: erneut).</summary>
    public event EventHandler<DeviceConnection>? MasterConnected;

    /// <summary>Ein zugeordnetes Geraet hat die Verbindung verloren.</summary>
    public event EventHandler<DeviceConnection>? MasterDisconnected;

    // --- Start / Stop ----------------------------------------------------

    public Task StartAsync(CancellationToken ct = default)
    {
        // A second start throws; after a failed start the fields are reset below, so StartAsync
        // may be tried again.
        if (_udp is not null) throw new InvalidOperationException("Laeuft bereits.");

        try
        {
            // Broadcast must be enabled or sends to subnet broadcast addresses fail with a
            // SocketException.
            _udp = new UdpClient(AddressFamily.InterNetwork) { EnableBroadcast = true };
            if (OperatingSystem.IsWindows())
                // ICMP-Meldungen („Empfaenger nicht erreichbar") duerfen den Empfang
                // nicht abbrechen.
                _udp.Client.IOControl(SioUdpConnReset, [0, 0, 0, 0], null);
            // Binds to all IPv4 interfaces so replies arriving on any local network are received.
            _udp.Client.Bind(new IPEndPoint(IPAddress.Any, _options.UdpPort));

            _tcp = new TcpListener(IPAddress.Any, _options.WebSocketPort);
            _tcp.Start();
        }
        catch
        {
            // Undoes a partial start, for example when the TCP port is in use after UDP already
            // bound, so neither socket stays open.
            _udp?.Dispose();
            _udp = null;
            _tcp?.Stop();
            _tcp = null;
            throw;
        }

        _log.Write($"Geraet-Anbindung gestartet (UDP {UdpPort}, WebSocket {WebSocketPort})");
        // The token only keeps a loop from starting if it is already cancelled; once started, each
        // loop stops through _cts.
        _loops.Add(Task.Run(UdpReceiveLoopAsync, ct));
        _loops.Add(Task.Run(BroadcastLoopAsync, ct));
        _loops.Add(Task.Run(AcceptLoopAsync, ct));
        return Task.CompletedTask;
    }

    // --- Zuordnung -------------------------------------------------------

    /// <summary>
    /// Ordnet einem Geraet einen Typ und seine Ports zu. Bei gleichem Typ werden nur
    /// die Ports uebernommen; bei anderem Typ wird eine bestehende Verbindung beendet.
    /// </summary>
    public DeviceAssignment Assign(string serial, DeviceType type,
        IReadOnlyDictionary<int, PortRole>? ports = null)
    {
        DeviceConnection? stale = null;
        DeviceAssignment assignment;
        lock (_gate)
        {
            // Same serial and same type: the existing object is kept, with its connection and
            // remembered outputs and levels; a null ports argument leaves the old ports in place.
            if (_assignments.TryGetValue(serial, out var existing) && existing.Type == type)
            {
                existing.Ports = ports ?? existing.Ports;
                return existing;
            }

            // For a new serial, existing is null and so is stale; only a type change leaves an old
            // connection to close.
            stale = existing?.Connection;
            assignment = new DeviceAssignment(serial, type, ports ?? new Dictionary<int, PortRole>());
            _assignments[serial] = assignment;
        }
        // Disposed outside the lock and not awaited, so Assign stays synchronous and never blocks
        // on the network.
        _ = stale?.DisposeAsync().AsTask();   // anderer Typ: alte Verbindung weg
        return assignment;
    }

    /// <summary>Weist ein Geraet wieder ab (trennt ggf. die Verbindung).</summary>
    public async Task UnassignAsync(string serial)
    {
        DeviceAssignment? removed;
        lock (_gate)
        {
            // An unknown serial is a no-op; otherwise the entry is removed first, so the device is
            // refused on reconnect before its connection closes.
            if (!_assignments.Remove(serial, out removed)) return;
        }
        if (removed.Connection is { } connection) await connection.DisposeAsync();
    }

    /// <summary>Verbindung eines zugeordneten Geraets (null, wenn es nicht verbunden ist).</summary>
    public DeviceConnection? GetConnection(string serial)
    {
        lock (_gate)
            return _assignments.GetValueOrDefault(serial)?.Connection;
    }

    /// <summary>
    /// Aendert die Port-Zuordnung. Ist das Geraet verbunden und gibt es fuer seine
    /// Firmware eine Port-Konfiguration, wird sie sofort gesendet.
    /// </summary>
    public async Task UpdatePortsAsync(string serial, IReadOnlyDictionary<int, PortRole> ports,
        CancellationToken ct = default)
    {
        // Throws InvalidOperationException for an unassigned serial, like every setter that uses
        // GetAssignment.
        var assignment = GetAssignment(serial);
        assignment.Ports = ports;

        // Offline devices only get the stored ports; GreetAsync sends the config when they
        // connect. A null config for the type and firmware means nothing is sent.
        if (assignment.Connection is { IsOpen: true } connection &&
            DeviceMessages.Config(assignment.Type, ports,
                connection.Master.FirmwareMajor) is { } config)
        {
            await connection.SendAsync(config, ct);
        }
    }

    public async Task SetOutputAsync(string serial, int port, bool on, CancellationToken ct = default)
    {
        var assignment = GetAssignment(serial);
        var message = DeviceMessages.SetOutput(assignment.Type, port, on);

        // The value is stored even when the device is offline. GreetAsync replays it on the next
        // connect; a level set before on the same port is dropped, as SetLevelAsync drops the state.
        lock (_gate)
        {
            assignment.Levels.Remove(port);
            assignment.Outputs[port] = on;   // Zustand merken auch ohne Verbindung
        }
        if (assignment.Connection is { IsOpen: true } connection) await connection.SendAsync(message, ct);
    }

    /// <summary>
    /// Stores a level for a port, replacing any on/off state stored for that port, and sends it at
    /// once if the device is connected.
    /// </summary>
    public async Task SetLevelAsync(string serial, int port, float value, CancellationToken ct = default)
    {
        var assignment = GetAssignment(serial);
        var message = DeviceMessages.SetLevel(assignment.Type, port, value);

        lock (_gate)
        {
            // Mirrors SetOutputAsync: SetOutputAsync(s, 3, true) followed by SetLevelAsync(s, 3,
            // 0.5f) leaves only Levels[3] = 0.5, so a reconnect replays just the level.
            assignment.Outputs.Remove(port);
            assignment.Levels[port] = value;
        }
        if (assignment.Connection is { IsOpen: true } connection) await connection.SendAsync(message, ct);
    }

    /// <summary>
    /// Shared lookup for the public setters; turns a missing assignment into an
    /// InvalidOperationException naming the serial.
    /// </summary>
    private DeviceAssignment GetAssignment(string serial)
    {
        lock (_gate)
            return _assignments.GetValueOrDefault(serial)
                ?? throw new InvalidOperationException($"Geraet {serial} ist nicht zugewiesen.");
    }

    // --- Geraetesuche (UDP) ----------------------------------------------

    private async Task UdpReceiveLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            UdpReceiveResult received;
            try
            {
                // Blocks until a datagram arrives; cancelling _cts ends the loop, and socket
                // errors are logged and the loop carries on.
                received = await _udp!.ReceiveAsync(_cts.Token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (SocketException ex)
            {
                _log.Write($"Geraetesuche: Empfangsfehler ({ex.Message})");
                continue;
            }

            // Each datagram is decoded as a whole as UTF-8 and parsed together with the sender's
            // address.
            var text = System.Text.Encoding.UTF8.GetString(received.Buffer);

            if (DiscoveredDevice.TryParseHello(text, received.RemoteEndPoint.Address, out var device))
            {
                Remember(device);
            }
            else
                _log.Write($"Geraetesuche: unbekannte Antwort von {received.RemoteEndPoint}: {text}");
        }
    }

    private void Remember(DiscoveredDevice device)
    {
        bool changed;
        lock (_gate)
        {
            // Compares the stored record with its timestamp replaced by the new one, so a repeat
            // answer that only refreshes LastSeenUtc counts as unchanged; a new serial or any
            // other differing field counts as a change.
            changed = !_discovered.TryGetValue(device.Serial, out var previous)
                || (previous with { LastSeenUtc = device.LastSeenUtc }) != device;
            // Stored even when unchanged, so LastSeenUtc moves forward and ForgetStaleMasters
            // keeps the device.
            _discovered[device.Serial] = device;
        }

        if (changed)
        {
            _log.Write($"Geraet gefunden: {device.DisplayName} ({DeviceTypes.DisplayName(device.Type)}, {device.Address}, Firmware {device.Firmware})");
            // Raised outside the lock so handlers may read DiscoveredMasters without deadlocking.
            DiscoveredMastersChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Sendet je Intervall das Geraetesuche-Signal: im Suchmodus "hello", dazu fuer
    /// jedes zugeordnete, nicht verbundene Geraet "client/&lt;Seriennummer&gt;".
    /// Zuvor werden Geraete vergessen, die sich zu lange nicht gemeldet haben.
    /// </summary>
    private async Task BroadcastLoopAsync()
    {
        using var timer = new PeriodicTimer(_options.BroadcastInterval);
        // The do-while sends the first round at once after start and then once per interval tick.
        do
        {
            ForgetStaleMasters();

            List<string> messages = [];
            // Messages are collected under the lock and sent after it, because sending awaits;
            // connected devices get no "client/" probe.
            lock (_gate)
            {
                if (SearchForNewMasters) messages.Add("hello");
                messages.AddRange(_assignments.Values
                    .Where(a => !a.IsConnected)
                    .Select(a => "client/" + a.Serial));
            }
            foreach (var message in messages)
                await BroadcastAsync(message);
        }
        while (await WaitAsync(timer));
    }

    /// <summary>
    /// Turns cancellation into false so the do-while ends without an exception.
    /// </summary>
    private async Task<bool> WaitAsync(PeriodicTimer timer)
    {
        try
        {
            return await timer.WaitForNextTickAsync(_cts.Token);
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }

    private void ForgetStaleMasters()
    {
        // Worked example: with a 30 s DiscoveryTimeout, a device last seen 40 s ago is dropped
        // unless it is assigned and currently connected.
        var limit = DateTime.UtcNow - _options.DiscoveryTimeout;
        bool changed;
        lock (_gate)
        {
            // Connected devices stay listed however old their last answer is, since they no longer
            // need to answer broadcasts.
            var stale = _discovered.Values
                .Where(m => m.LastSeenUtc < limit
                    && _assignments.GetValueOrDefault(m.Serial)?.IsConnected != true)
                .Select(m => m.Serial).ToList();
            foreach (var serial in stale) _discovered.Remove(serial);
            changed = stale.Count > 0;
        }
        if (changed) DiscoveredMastersChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sendet an die konfigurierten Broadcast-Adressen, sonst an die
    /// Subnetz-Broadcast-Adressen aller lokalen Schnittstellen.
    /// </summary>
    private async Task BroadcastAsync(string message)
    {
        // Addresses from the options take precedence; without them the local subnet broadcasts are
        // computed again on every send.
        var bytes = System.Text.Encoding.UTF8.GetBytes(message);
        var targets = _options.BroadcastAddresses ?? LocalBroadcastAddresses();
        foreach (var address in targets)
        {
            try
            {
                // Every target uses the same BroadcastPort, which is independent of the local
                // UdpPort that replies arrive on.
                await _udp!.SendAsync(bytes, new IPEndPoint(address, _options.BroadcastPort), _cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (SocketException ex)
            {
                // A failed address is logged and skipped, so one unreachable interface doesn't
                // stop the others.
                _log.Write($"Geraetesuche: Senden an {address} fehlgeschlagen ({ex.Message})");
            }
        }
    }

    /// <summary>Subnetz-Broadcast-Adressen aller aktiven IPv4-Schnittstellen.</summary>
    internal static IEnumerable<IPAddress> LocalBroadcastAddresses()
    {
        // A set, so two interfaces in the same subnet give one broadcast address.
        HashSet<IPAddress> addresses = [];
        foreach (var nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up
                || nic.NetworkInterfaceType is System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                continue;

            foreach (var info in nic.GetIPProperties().UnicastAddresses)
            {
                if (info.Address.AddressFamily != AddressFamily.InterNetwork
                    || IPAddress.IsLoopback(info.Address))
                    continue;

                var address = info.Address.GetAddressBytes();
                var mask = info.IPv4Mask.GetAddressBytes();
                if (mask.All(b => b == 0)) continue;

                var broadcast = new byte[4];
                for (var i = 0; i < 4; i++) broadcast[i] = (byte)(address[i] | ~mask[i]);
                addresses.Add(new IPAddress(broadcast));
            }
        }
        return addresses;
    }

    private void LogOnce(string message)
    {
        lock (_loggedOnce)
        {
            // Deduplicates by exact text, so a message that includes the remote address is logged
            // again for each new address.
            if (!_loggedOnce.Add(message)) return;
        }
        _log.Write(message);
    }

    // --- WebSocket-Annahme -----------------------------------------------

    private async Task AcceptLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await _tcp!.AcceptTcpClientAsync(_cts.Token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (SocketException ex)
            {
                _log.Write($"Geraeteanbindung: Annahmefehler ({ex.Message})");
                continue;
            }

            // Each client is handled on its own task, so a slow handshake doesn't hold up later
            // connections.
            _ = Task.Run(() => HandleClientAsync(client));
        }
    }

    private async Task HandleClientAsync(TcpClient client)
    {
        var stream = client.GetStream();
        try
        {
            var request = await WebSocketHandshake.ReadRequestAsync(stream, _cts.Token);
            // Checks run in order: a disallowed path gets 404, a path without a device id gets
            // 400, and then the role picks the channel.
            if (!WebSocketHandshake.IsPathAllowed(request.Path))
            {
                await WebSocketHandshake.RejectAsync(stream, 404, "Not Found", _cts.Token);
                return;
            }

            if (!WebSocketHandshake.TryGetDeviceId(request.Path, out var role, out var id))
            {
                await WebSocketHandshake.RejectAsync(stream, 400, "Bad Request", _cts.Token);
                return;
            }

            var query = WebSocketHandshake.Query(request.Path);
            var remote = (client.Client.RemoteEndPoint as IPEndPoint)?.Address;

            // A true result means the stream now belongs to the device connection and must not be
            // disposed here.
            if (role is DevicePath.Client
                && await AcceptMasterAsync(stream, request, id, query, remote))
                return;

            if (role is DevicePath.Controller
                && await AcceptControllerAsync(stream, request, id))
                return;

            // Reached when a channel rejected the client or the role is neither kind; the stream
            // is closed after the HTTP reply.
            await stream.DisposeAsync();
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _log.Write($"Geraeteanbindung: Handshake fehlgeschlagen ({client.Client.RemoteEndPoint}): {ex.Message}");
            client.Dispose();
        }
    }

    private async Task<bool> AcceptMasterAsync(Stream stream, WebSocketHandshake.Request request,
        string serial, NameValueCollection query, IPAddress? remote)
    {
        // A query that yields no valid device type gives null and a 400 reply.
        var master = DiscoveredDevice.FromQuery(serial, query, remote);
        if (master is null)
        {
            LogOnce($"Geraet {serial}: Verbindung ohne gueltigen Typ abgelehnt");
            await WebSocketHandshake.RejectAsync(stream, 400, "Bad Request", _cts.Token);
            return false;
        }
        // Recorded before the assignment check, so even refused devices show up in
        // DiscoveredMasters.
        Remember(master);

        DeviceAssignment? assignment;
        lock (_gate)
            assignment = _assignments.GetValueOrDefault(serial);

        // An unassigned serial or a type other than the assigned one is refused with 403.
        if (assignment is null || assignment.Type != master.Type)
        {
            LogOnce(assignment is null
                ? $"Geraet {serial} ({remote}): nicht zugewiesen, Verbindung abgelehnt"
                : $"Geraet {serial}: meldet sich als {DeviceTypes.DisplayName(master.Type)}, erwartet {DeviceTypes.DisplayName(assignment.Type)}");
            await WebSocketHandshake.RejectAsync(stream, 403, "Forbidden", _cts.Token);
            return false;
        }

        await WebSocketHandshake.AcceptAsync(stream, request, _cts.Token);
        // A 5 s keep-alive with a 15 s timeout lets the socket give up on a device that stops
        // answering pings.
        var socket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions
        {
            IsServer = true,
            KeepAliveInterval = TimeSpan.FromSeconds(5),
            KeepAliveTimeout = TimeSpan.FromSeconds(15)
        });

        var connection = new DeviceConnection(socket, master, _log);
        DeviceConnection? replaced;
        lock (_gate)
        {
            // A device that reconnects replaces its earlier session; the old one is disposed after
            // the lock is left.
            replaced = assignment.Connection;
            assignment.Connection = connection;
        }
        if (replaced is not null) await replaced.DisposeAsync();

        connection.Closed += (_, _) =>
        {
            lock (_gate)
            {
                // Only clears the slot if it still holds this connection, so a late Closed from a
                // replaced session can't detach the newer one.
                if (ReferenceEquals(assignment.Connection, connection))
                    assignment.Connection = null;
            }
            _log.Write($"Geraet {serial} getrennt");
            MasterDisconnected?.Invoke(this, connection);
        };

        // The greeting and state are sent before MasterConnected fires. The device therefore
        // holds its full state before anyone else talks to it. Receiving starts only after the
        // MasterConnected handlers have subscribed, so the master's first report is not lost.
        await GreetAsync(connection, assignment);

        _log.Write($"Geraet {serial} verbunden ({DeviceTypes.DisplayName(master.Type)}, {remote})");
        MasterConnected?.Invoke(this, connection);
        connection.StartReceiving();
        return true;
    }

    /// <summary>Begruessung und aktueller Zustand nach der Anmeldung.</summary>
    private async Task GreetAsync(DeviceConnection connection, DeviceAssignment assignment)
    {
        // Serializes to {"message":{"type":"cogs_environment","version":...}} and is sent before
        // anything else.
        var hello = System.Text.Json.JsonSerializer.Serialize(new
        {
            message = new
            {
                type = "cogs_environment",
                version = _options.HostVersion
            }
        });
        await connection.SendTextAsync(hello, _cts.Token);

        // The port config depends on type, ports and the device's major firmware version; a null
        // result skips it.
        if (DeviceMessages.Config(assignment.Type, assignment.Ports,
            connection.Master.FirmwareMajor) is { } config)
        {
            await connection.SendAsync(config, _cts.Token);
        }

        List<KeyValuePair<int, bool>> outputs;
        List<KeyValuePair<int, float>> levels;
        lock (_gate)
        {
            // Snapshots taken under the lock so the awaited sends below don't hold it; a port
            // appears in at most one of the two lists.
            outputs = [.. assignment.Outputs];
            levels = [.. assignment.Levels];
        }

        foreach (var (port, on) in outputs)
            await connection.SendAsync(DeviceMessages.SetOutput(assignment.Type, port, on), _cts.Token);
        foreach (var (port, value) in levels)
            await connection.SendAsync(DeviceMessages.SetLevel(assignment.Type, port, value), _cts.Token);
    }

    /// <summary>
    /// Controller-Kanal: wird nur fuer zugeordnete Seriennummern angenommen;
    /// Textnachrichten mit "ping" werden mit "pong" beantwortet.
    /// </summary>
    private async Task<bool> AcceptControllerAsync(Stream stream, WebSocketHandshake.Request request, string serial)
    {
        // Only checks that the serial is assigned, not its type or whether its device is
        // connected.
        bool assigned;
        lock (_gate)
            assigned = _assignments.ContainsKey(serial);

        if (!assigned)
        {
            await WebSocketHandshake.RejectAsync(stream, 403, "Forbidden", _cts.Token);
            return false;
        }

        await WebSocketHandshake.AcceptAsync(stream, request, _cts.Token);
        // Runs in the background and returns true at once, so HandleClientAsync doesn't close the
        // stream.
        _ = Task.Run(async () =>
        {
            using var socket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions
            {
                IsServer = true,
                KeepAliveInterval = TimeSpan.FromSeconds(5)
            });
            // Frames longer than 4096 bytes arrive in several reads, and each read is checked on
            // its own.
            var buffer = new byte[4096];
            try
            {
                while (socket.State == WebSocketState.Open && !_cts.IsCancellationRequested)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), _cts.Token);
                    if (result.MessageType == WebSocketMessageType.Close) break;

                    // Matches the quoted word "ping" anywhere in the text, so any JSON holding
                    // that string value gets a pong.
                    if (result.MessageType == WebSocketMessageType.Text
                        && System.Text.Encoding.UTF8.GetString(buffer, 0, result.Count).Contains("\"ping\""))
                    {
                        await socket.SendAsync(new ArraySegment<byte>("{\"type\":\"pong\"}"u8.ToArray()),
                            WebSocketMessageType.Text, true, _cts.Token);
                    }
                }
            }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or IOException)
            {
            }
            finally
            {
                // Closes the stream however the loop ended: a close frame, cancellation or a
                // socket error.
                await stream.DisposeAsync();
            }
        });
        return true;
    }

    // --- Dispose ---------------------------------------------------------

    public async ValueTask DisposeAsync()
    {
        // Cancelling first and then closing both sockets unblocks pending accept and receive
        // calls, so the loops can finish.
        _cts.Cancel();
        _tcp?.Stop();
        _udp?.Dispose();

        try
        {
            // A loop whose Task.Run token was cancelled before it started ends as canceled, which
            // surfaces here as OperationCanceledException.
            await Task.WhenAll(_loops);
        }
        catch (OperationCanceledException)
        {
        }

        List<DeviceConnection> connections;
        // Connections are collected under the lock and disposed outside it, since disposal may
        // raise Closed, which takes _gate again.
        lock (_gate) connections = _assignments.Values.Select(a => a.Connection).OfType<DeviceConnection>().ToList();
        foreach (var connection in connections) await connection.DisposeAsync();

        // Disposed last, after every loop that reads its token has ended.
        _cts.Dispose();
    }
}
