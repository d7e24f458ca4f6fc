using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using DaldeTix.Core.Rules;

namespace DaldeTix.Display;

/// <summary>
/// The server that serves the displays. Viewers connect with a browser: pages and
/// media come over HTTP, commands and state over one WebSocket per viewer.
///
/// The address of a display is &lt;c&gt;http://server:port/d/key/&lt;/c&gt;; the engine also
/// announces itself on the network by UDP broadcast.
///
/// Every command that changes the picture on a display is remembered, so a viewer
/// that connects later gets the same picture.
/// </summary>
public sealed partial class DisplayEngine : IDisplayController, IDisposable
{
    private const int MaxMessageBytes = 65536;

    private readonly IMessageLog _log;
    private readonly object _gate = new();

    // The registries are concurrent so that the send methods can read them while
    // a connection comes or goes without anyone needing to lock. Taking a new
    // snapshot and the warnings happen under _gate.
    private readonly ConcurrentDictionary<long, Client> _clients = new();
    private readonly ConcurrentDictionary<string, string> _visual = new(StringComparer.Ordinal);   // key -> JSON frame
    private long _nextId;
    private TcpListener? _listener;
    private CancellationTokenSource? _cts;
    private int _boundPort;
    private readonly HashSet<string> _warned = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// This port is used until the first call to Update.
    /// </summary>
    private Snapshot _snapshot = new(12100, Array.Empty<DisplayDevice>());
    private IReadOnlyDictionary<string, string> _state = new Dictionary<string, string>();

    public string StartError { get; private set; } = string.Empty;

    private readonly ConcurrentDictionary<string, Waiting> _waiting = new(StringComparer.Ordinal);

    public int DiscoveryPort { get; set; } = DefaultDiscoveryPort;

    /// <summary>Where the announcements go; null sends them to the broadcast addresses.</summary>
    public IPAddress? DiscoveryAddress { get; set; }

    public DisplayEngine(IMessageLog? log = null)
    {
        _log = log ?? NullMessageLog.Instance;
        // An empty folder makes SafePath return null, so every file request is answered with 404.
        MediaFolder = () => string.Empty;
        ContentFolder = () => string.Empty;
        AppFile = () => string.Empty;
    }

    // The folders are read on every request.
    public Func<string> MediaFolder { get; set; }
    public Func<string> ContentFolder { get; set; }
    public Func<string> AppFile { get; set; }
    public const int DefaultDiscoveryPort = 12101;

    public delegate void ReportHandler(string display, string name, string value);

    public event ReportHandler? Reported;
    public event EventHandler? StatusChanged;

    public bool IsRunning => _listener is not null;
    public int Port => (_listener?.LocalEndpoint as IPEndPoint)?.Port ?? 0;

    /// <summary>
    /// The displays live in the settings; a copy of them is taken every time the
    /// settings are saved. A changed port restarts a running server.
    /// </summary>
    public void Update(DisplaySettings settings)
    {
        // Displays without a name or key are left out. Copies are taken, so later edits to the
        // settings do not reach the running server until the next Update.
        var snapshot = new Snapshot(
            Port: settings.Port,
            Displays: settings.Displays.Where(d => !string.IsNullOrWhiteSpace(d.Name) && !string.IsNullOrWhiteSpace(d.Key))
                .Select(d => d.Copy()).ToArray());

        // Readers load _snapshot once per lookup, so replacing the whole record is all a change
        // needs.
        lock (_gate) _snapshot = snapshot;

        var keys = snapshot.Displays.Select(d => d.Key).ToHashSet(StringComparer.Ordinal);

        // A removed display's viewers and pictures are dropped.
        foreach (var client in _clients.Values.Where(c => !keys.Contains(c.Key)))
            client.Close();
        foreach (var key in _visual.Keys.Where(k => !keys.Contains(k)))
            _visual.TryRemove(key, out _);

        if (_listener is not null && _boundPort != snapshot.Port)
        {
            Stop();
            // Start binds to the new port from the snapshot. If that fails, the reason ends up in
            // StartError.
            Start();
        }
    }

    public void Start()
    {
        lock (_gate)
        {
            if (_listener is not null) return;
            try
            {
                var listener = new TcpListener(IPAddress.Any, _snapshot.Port);
                listener.Start();
                _listener = listener;
                _boundPort = _snapshot.Port;
                _cts = new CancellationTokenSource();
                StartError = string.Empty;
                var token = _cts.Token;
                // The loop receives this listener and token rather than the fields. After a
                // restart, the old loop ends on its own listener while the new one runs.
                _ = Task.Run(() => AcceptLoopAsync(listener, token));
                // This runs after _listener is set, so Port reports the bound endpoint. With a
                // configured port of 0, the announcement carries the port the system picked.
                StartDiscovery(token);
            }
            catch (SocketException ex)
            {
                StartError = ex.SocketErrorCode == SocketError.AddressAlreadyInUse
                    ? $"Port {_snapshot.Port} is used by another program."
                    : "The display server could not start: " + ex.Message;
                _log.Write(StartError);
            }
        }
        // The event is raised after the lock is released, whether the start succeeded or not.
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Stop()
    {
        lock (_gate)
        {
            if (_listener is null) return;
            // The token is cancelled before the listener stops, so the accept loop ends by
            // whichever exception it meets first.
            _cts?.Cancel();
            _listener.Stop();
            _listener = null;
            _cts = null;
            // A host that is stopped has no one left to pair - the waiting devices
            // come back once it is started again.
            _waiting.Clear();
        }
        // Viewers are closed outside the lock. Each one's write loop then finishes on its own.
        foreach (var client in _clients.Values) client.Close();
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose() => Stop();

    /// <summary>How many viewers are connected to this display right now.</summary>
    public int ConnectionCount(string display) => KeyOf(display) is { } key
        ? _clients.Values.Count(c => c.Key == key && c.IsOpen)
        : 0;

    public bool IsOnline(string display) => ConnectionCount(display) > 0;

    /// <summary>
    /// The snapshot of the displays can be replaced at any time when the settings
    /// are saved; each lookup reads it once.
    /// </summary>
    private DisplayDevice? DeviceByName(string name) =>
        _snapshot.Displays.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
    private DisplayDevice? DeviceByKey(string key) =>
        _snapshot.Displays.FirstOrDefault(d => string.Equals(d.Key, key, StringComparison.Ordinal));
    private string? KeyOf(string display) => DeviceByName(display)?.Key;

    /// <summary>
    /// The computer's IPv4 addresses on adapters that are up, private LAN addresses
    /// first - the hosts a display can reach the server under.
    /// </summary>
    public static IReadOnlyList<string> LocalAddresses()
    {
        var result = new List<IPAddress>();
        try
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up) continue;
                if (nic.NetworkInterfaceType is NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel) continue;

                foreach (var addr in nic.GetIPProperties().UnicastAddresses)
                {
                    var ip = addr.Address;
                    if (ip.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(ip)) continue;
                    result.Add(ip);
                }
            }
        }
        catch (NetworkInformationException) { }
        return result
            .Select(a => a.ToString())
            .OrderBy(a => a.StartsWith("192.168.", StringComparison.Ordinal) ? 0
                : a.StartsWith("10.", StringComparison.Ordinal) ? 1
                : a.StartsWith("169.254.", StringComparison.Ordinal) ? 9 : 2)
            .ToList();
    }

    public static string AddressFor(string host, int port, DisplayDevice display, bool kiosk = false) =>
        $"http://{host}:{port}/d/{display.Key}" + (kiosk ? "?kiosk=1" : string.Empty);

    // -- Queueing ------------------------------------------------------------

    /// <summary>
    /// Sends a command to the viewers of its display, or of every display when it
    /// names none. Show, image and blank are remembered for viewers that connect
    /// later; a video clears that memory.
    /// </summary>
    public void Send(DisplayCommand command)
    {
        var device = DeviceByName(command.Display);
        if (device is null && string.IsNullOrEmpty(command.Display))
        {
            foreach (var display in _snapshot.Displays) Send(command with { Display = display.Name });
            return;
        }
        if (device is null)
        {
            _log.Write($"Display \"{command.Display}\" is not set up - command skipped.");
            return;
        }

        var json = BuildMessage(device, command);
        // A command kind with no message is neither sent nor remembered.
        if (json is null) return;

        // What is on the screen is remembered, so a viewer that connects later
        // gets the same picture.
        if (command.Kind is DisplayCommandKind.Page or DisplayCommandKind.Image or DisplayCommandKind.Black)
            _visual[device.Key] = json;
        // A video is not replayed to viewers that connect later.
        else if (command.Kind == DisplayCommandKind.Video)
            _visual.TryRemove(device.Key, out _);

        var delivered = 0;
        foreach (var client in _clients.Values.Where(c => c.Key == device.Key))
            if (client.Enqueue(json)) delivered++;

        if (delivered == 0)
        {
            bool firstWarning;
            // HashSet is not thread-safe, so the check-and-add runs under _gate. Add returns true
            // only the first time a name is added.
            lock (_gate) firstWarning = _warned.Add(device.Name);   // warn only once per display
            if (firstWarning) _log.Write($"Display \"{device.Name}\" is not connected - commands wait for it.");
        }
    }

    // -- State (what the app tells the displays about) ----------------------

    /// <summary>
    /// A new run starts from the top: the remembered pictures go and every viewer
    /// returns to its start page; the state stays.
    /// </summary>
    public void Reset()
    {
        // Nothing is remembered after a reset until the next show, image or blank command.
        _visual.Clear();
        foreach (var client in _clients.Values)
        {
            var device = DeviceByKey(client.Key);
            // A viewer whose display has left the snapshot is sent nothing.
            if (device is not null)
                client.Enqueue(Json(w => { w.WriteString("type", "reset"); WriteUrl(w, "url", StartUrl(device)); }));
        }
    }

    /// <summary>
    /// The display variables as the app computes them. A viewer connecting
    /// afterwards gets them with its configuration; those connected now get them
    /// pushed. Unchanged values send nothing.
    /// </summary>
    public void SetState(IReadOnlyDictionary<string, string> values)
    {
        lock (_gate)
        {
            // The new values count as unchanged when both sides have the same count and every old
            // pair has an equal value. In that case no state message is sent.
            if (_state.Count == values.Count && _state.All(p => values.TryGetValue(p.Key, out var value) && value == p.Value))
                return;
            // The values are copied, so later changes to the caller's dictionary do not alter the
            // remembered state.
            _state = new Dictionary<string, string>(values);
        }

        var message = StateMessage(values);
        foreach (var client in _clients.Values)
            client.Enqueue(message);
    }

    // -- Messages ------------------------------------------------------------

    private static string? BuildMessage(DisplayDevice device, DisplayCommand c) => c.Kind switch
    {
        DisplayCommandKind.Page => Json(w => { w.WriteString("type", "show"); WriteUrl(w, "url", PageUrl(device, c.File)); }),
        DisplayCommandKind.Video => Json(w =>
        {
            w.WriteString("type", "play");
            w.WriteString("url", MediaUrl(device, c.File));
            w.WriteBoolean("loop", c.Loop);
            // The volume is clamped to 0 to 100 and then scaled: 40 gives 0.4, and 150 gives 1.0.
            w.WriteNumber("volume", Math.Clamp(c.Volume, 0, 100) / 100.0);
            w.WriteBoolean("muted", c.Muted);
        }),
        DisplayCommandKind.Image => Json(w => { w.WriteString("type", "image"); w.WriteString("url", MediaUrl(device, c.File)); }),
        DisplayCommandKind.Black => Json(w => w.WriteString("type", "blank")),
        DisplayCommandKind.Sound => Json(w =>
        {
            w.WriteString("type", "sound");
            w.WriteString("url", MediaUrl(device, c.File));
            w.WriteBoolean("loop", c.Loop);
            w.WriteNumber("volume", Math.Clamp(c.Volume, 0, 100) / 100.0);
        }),
        DisplayCommandKind.StopSound => Json(w => w.WriteString("type", "stopsound")),
        DisplayCommandKind.Message => Json(w =>
        {
            w.WriteString("type", "message");
            w.WriteString("name", c.Name);
            w.WriteString("value", c.Value);
        }),
        DisplayCommandKind.Reload => Json(w => w.WriteString("type", "reload")),
        _ => null
    };

    // -- Server --------------------------------------------------------------

    /// <summary>
    /// A viewer that has been silent this long is dropped; viewers ping to stay
    /// connected (see <see cref="HandleMessage"/>).
    /// </summary>
    private static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(45);
    private async Task AcceptLoopAsync(TcpListener listener, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            TcpClient tcp;
            try { tcp = await listener.AcceptTcpClientAsync(ct); }
            catch (Exception ex) when (ex is OperationCanceledException or ObjectDisposedException or SocketException) { break; }

            // Small WebSocket frames go out at once instead of being held back to be combined.
            tcp.NoDelay = true;
            _ = Task.Run(() => HandleAsync(tcp, ct), ct);
        }
    }

    private async Task HandleAsync(TcpClient tcp, CancellationToken serverCt)
    {
        using (tcp)
        {
            try
            {
                var stream = tcp.GetStream();

                // A connection that doesn't send its request in time is dropped.
                using var timeout = CancellationTokenSource.CreateLinkedTokenSource(serverCt);
                // Only reading the request is bounded by these 10 seconds. Everything after it
                // uses serverCt, so a long-lived WebSocket is not cut off when the timer runs out.
                timeout.CancelAfter(TimeSpan.FromSeconds(10));

                var request = await DisplayHttp.ReadRequestAsync(stream, timeout.Token);
                if (request is null) return;

                // HEAD is answered on every path, not just on the files.
                var head = request.Method == "HEAD";
                var pairing = request.Method == "POST" && request.Path == "/pair";
                if (request.Method != "GET" && !head && !pairing)
                {
                    await DisplayHttp.RespondTextAsync(stream, 405, "Method Not Allowed", "Method not allowed", head, serverCt);
                    return;
                }

                var parts = request.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                switch (parts.FirstOrDefault())
                {
                    case null:
                        await DisplayHttp.RespondTextAsync(stream, 200, "OK", "DaldeTix display server", head, serverCt); break;

                    case "pair":
                        // Only POST reaches pairing; a GET /pair is answered as not found.
                        if (parts.Length == 1 && pairing)
                            await HandlePairAsync(stream, request, tcp, serverCt);
                        else goto default;
                        break;

                    case "daldetix.js":
                        if (parts.Length != 1) goto default;
                        await ServeEmbeddedAsync(stream, "daldetix.js", head, serverCt); break;

                    case "b":   // the built-in pages and parts of the display's page
                        if (parts.Length != 2) goto default;
                        // The second part becomes the resource name "Web/" plus that part. An
                        // unknown name is answered with 404.
                        await ServeEmbeddedAsync(stream, parts[1], head, serverCt); break;

                    // The page that offers the display app, and the app itself
                    // when it is installed with the server.
                    case "display-app":
                        if (parts.Length == 1)
                        {
                            await ServeEmbeddedAsync(stream, "display-app.html", head, serverCt);
                            break;
                        }
                        if (parts.Length != 2 || parts[1] != "DaldeTixDisplay.apk") goto default;

                        var apk = AppFile();
                        if (string.IsNullOrWhiteSpace(apk) || !File.Exists(apk))
                        {
                            await DisplayHttp.RespondTextAsync(stream, 404, "Not Found",
                                "The Display App is not part of this installation.", head, serverCt);
                            break;
                        }
                        await DisplayHttp.ServeFileAsync(stream, request, apk, null, serverCt, "DaldeTixDisplay.apk");
                        break;

                    case "d":   // one display's page
                        if (parts.Length != 2 || DeviceByKey(parts[1]) is null) goto default;
                        await ServeEmbeddedAsync(stream, "shell.html", head, serverCt); break;

                    case "ws":  // the display itself; every viewer has one of these open
                        // A plain GET on /ws, or an unknown key, is answered as not found, the
                        // same as any unknown path.
                        if (parts.Length != 2 || request.IsWebSocketUpgrade is false) goto default;
                        if (DeviceByKey(parts[1]) is not { } wsDevice) goto default;
                        await RunWebSocketAsync(stream, request, wsDevice, RemoteAddress(tcp), serverCt);
                        break;

                    case "m":   // media bytes (images, sounds) in the display's media folder
                        if (parts.Length < 3 || DeviceByKey(parts[1]) is null) goto default;
                        // The key is only checked for existence. The rest of the path is resolved
                        // inside MediaFolder, and browsers may cache the file for 60 seconds.
                        await ServeFromFolderAsync(stream, request, MediaFolder(), parts.Skip(2), "max-age=60", serverCt);
                        break;

                    case "c":   // files from the content folder
                        // With exactly two parts, the content folder's own index.html is served.
                        if (parts.Length >= 2 && DeviceByKey(parts[1]) is not null)
                        {
                            await ServeContentAsync(stream, request, parts, serverCt);
                            break;
                        }
                        goto default;

                    default:
                        await DisplayHttp.RespondTextAsync(stream, 404, "Not Found", "Not found", head, serverCt); break;
                }
            }
            catch (Exception ex) when (ex is IOException or OperationCanceledException or ObjectDisposedException or SocketException or WebSocketException) { }
            catch (Exception ex) { _log.Write("Display server: " + ex.Message); }
        }
    }

    /// <summary>
    /// One embedded page or script from the Web folder of the assembly, sent with
    /// its length.
    /// </summary>
    private async Task ServeEmbeddedAsync(Stream stream, string name, bool head, CancellationToken ct)
    {
        using var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("Web/" + name);
        if (resource is null)
        {
            await DisplayHttp.RespondTextAsync(stream, 404, "Not Found", "Not found", head, ct);
            return;
        }
        using var memory = new MemoryStream();
        // The resource is buffered so that the response can carry its length.
        await resource.CopyToAsync(memory, ct);

        await DisplayHttp.RespondAsync(stream, 200, "OK", DisplayHttp.MimeTypeOf(name), memory.ToArray(), null, head, ct);
    }

    /// <summary>
    /// A file from the content folder; a folder means its index.html. Anything
    /// that would leave the folder is not found.
    /// </summary>
    private async Task ServeContentAsync(Stream stream, DisplayHttp.Request request, string[] parts, CancellationToken ct)
    {
        var root = ContentFolder();
        var relative = parts.Skip(2).ToArray();

        var path = SafePath(root, relative);
        if (path is not null && Directory.Exists(path))
        {
            // A page in that folder links its files by relative names, so the
            // folder's address must end in a slash for them to resolve.
            if (request.Path.EndsWith('/') is false)
            {
                await DisplayHttp.RedirectAsync(stream, request.Path + "/", ct);
                return;
            }
            path = Path.Combine(path, "index.html");
        }

        if (path is null || File.Exists(path) is false)
        {
            await DisplayHttp.RespondTextAsync(stream, 404, "Not Found", "Not found", request.Method == "HEAD", ct);
            return;
        }

        await DisplayHttp.ServeFileAsync(stream, request, path, null, ct);
    }

    /// <summary>
    /// A file relative to a folder, or not found when the address would leave the
    /// folder or names no file.
    /// </summary>
    private static async Task ServeFromFolderAsync(Stream stream, DisplayHttp.Request request,
        string root, IEnumerable<string> relative, string? cache, CancellationToken ct)
    {
        var path = SafePath(root, relative.ToArray());
        if (path is null || File.Exists(path) is false)
        {
            await DisplayHttp.RespondTextAsync(stream, 404, "Not Found", "Not found", request.Method == "HEAD", ct);
            return;
        }
        await DisplayHttp.ServeFileAsync(stream, request, path, cache, ct);
    }

    /// <summary>
    /// The full path that the relative parts name inside root, or null when there
    /// is no root or the parts would lead outside of it (drive letters, backslashes,
    /// "..").
    /// </summary>
    internal static string? SafePath(string root, string[] relative)
    {
        if (string.IsNullOrWhiteSpace(root)) return null;
        // An empty remainder names the root folder itself, for example /c/key/. The caller then
        // serves its index.html.
        if (relative.Length == 0) return Path.GetFullPath(root);   // the folder's own
        // Parts come from splitting on '/', so none of them contains a slash. The ".." parts,
        // drive colons, backslashes and NULs are refused before Path.Combine can interpret them.
        if (relative.Any(p => p.Contains(':') || p.Contains('\\') || p.Contains('\0') || p == ".."))
            return null;

        // Trailing separators are trimmed so that "C:\show\" and "C:\show" produce the same prefix
        // below.
        var folder = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var full = Path.GetFullPath(Path.Combine(folder, Path.Combine(relative)));
        // The separator is part of the prefix, so a sibling such as /show/media2 does not pass as
        // lying inside /show/media. The folder itself matches through the equality test.
        return full.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
            || string.Equals(full, folder, StringComparison.OrdinalIgnoreCase)
            ? full : null;
    }

    /// <summary>
    /// A message from a viewer: a ping is answered with a pong, hello names the
    /// device, an event is reported to the app. Everything else is ignored.
    /// </summary>
    private void HandleMessage(DisplayDevice device, Client client, string text)
    {
        try
        {
            using var json = JsonDocument.Parse(text);
            if (json.RootElement.ValueKind != JsonValueKind.Object) return;
            if (!json.RootElement.TryGetProperty("type", out var typeElement)) return;

            switch (typeElement.GetString())
            {
                case "ping":
                    // The pong says this socket is alive.
                    client.Enqueue("""{"type":"pong"}""");
                    break;
                case "hello":
                    // The device's identity and name, as shown in the device lists.
                    client.DeviceId = Limit(json.RootElement, "device", 64);
                    client.DeviceName = Limit(json.RootElement, "deviceName", 80);
                    StatusChanged?.Invoke(this, EventArgs.Empty);   // the device lists change
                    break;
                case "event":
                    // A non-string name is taken as its raw JSON text. A name over 200 characters
                    // or a value over 4000 characters is dropped silently; the name is trimmed
                    // only after its length is checked.
                    var name = json.RootElement.TryGetProperty("name", out var n) ? n.ToString() : string.Empty;
                    var value = json.RootElement.TryGetProperty("value", out var v) && v.ValueKind != JsonValueKind.Null
                        ? v.ToString() : string.Empty;
                    if (string.IsNullOrWhiteSpace(name) is false && name.Length <= 200 && value.Length <= 4000)
                        Reported?.Invoke(device.Name, name.Trim(), value);
                    break;
            }
        }
        catch (JsonException) { /* not JSON - ignored */ }
    }

    // -- Pairing ---------------------------------------------------------------

    /// <summary>How long a waiting device stays on the list without reporting
    /// again.</summary>
    private static readonly TimeSpan WaitingTimeout = TimeSpan.FromSeconds(8);

    private sealed class Waiting
    {
        public string Id = string.Empty;
        public string Name = string.Empty;
        public string Model = string.Empty;
        public string Version = string.Empty;
        public string Address = string.Empty;
        public string ServerHost = string.Empty;
        public DateTime LastSeen;
        public string? Assigned;
    }

    /// <summary>
    /// The devices that wait to be paired and have reported recently, by name.
    /// </summary>
    public IReadOnlyList<WaitingDevice> WaitingDevices
    {
        get
        {
            var cutoff = DateTime.UtcNow - WaitingTimeout;
            return _waiting.Values
                .Where(w => w.Assigned is null && w.LastSeen >= cutoff)
                .OrderBy(w => w.Name, StringComparer.CurrentCultureIgnoreCase)
                .Select(w => new WaitingDevice(w.Id, w.Name, w.Model, w.Address, w.Version))
                .ToList();
        }
    }

    /// <summary>
    /// Puts a waiting device on a display: its next announcement is answered with
    /// the display's address. False when the display is unknown or the device is
    /// gone, already assigned or its server address is unknown.
    /// </summary>
    public bool Pair(string deviceId, string display)
    {
        var device = DeviceByName(display);
        // A device that has not reported within WaitingTimeout counts as gone, the same rule as
        // the list above.
        if (device is null || _waiting.TryGetValue(deviceId ?? string.Empty, out var waiting) is false
            || waiting.Assigned is not null || DateTime.UtcNow - waiting.LastSeen > WaitingTimeout
            || string.IsNullOrEmpty(waiting.ServerHost))
            return false;

        // The address under which the device reached this server, opened in
        // kiosk mode.
        waiting.Assigned = AddressFor(waiting.ServerHost, Port, device, kiosk: true);
        return true;
    }

    /// <summary>
    /// A device announces itself and is kept as a waiting device. The answer is
    /// the address it was assigned, or null while it waits.
    /// </summary>
    private async Task HandlePairAsync(Stream stream, DisplayHttp.Request request, TcpClient tcp, CancellationToken ct)
    {
        var body = await DisplayHttp.ReadBodyAsync(stream, request, 4096, ct);
        if (body is null) { await DisplayHttp.RespondTextAsync(stream, 400, "Bad Request", "Bad request", false, ct); return; }

        string id, name, model, version;
        try
        {
            using var json = JsonDocument.Parse(body);
            var root = json.RootElement;
            id = Limit(root, "id", 64);
            name = Limit(root, "name", 80);
            model = Limit(root, "model", 80);
            version = Limit(root, "version", 20);
        }
        catch (JsonException) { await DisplayHttp.RespondTextAsync(stream, 400, "Bad Request", "Bad request", false, ct); return; }
        // Empty ids are refused, so no waiting entry is ever stored under the empty key that Pair
        // uses for a null id.
        if (id.Length == 0) { await DisplayHttp.RespondTextAsync(stream, 400, "Bad Request", "Bad request", false, ct); return; }

        var server = (tcp.Client.LocalEndPoint as IPEndPoint)?.Address;

        bool isNew = false;
        var now = DateTime.UtcNow;
        // An existing entry is kept as it is, so an address set by Pair survives the next
        // announcement.
        var entry = _waiting.AddOrUpdate(id,
            _ => { isNew = true; return new Waiting { Id = id }; },
            (_, existing) => existing);

        string? assigned;
        // Announcements with the same id can arrive concurrently. The lock keeps their fields from
        // mixing.
        lock (entry)
        {
            // A device that sends no name is listed under its model.
            entry.Name = name.Length > 0 ? name : model;
            entry.Model = model;
            entry.Version = version;
            entry.Address = RemoteAddress(tcp);
            entry.ServerHost = server is null ? string.Empty : (server.IsIPv4MappedToIPv6 ? server.MapToIPv4() : server).ToString();
            entry.LastSeen = now;
            assigned = entry.Assigned;
        }

        // An assigned device gets its answer now and leaves the list.
        if (assigned is not null) _waiting.TryRemove(id, out _);

        // Devices not heard from for a minute are dropped.
        foreach (var e in _waiting.Where(p => now - p.Value.LastSeen > TimeSpan.FromMinutes(1)).Select(p => p.Key).ToList())
            _waiting.TryRemove(e, out _);

        // Repeated polls from a known device raise no event; only a new device or an assignment
        // does.
        if (isNew || assigned is not null) StatusChanged?.Invoke(this, EventArgs.Empty);

        await DisplayHttp.RespondJsonAsync(stream,
            assigned is null ? """{"assign":null}""" : Json(w => w.WriteString("assign", assigned)), ct);
    }

    // -- Clients (viewers) -------------------------------------------------------

    /// <summary>
    /// The viewers connected to a display right now, in the order they connected.
    /// </summary>
    public IReadOnlyList<ConnectedDevice> DevicesOf(string display)
    {
        var device = DeviceByName(display);
        if (device is null) return Array.Empty<ConnectedDevice>();
        return _clients.Values
            .Where(c => c.Key == device.Key && c.IsOpen)
            .OrderBy(c => c.Id)
            .Select(c => new ConnectedDevice(c.Id, c.DeviceId, c.DeviceName.Length > 0 ? c.DeviceName : "Browser @ " + c.Address,
                c.Address, device.Name))
            .ToList();
    }

    /// <summary>
    /// Asks a viewer to let go of its display. False when it is no longer
    /// connected.
    /// </summary>
    public bool Release(long clientId) =>
        _clients.TryGetValue(clientId, out var client) && client.Enqueue("""{"type":"release"}""");

    /// <summary>
    /// The remote address of a connection, IPv4-mapped addresses as IPv4.
    /// </summary>
    private static string RemoteAddress(TcpClient tcp)
    {
        var remote = (tcp.Client.RemoteEndPoint as IPEndPoint)?.Address;
        // An IPv4-mapped IPv6 address is shown as plain IPv4.
        return remote is null ? string.Empty : (remote.IsIPv4MappedToIPv6 ? remote.MapToIPv4() : remote).ToString();
    }

    /// <summary>A text field of a JSON object, trimmed and cut to at most max
    /// characters; empty when it is missing or not a string.</summary>
    private static string Limit(JsonElement root, string name, int max)
    {
        if (root.ValueKind != JsonValueKind.Object || root.TryGetProperty(name, out var e) is false
            || e.ValueKind != JsonValueKind.String) return string.Empty;
        var text = (e.GetString() ?? string.Empty).Trim();
        // Trimming comes before the cut. With max 20, a 25-character text keeps its first 20
        // characters.
        return text.Length <= max ? text : text[..max];
    }

    private void StartDiscovery(CancellationToken ct)
    {
        // A discovery port of zero or less turns the announcements off.
        if (DiscoveryPort <= 0) return;

        var port = Port;
        var target = DiscoveryPort;
        var address = DiscoveryAddress;
        _ = Task.Run(async () =>
        {
            using var udp = new UdpClient(AddressFamily.InterNetwork) { EnableBroadcast = true };
            // The message is built once. A port change restarts the server, which starts a new
            // loop with a new message.
            var ping = Encoding.UTF8.GetBytes(DiscoveryMessage(port, Environment.MachineName));

            while (!ct.IsCancellationRequested)
            {
                // The addresses are read anew each round: network adapters come
                // and go while the server runs.
                foreach (var to in address is null ? BroadcastAddresses() : [address])
                {
                    // An address that cannot be reached is skipped; the other addresses still get
                    // the announcement.
                    try { await udp.SendAsync(ping, new IPEndPoint(to, target), ct); }
                    catch (OperationCanceledException) { return; }
                    catch (SocketException) { /* not reachable - next address */ }
                    catch (ObjectDisposedException) { return; }
                }
                // The announcement is repeated every 2 seconds.
                try { await Task.Delay(TimeSpan.FromSeconds(2), ct); }
                catch (OperationCanceledException) { return; }
            }
        }, ct);
    }

    /// <summary>The announcement: product tag, protocol version, the server's port
    /// and the computer's name.</summary>
    public static string DiscoveryMessage(int port, string computerName)
        => $"DALDETIX-DISPLAY|1|{port}|{computerName}";

    /// <summary>
    /// Where the announcement goes: the broadcast address of every IPv4 network on
    /// an adapter that is up, plus 255.255.255.255 as fallback.
    /// </summary>
    internal static IReadOnlyList<IPAddress> BroadcastAddresses()
    {
        var result = new List<IPAddress>();
        try
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up) continue;
                if (nic.NetworkInterfaceType is NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel) continue;

                foreach (var address in nic.GetIPProperties().UnicastAddresses)
                {
                    var ip = address.Address;
                    if (ip.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(ip)) continue;
                    // Without a mask there is no network, and so no broadcast address.
                    if (address.IPv4Mask is null) continue;   // no mask, no network, no broadcast address

                    var broadcast = BroadcastOf(ip, address.IPv4Mask);
                    if (broadcast is not null) result.Add(broadcast);
                }
            }
        }
        catch (NetworkInformationException) { /* no adapters - the fallback alone */ }

        // The global broadcast address as fallback.
        result.Add(IPAddress.Broadcast);
        // Distinct removes the duplicates that appear when two adapters share a network or a
        // network's broadcast is already the global one.
        return result.Distinct().ToList();
    }

    /// <summary>The network's broadcast address: the host bits all set. Null for
    /// anything but IPv4 and for an empty mask.</summary>
    internal static IPAddress? BroadcastOf(IPAddress address, IPAddress mask)
    {
        var ip = address.GetAddressBytes();
        var net = mask.GetAddressBytes();
        if (ip.Length != 4 || net.Length != 4 || net.All(b => b == 0)) return null;

        var broadcast = new byte[4];
        for (var i = 0; i < 4; i++) broadcast[i] = (byte)(ip[i] | ~net[i]);
        return new IPAddress(broadcast);
    }

    // -- Json ------------------------------------------------------------------

    /// <summary>One message as a JSON object; the writer fills in its
    /// properties.</summary>
    private static string Json(Action<Utf8JsonWriter> write)
    {
        using var buffer = new MemoryStream();
        // The writer is disposed in its own block so that it flushes into the buffer before the
        // bytes are read below. Reading inside the block could return an incomplete object.
        using (var w = new Utf8JsonWriter(buffer))
        {
            w.WriteStartObject();
            write(w);
            w.WriteEndObject();
        }
        return Encoding.UTF8.GetString(buffer.ToArray());
    }

    private static void WriteUrl(Utf8JsonWriter w, string name, string? url)
    {
        // A null URL is written as JSON null, not as an empty string.
        if (url is null) w.WriteNull(name); else w.WriteString(name, url);
    }

    private static string StateMessage(IReadOnlyDictionary<string, string> values) =>
        Json(w => { w.WriteString("type", "state"); WriteValues(w, values); });

    private static void WriteValues(Utf8JsonWriter w, IReadOnlyDictionary<string, string> values)
    {
        w.WriteStartObject("values");
        foreach (var pair in values)
            w.WriteString(pair.Key, pair.Value);
        w.WriteEndObject();
    }

    // -- Addresses ------------------------------------------------------------

    /// <summary>
    /// The address of a page: "@name" is one of the built-in pages under /b/,
    /// anything else a file or folder in the content folder under /c/ (a folder
    /// ends in a slash). Null when there is no page.
    /// </summary>
    internal static string? PageUrl(DisplayDevice device, string? page)
    {
        if (string.IsNullOrWhiteSpace(page)) return null;

        page = page.Trim();
        if (page.StartsWith('@')) return "/b/" + Uri.EscapeDataString(page[1..]) + ".html";

        var relative = page.Replace('\\', '/').Trim('/');
        // With no slash, LastIndexOf returns -1, so the name is the whole string.
        var name = relative[(relative.LastIndexOf('/') + 1)..];
        // A last segment without a dot is taken as a folder and gets a trailing slash. "intro"
        // gives /c/KEY/intro/, "intro/index.html" gives /c/KEY/intro/index.html, and "@clock"
        // gives /b/clock.html.
        return "/c/" + device.Key + "/" + EscapePath(relative) + (name.Contains('.') ? string.Empty : "/");
    }

    private static string? StartUrl(DisplayDevice device) => PageUrl(device, device.StartPage);

    private static string MediaUrl(DisplayDevice device, string file) =>
        "/m/" + device.Key + "/" + EscapePath(file.Replace('\\', '/').Trim('/'));

    internal static string EscapePath(string path) =>
        string.Join('/', path.Split('/').Select(Uri.EscapeDataString));

    private sealed record Snapshot(int Port, DisplayDevice[] Displays);

    /// <summary>
    /// One connected viewer: its messages go out through a bounded queue, the
    /// oldest dropped when it is full.
    /// </summary>
    private sealed class Client
    {
        /// <summary>
        /// A slow viewer never blocks Send: once 256 messages are waiting, the oldest is dropped.
        /// TryWrite therefore fails only after the queue has been completed.
        /// </summary>
        private readonly Channel<string> _queue = Channel.CreateBounded<string>(
            new BoundedChannelOptions(256) { SingleReader = true, FullMode = BoundedChannelFullMode.DropOldest });
        private readonly CancellationTokenSource _cts = new();

        public volatile string DeviceId = string.Empty;
        public volatile string DeviceName = string.Empty;

        public Client(string key, WebSocket socket, long id, string address)
        {
            Key = key;
            Socket = socket;
            Id = id;
            Address = address;
        }

        public long Id { get; }
        public string Address { get; }
        public string Key { get; }
        public WebSocket Socket { get; }
        public CancellationToken Token => _cts.Token;

        /// <summary>
        /// A viewer that has been Closed counts as gone even while its socket still reports Open.
        /// </summary>
        public bool IsOpen => Socket.State == WebSocketState.Open && !_cts.IsCancellationRequested;

        /// <summary>
        /// The result is false only for a closed viewer. Send counts on this to decide whether any
        /// viewer received a command.
        /// </summary>
        public bool Enqueue(string json) => IsOpen && _queue.Writer.TryWrite(json);

        public void Close()
        {
            try
            {
                // Calling this again is harmless: cancelling twice does nothing, and TryComplete
                // returns false the second time.
                _cts.Cancel();
                _queue.Writer.TryComplete();
            }
            catch (ObjectDisposedException) { }
        }

        public async Task WriteLoopAsync()
        {
            try
            {
                await foreach (var json in _queue.Reader.ReadAllAsync(_cts.Token))
                {
                    // Each message gets at most 5 seconds to go out. A stalled socket ends the
                    // loop, and with it the viewer.
                    using var timeout = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
                    timeout.CancelAfter(TimeSpan.FromSeconds(5));
                    await Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)),
                        WebSocketMessageType.Text, true, timeout.Token);
                }
            }
            catch (Exception ex) when (ex is OperationCanceledException or WebSocketException or ObjectDisposedException or InvalidOperationException) { }
            finally
            {
                // The finally block completes the queue and cancels the token however the loop
                // ended, so later Enqueue calls return false.
                Close();
            }
        }
    }
}
