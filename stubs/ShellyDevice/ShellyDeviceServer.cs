// A stand-in for a Shelly device (Gen1 or Gen2 relay, dimmer or RGB(W) light) - not the real thing.
// It answers on 127.0.0.1 only the HTTP calls DaldeTix sends, keeps each output's on/off, brightness
// and colour, switches back after timer/toggle_after, and can answer 401 like a device with a password.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace ShellyStub;

/// <summary>What one output of the stand-in is like right now.</summary>
public sealed class StubOutput
{
    public required string Key { get; init; }
    public bool On { get; set; }
    public int Brightness { get; set; } = 100;
    public int R { get; set; } = 255;
    public int G { get; set; } = 255;
    public int B { get; set; } = 255;
    public int W { get; set; }
    internal int Version;
}

public sealed class ShellyDeviceServer : IAsyncDisposable
{
    private readonly WebApplication _app;
    private readonly object _lock = new();

    /// <param name="generation">1 or 2.</param>
    /// <param name="outputs">Keys as the device names them: Gen2 "switch:0", "light:0", "rgb:0", "rgbw:0", "cover:0";
    /// Gen1 "relay:0", "light:0", "color:0", "white:0", "roller:0".</param>
    public ShellyDeviceServer(int port, int generation, params string[] outputs)
    {
        Generation = generation;
        foreach (var key in outputs.Length > 0 ? outputs : [generation >= 2 ? "switch:0" : "relay:0"])
            Outputs[key] = new StubOutput { Key = key };

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
        _app = builder.Build();
        _app.Run(HandleAsync);
    }

    public int Generation { get; }

    /// <summary>When set, everything but /shelly answers 401, as a device with a password does.</summary>
    public bool RequirePassword { get; set; }

    public ConcurrentDictionary<string, StubOutput> Outputs { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Every path and query received, in order.</summary>
    public ConcurrentQueue<string> Requests { get; } = new();

    /// <summary>The port bound, known after StartAsync (also when 0 was asked for).</summary>
    public int Port { get; private set; }

    public string Host => "127.0.0.1:" + Port;

    public async Task StartAsync()
    {
        await _app.StartAsync().ConfigureAwait(false);
        Port = new Uri(_app.Urls.First()).Port;
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync().ConfigureAwait(false);
        await _app.DisposeAsync().ConfigureAwait(false);
    }

    private Task HandleAsync(HttpContext ctx)
    {
        var path = ctx.Request.Path.Value ?? "/";
        Requests.Enqueue(path + ctx.Request.QueryString);
        // While RequirePassword is set, this stub refuses every request except /shelly with a bare
        // 401, whatever credentials come with it, and sends no challenge header. A real device
        // accepts the right login instead: basic auth on Gen1, digest on Gen2.
        if (RequirePassword && path != "/shelly")
        {
            ctx.Response.StatusCode = 401;
            return Task.CompletedTask;
        }

        var q = ctx.Request.Query;
        object? answer;
        lock (_lock)
            answer = Generation >= 2 ? Gen2(path, q) : Gen1(path, q);
        if (answer is null)
        {
            ctx.Response.StatusCode = 404;
            return Task.CompletedTask;
        }
        ctx.Response.ContentType = "application/json";
        return ctx.Response.WriteAsync(JsonSerializer.Serialize(answer));
    }

    private object? Gen1(string path, IQueryCollection q)
    {
        var type = Outputs.Keys.Any(k => k.StartsWith("color") || k.StartsWith("white")) ? "SHRGBW2" : "SHSW-25";
        var lights = Outputs.Values.Where(o => !o.Key.StartsWith("relay") && !o.Key.StartsWith("roller")).OrderBy(Index).ToList();
        var relays = Outputs.Values.Where(o => o.Key.StartsWith("relay")).OrderBy(Index).ToList();
        var rollers = Outputs.Values.Where(o => o.Key.StartsWith("roller")).OrderBy(Index).ToList();
        switch (path)
        {
            case "/shelly":
                // The type here comes only from the output keys, and the MAC is fixed. A real
                // device reports its own model and address.
                return new { type, mac = "A1B2C3D4E5F6", auth = RequirePassword, fw = "stub" };
            case "/settings":
                var mode = rollers.Count > 0 ? "roller"
                    : lights.Any(o => o.Key.StartsWith("color")) ? "color"
                    : lights.Any(o => o.Key.StartsWith("white")) ? "white" : "relay";
                return new Dictionary<string, object>
                {
                    ["device"] = new { type, mac = "A1B2C3D4E5F6" },
                    ["mode"] = mode,
                    ["relays"] = relays.Select(_ => new { name = (string?)null }),
                    ["lights"] = lights.Select(_ => new { name = (string?)null }),
                    ["rollers"] = rollers.Select(_ => new { name = (string?)null }),
                };
            case "/status":
                return new
                {
                    relays = relays.Select(o => new { ison = o.On }),
                    lights = lights.Select(o => new { ison = o.On, brightness = o.Brightness, gain = o.Brightness, red = o.R, green = o.G, blue = o.B, white = o.W }),
                };
        }

        // /relay/0, /light/0, /color/0, /white/0
        var parts = path.Trim('/').Split('/');
        if (parts.Length != 2 || !Outputs.TryGetValue(parts[0] + ":" + parts[1], out var o1))
            return null;
        // A Gen1 colour light takes its brightness as "gain", the others as "brightness".
        if (q.TryGetValue(parts[0] == "color" ? "gain" : "brightness", out var b)) o1.Brightness = Int(b!);
        if (q.TryGetValue("red", out var r)) o1.R = Int(r!);
        if (q.TryGetValue("green", out var gr)) o1.G = Int(gr!);
        if (q.TryGetValue("blue", out var bl)) o1.B = Int(bl!);
        if (q.TryGetValue("white", out var w)) o1.W = Int(w!);
        if (q.TryGetValue("turn", out var turn))
            Switch(o1, turn == "on" || (turn == "toggle" && !o1.On), q.TryGetValue("timer", out var t) ? Dbl(t!) : 0);
        return new { ison = o1.On, brightness = o1.Brightness };
    }

    private object? Gen2(string path, IQueryCollection q)
    {
        switch (path)
        {
            case "/shelly":
                // Fixed identity, and without the auth_en field that a real Gen2 device reports
                // here.
                return new { id = "shellystub-a1b2c3", mac = "A1B2C3D4E5F6", model = "STUB-G2", gen = 2, app = "Stub", name = "Stub device" };
            case "/rpc/Shelly.GetConfig":
                var config = Outputs.Values.ToDictionary(o => o.Key, o => (object)new { id = Index(o), name = (string?)null });
                config["sys"] = new { device = new { name = "Stub device" } };
                return config;
            case "/rpc/Shelly.GetStatus":
                return Outputs.Values.ToDictionary(o => o.Key, o => (object)new
                {
                    id = Index(o), output = o.On, brightness = o.Brightness, rgb = new[] { o.R, o.G, o.B }, white = o.W,
                });
        }

        var prefix = path switch
        {
            "/rpc/Switch.Set" => "switch",
            "/rpc/Light.Set" => "light",
            "/rpc/RGB.Set" => "rgb",
            "/rpc/RGBW.Set" => "rgbw",
            _ => null,
        };
        if (prefix is null || !Outputs.TryGetValue(prefix + ":" + q["id"], out var o2))
            return null;
        var wasOn = o2.On;
        if (q.TryGetValue("brightness", out var b)) o2.Brightness = Int(b!);
        if (q.TryGetValue("rgb", out var rgb))
        {
            var c = rgb.ToString().Trim('[', ']').Split(',').Select(Int).ToArray();
            (o2.R, o2.G, o2.B) = (c[0], c[1], c[2]);
        }
        if (q.TryGetValue("white", out var w)) o2.W = Int(w!);
        if (q.TryGetValue("on", out var on))
            Switch(o2, on == "true", q.TryGetValue("toggle_after", out var t) ? Dbl(t!) : 0);
        return new { was_on = wasOn };
    }

    /// <summary>Sets the output; with seconds > 0 it flips back after that long unless set again meanwhile.</summary>
    private void Switch(StubOutput o, bool on, double seconds)
    {
        o.On = on;
        var version = ++o.Version;
        if (seconds <= 0) return;
        _ = Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
        {
            lock (_lock)
                if (o.Version == version)
                {
                    o.On = !on;
                    o.Version++;
                }
        });
    }

    private static int Index(StubOutput o) => int.Parse(o.Key.Split(':')[1], CultureInfo.InvariantCulture);
    private static int Int(string s) => (int)Math.Round(Dbl(s));
    private static double Dbl(string s) => double.Parse(s, CultureInfo.InvariantCulture);
}
