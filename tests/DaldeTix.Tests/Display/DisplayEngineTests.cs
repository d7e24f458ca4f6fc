/*
 * Drives a display engine on loopback the way viewers and devices would: WebSocket viewers on
 * /ws/KEY, raw HTTP through GetAsync, pairing posts and UDP announcements. Each test gets a fresh
 * engine, started in the constructor with one display named Screen whose start page is the
 * built-in clock. Each test also gets a temp folder, removed in Dispose. Viewer reads one message
 * at a time and NextAsync checks its type, so the asserts follow the order in which the engine
 * sends. A ping answered straight away by pong shows that nothing else was queued before it.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using DaldeTix.Core.Rules;
using DaldeTix.Display;

namespace DaldeTix.Tests.Display;

/// <summary>The display server on loopback: a port of its own, the announcements sent to 127.0.0.1.</summary>
public sealed class DisplayEngineTests : IDisposable
{
    /// <summary>
    /// Announcements go to loopback, so no broadcast leaves the machine.
    /// </summary>
    private readonly DisplayEngine _engine = new() { DiscoveryAddress = IPAddress.Loopback };
    /// <summary>
    /// Port 0 lets the engine pick a free port, which is read back through Port.
    /// </summary>
    private readonly DisplaySettings _settings = new() { Enabled = true, Port = 0 };
    /// <summary>
    /// A start page beginning with @ names a built-in page; the config shows it served as
    /// /b/clock.html.
    /// </summary>
    private readonly DisplayDevice _display = new() { Name = "Screen", StartPage = "@clock" };
    private readonly string _folder = Directory.CreateTempSubdirectory("daldetix-display-").FullName;

    public DisplayEngineTests()
    {
        _settings.Displays.Add(_display);
        // Update runs before Start so the display and its key exist when the first request
        // arrives.
        _engine.Update(_settings);
        _engine.Start();
    }

    public void Dispose()
    {
        _engine.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task A_viewer_gets_the_commands_that_Send_gives_its_display()
    {
        // The display page under /d/KEY points the browser at its WebSocket.
        Assert.Contains("/ws/", (await GetAsync("/d/" + _display.Key)).Body);
        using var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        // On connect, the viewer first gets its config carrying the start page URL.
        var config = await viewer.NextAsync();
        Assert.Equal("config", config.GetProperty("type").GetString());
        Assert.Equal("/b/clock.html", config.GetProperty("start").GetString());

        // Display names match regardless of case: screen reaches Screen. A page is shown as a
        // content folder under /c/KEY/NAME/.
        _engine.Send(new DisplayCommand("screen", DisplayCommandKind.Page, "intro"));
        Assert.Equal($"/c/{_display.Key}/intro/", (await viewer.NextAsync("show")).GetProperty("url").GetString());

        // Backslashes in the media path become slashes and the space is escaped. Volume 40 arrives
        // as 0.4.
        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Video, "clips\\film 1.mp4", Loop: true, Volume: 40, Muted: true));
        var play = await viewer.NextAsync("play");
        Assert.Equal($"/m/{_display.Key}/clips/film%201.mp4", play.GetProperty("url").GetString());
        Assert.True(play.GetProperty("loop").GetBoolean());
        Assert.Equal(0.4, play.GetProperty("volume").GetDouble());
        Assert.True(play.GetProperty("muted").GetBoolean());

        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Image, "door.png"));
        Assert.Equal($"/m/{_display.Key}/door.png", (await viewer.NextAsync("image")).GetProperty("url").GetString());

        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Black));
        await viewer.NextAsync("blank");

        // Volume is capped: 150 arrives as 1.0.
        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Sound, "bell.mp3", Volume: 150));
        Assert.Equal(1.0, (await viewer.NextAsync("sound")).GetProperty("volume").GetDouble());

        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.StopSound));
        await viewer.NextAsync("stopsound");

        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Message, Name: "hint", Value: "look up"));
        var message = await viewer.NextAsync("message");
        Assert.Equal("hint", message.GetProperty("name").GetString());
        Assert.Equal("look up", message.GetProperty("value").GetString());
        // A command that names no display, as a hint sends, goes to every display.
        _engine.Send(new DisplayCommand("", DisplayCommandKind.Message, Name: "hint", Value: "left"));
        Assert.Equal("left", (await viewer.NextAsync("message")).GetProperty("value").GetString());

        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Reload));
        await viewer.NextAsync("reload");
    }

    [Fact]
    public async Task A_late_viewer_gets_the_last_picture_and_the_state_but_no_video()
    {
        // State and a picture are set before any viewer exists, so a late viewer must get them
        // replayed.
        _engine.SetState(new Dictionary<string, string> { ["chapter"] = "Lab" });
        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Image, "map.jpg"));

        using (var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key))
        {
            var config = await viewer.NextAsync("config");
            // The state rides in the config's values rather than in a separate message.
            Assert.Equal("Lab", config.GetProperty("values").GetProperty("chapter").GetString());
            Assert.Equal($"/m/{_display.Key}/map.jpg", (await viewer.NextAsync("image")).GetProperty("url").GetString());
        }

        // The video replaces the picture as the last thing shown, and a video is not replayed.
        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Video, "intro.mp4"));
        using (var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key))
        {
            await viewer.NextAsync("config");
            // The first message after the configuration is the pong, so nothing was replayed.
            await viewer.SendAsync("""{"type":"ping"}""");
            Assert.Equal("pong", (await viewer.NextAsync()).GetProperty("type").GetString());
        }
    }

    [Fact]
    public async Task State_goes_to_connected_viewers_only_when_it_changes_and_reset_sends_them_to_the_start_page()
    {
        using var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        await viewer.NextAsync("config");

        var values = new Dictionary<string, string> { ["timer.remaining"] = "90" };
        _engine.SetState(values);
        Assert.Equal("90", (await viewer.NextAsync("state")).GetProperty("values").GetProperty("timer.remaining").GetString());

        // A copy with equal contents is no change, so no state message is sent and the next
        // message is the image.
        _engine.SetState(new Dictionary<string, string>(values));
        _engine.Send(new DisplayCommand("Screen", DisplayCommandKind.Image, "a.png"));
        await viewer.NextAsync("image");

        // Reset sends connected viewers to the start page URL.
        _engine.Reset();
        Assert.Equal("/b/clock.html", (await viewer.NextAsync("reset")).GetProperty("url").GetString());
        // The picture is forgotten, so a new viewer starts from its configuration alone.
        using var late = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        await late.NextAsync("config");
        await late.SendAsync("""{"type":"ping"}""");
        await late.NextAsync("pong");
    }

    [Fact]
    public async Task What_a_viewer_says_reaches_the_app()
    {
        var reported = new TaskCompletionSource<(string, string, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
        _engine.Reported += (display, name, value) => reported.TrySetResult((display, name, value));

        using var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        await viewer.NextAsync("config");
        // The hello names the device behind this connection; it is what DevicesOf lists below.
        await viewer.SendAsync("""{"type":"hello","device":"tab-7","deviceName":"Lobby tablet"}""");
        // The event name is trimmed, and the numeric value is reported as text "3".
        await viewer.SendAsync("""{"type":"event","name":" lever ","value":3}""");

        Assert.Equal(("Screen", "lever", "3"), await reported.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        var device = Assert.Single(_engine.DevicesOf("Screen"));
        Assert.Equal(("tab-7", "Lobby tablet"), (device.DeviceId, device.Name));
        Assert.Equal(1, _engine.ConnectionCount("Screen"));

        // Release succeeds for a known client id and tells that viewer with a release message.
        Assert.True(_engine.Release(device.ClientId));
        await viewer.NextAsync("release");
    }

    [Fact]
    public async Task A_message_over_the_limit_ends_the_viewer()
    {
        using var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        await viewer.NextAsync("config");
        // A single event of about 70 kB is over what the engine accepts. The engine closes the
        // connection instead of reporting it.
        await viewer.SendAsync("{\"type\":\"event\",\"name\":\"x\",\"value\":\"" + new string('a', 70000) + "\"}");

        await viewer.ClosedAsync();
        Assert.Equal(0, _engine.ConnectionCount("Screen"));
    }

    [Fact]
    public async Task Media_content_and_pages_are_served_and_a_path_that_climbs_out_is_refused()
    {
        var media = Directory.CreateDirectory(Path.Combine(_folder, "media")).FullName;
        // The parent of content/intro is the content folder itself.
        var content = Directory.CreateDirectory(Path.Combine(_folder, "content", "intro")).Parent!.FullName;
        File.WriteAllText(Path.Combine(media, "pic 1.png"), "PNG");
        File.WriteAllText(Path.Combine(content, "intro", "index.html"), "<p>intro</p>");
        File.WriteAllText(Path.Combine(_folder, "secret.txt"), "secret");
        // The folders are given as functions, so the engine reads them when it serves and this
        // test can set them after Start.
        _engine.MediaFolder = () => media;
        _engine.ContentFolder = () => content;
        var key = _display.Key;

        // The escaped space is decoded and the query string ignored; the PNG extension picks the
        // content type.
        var picture = await GetAsync($"/m/{key}/pic%201.png?v=2");
        Assert.Equal((200, "PNG"), (picture.Status, picture.Body));
        Assert.Contains("Content-Type: image/png", picture.Head);

        // A folder requested without its trailing slash is redirected with 301 to the same path
        // plus a slash, where its index.html is served.
        var folder = await GetAsync($"/c/{key}/intro");
        Assert.Equal(301, folder.Status);
        Assert.Contains($"Location: /c/{key}/intro/", folder.Head);
        Assert.Equal("<p>intro</p>", (await GetAsync($"/c/{key}/intro/")).Body);

        // HEAD returns the script's headers with an empty body.
        var script = await GetAsync("/daldetix.js", "HEAD");
        Assert.Equal((200, ""), (script.Status, script.Body));
        Assert.Contains("Content-Type: text/javascript", script.Head);
        Assert.Equal(200, (await GetAsync("/b/panel.html")).Status);
        Assert.Equal(200, (await GetAsync("/display-app")).Status);

        // An encoded dot pair, an encoded slash and an encoded backslash must not climb out of the
        // media or content folder to secret.txt. Each is answered 404.
        Assert.Equal(404, (await GetAsync($"/m/{key}/%2E%2E/secret.txt")).Status);
        Assert.Equal(404, (await GetAsync($"/c/{key}/..%2F..%2Fsecret.txt")).Status);
        Assert.Equal(404, (await GetAsync($"/m/{key}/..%5Csecret.txt")).Status);
    }

    [Fact]
    public async Task An_unknown_key_and_a_removed_display_are_refused()
    {
        // An unknown key gets 404 for the page, and the WebSocket handshake is refused.
        Assert.Equal(404, (await GetAsync("/d/nokey")).Status);
        await Assert.ThrowsAnyAsync<WebSocketException>(() => Viewer.ConnectAsync(_engine.Port, "nokey"));

        using var viewer = await Viewer.ConnectAsync(_engine.Port, _display.Key);
        await viewer.NextAsync("config");

        // Removing the display from the settings closes its open viewer and retires its key for
        // both the page and new sockets.
        _settings.Displays.Clear();
        _engine.Update(_settings);

        await viewer.ClosedAsync();
        Assert.Equal(404, (await GetAsync("/d/" + _display.Key)).Status);
        await Assert.ThrowsAnyAsync<WebSocketException>(() => Viewer.ConnectAsync(_engine.Port, _display.Key));
    }

    [Fact]
    public async Task Pairing_answers_null_until_the_device_is_paired_then_the_display_address()
    {
        // The announce has an empty name, so the waiting entry shows the model in its place.
        const string announce = """{"id":"tab-1","name":"","model":"Tab S6","version":"1.2"}""";
        // An unpaired device is answered with a null assign and listed as waiting, with the
        // address it came from.
        Assert.Equal("""{"assign":null}""", (await GetAsync("/pair", "POST", announce)).Body);
        var waiting = Assert.Single(_engine.WaitingDevices);
        Assert.Equal(("tab-1", "Tab S6", "127.0.0.1"), (waiting.Id, waiting.Name, waiting.Address));

        // Pairing fails for a device that never announced.
        Assert.False(_engine.Pair("tab-2", "Screen"));
        Assert.True(_engine.Pair("tab-1", "Screen"));

        // Once paired, the next announce gets the display's kiosk address and the device leaves
        // the waiting list.
        var answer = JsonDocument.Parse((await GetAsync("/pair", "POST", announce)).Body).RootElement;
        Assert.Equal($"http://127.0.0.1:{_engine.Port}/d/{_display.Key}?kiosk=1", answer.GetProperty("assign").GetString());
        Assert.Empty(_engine.WaitingDevices);

        // An announce with an empty id is a bad request, and /pair answers only POST.
        Assert.Equal(400, (await GetAsync("/pair", "POST", """{"id":""}""")).Status);
        Assert.Equal(404, (await GetAsync("/pair")).Status);
    }

    [Fact]
    public async Task The_server_announces_itself_on_the_discovery_address()
    {
        // The listener's own port becomes the engine's discovery port, so the announcement lands
        // here.
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        using var engine = new DisplayEngine
        {
            DiscoveryAddress = IPAddress.Loopback,
            DiscoveryPort = ((IPEndPoint)listener.Client.LocalEndPoint!).Port,
        };
        engine.Update(new DisplaySettings { Port = 0 });
        engine.Start();

        var received = await listener.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5));
        // The received bytes must equal DiscoveryMessage for the engine's port and this machine's
        // name.
        Assert.Equal(DisplayEngine.DiscoveryMessage(engine.Port, Environment.MachineName), Encoding.UTF8.GetString(received.Buffer));
    }

    /// <summary>One request over a plain connection, so the path reaches the server as written.</summary>
    private async Task<(int Status, string Head, string Body)> GetAsync(string path, string method = "GET", string? body = null)
    {
        // A raw TcpClient sends the path byte for byte, whereas a URI-based client may rewrite
        // encoded dots and slashes before sending.
        using var tcp = new TcpClient();
        await tcp.ConnectAsync(IPAddress.Loopback, _engine.Port);
        var stream = tcp.GetStream();
        var bytes = body is null ? [] : Encoding.UTF8.GetBytes(body);
        await stream.WriteAsync(Encoding.ASCII.GetBytes(
            $"{method} {path} HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Length: {bytes.Length}\r\n\r\n").Concat(bytes).ToArray());

        using var reader = new StreamReader(stream, Encoding.UTF8);
        // The read ends only when the server closes the connection after its response, or it fails
        // after five seconds.
        var text = await reader.ReadToEndAsync().WaitAsync(TimeSpan.FromSeconds(5));
        var split = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
        // The status is the second word of the status line. Head and body are split at the first
        // blank line.
        return (int.Parse(text.Split(' ')[1]), text[..split], text[(split + 4)..]);
    }

    /// <summary>A viewer as a browser would be one: a WebSocket on /ws/KEY.</summary>
    private sealed class Viewer : IDisposable
    {
        private readonly ClientWebSocket _socket = new();

        public static async Task<Viewer> ConnectAsync(int port, string key)
        {
            var viewer = new Viewer();
            try
            {
                await viewer._socket.ConnectAsync(new Uri($"ws://127.0.0.1:{port}/ws/{key}"), CancellationToken.None)
                    .WaitAsync(TimeSpan.FromSeconds(5));
                return viewer;
            }
            catch
            {
                // A failed or timed-out handshake disposes the socket before the exception reaches
                // the test.
                viewer.Dispose();
                throw;
            }
        }

        public Task SendAsync(string json) =>
            _socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);

        /// <summary>The next message; with a type, the next message must be of it.</summary>
        public async Task<JsonElement> NextAsync(string? type = null)
        {
            // A single receive is parsed as the whole message, so each message must arrive in one
            // frame no longer than this buffer.
            var buffer = new byte[65536];
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            var result = await _socket.ReceiveAsync(buffer, timeout.Token);
            var message = JsonDocument.Parse(buffer.AsMemory(0, result.Count)).RootElement;
            if (type is not null) Assert.Equal(type, message.GetProperty("type").GetString());
            return message;
        }

        /// <summary>Reads until the server closes; the status it closed with, if any.</summary>
        public async Task<WebSocketCloseStatus?> ClosedAsync()
        {
            var buffer = new byte[65536];
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            try
            {
                // Messages still in flight are skipped until a close frame arrives. An aborted
                // connection surfaces as WebSocketException and also ends the wait.
                while ((await _socket.ReceiveAsync(buffer, timeout.Token)).MessageType != WebSocketMessageType.Close) { }
            }
            catch (WebSocketException) { }
            // CloseStatus stays null when the connection ended without a close frame.
            return _socket.CloseStatus;
        }

        public void Dispose() => _socket.Dispose();
    }
}
