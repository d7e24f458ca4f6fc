/*
 * Exercises Shelly support against ShellyDeviceServer, a local HTTP device that records requests
 * and keeps each output's state. Tests probe it the way the settings page does, then send
 * ShellyCommands through a started ShellyEngine and watch the server's outputs change. Delivery
 * happens in the background, so checks poll with WaitUntil instead of asserting at once. Several
 * tests replace the engine's Uhr clock, which lets the test decide when retries and polls fall
 * due. Log gathers engine messages, so commands that must not be sent can be checked as log lines.
 */
using System.Collections.Concurrent;
using DaldeTix.Core.Rules;
using DaldeTix.Shelly;
using ShellyStub;

namespace DaldeTix.Tests.Shelly;

public sealed class ShellyTests
{
    private sealed class Log : IMessageLog
    {
        /// <summary>
        /// A concurrent queue, because the engine may log while the test reads.
        /// </summary>
        public ConcurrentQueue<string> Lines { get; } = new();
        public void Write(string message) => Lines.Enqueue(message);
    }

    private static async Task<ShellyDeviceServer> StubAsync(int generation, params string[] outputs)
    {
        // Port 0 lets the system pick a free port, which is read back later through Host or Port.
        var stub = new ShellyDeviceServer(0, generation, outputs);
        await stub.StartAsync();
        return stub;
    }

    private static async Task WaitUntil(Func<bool> condition, string what)
    {
        // Polls every 20 ms and fails with the description once five seconds have passed.
        var until = DateTime.UtcNow.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < until, "Timed out waiting for " + what);
            await Task.Delay(20);
        }
    }

    /// <summary>Probes the device as the settings page does and starts an engine that serves it as "Lamp".</summary>
    private static async Task<ShellyEngine> EngineAsync(ShellyDeviceServer stub, Log log, Action<ShellyDevice>? setUp = null)
    {
        var engine = new ShellyEngine(log);
        // The probe's second result is not needed here.
        var (device, _) = await ShellyProbe.QueryAsync(engine.Transport, stub.Host);
        device.Name = "Lamp";
        // setUp runs before Update, so changes such as reset states are part of the settings the
        // engine receives.
        setUp?.Invoke(device);
        engine.Update(new ShellySettings { Enabled = true, Devices = [device] });
        engine.Start();
        return engine;
    }

    [Theory]
    [InlineData(1, new[] { "relay:0", "relay:1" }, new[] { "relay:0", "relay:1" })]
    [InlineData(2, new[] { "rgbw:0", "cover:0", "switch:1", "switch:0", "light:0" }, new[] { "switch:0", "switch:1", "light:0", "rgbw:0", "cover:0" })]
    public async Task Probe_finds_generation_and_outputs(int generation, string[] onDevice, string[] expected)
    {
        await using var stub = await StubAsync(generation, onDevice);
        using var transport = new HttpShellyTransport();

        // Spaces are added around the host; the asserted Host shows the probe trims them.
        var (device, _) = await ShellyProbe.QueryAsync(transport, " " + stub.Host + " ");

        Assert.Equal(generation, device.Generation);
        Assert.Equal(stub.Host, device.Host);
        // Generation 2 outputs come back grouped as switches, lights, rgbw and covers, each in
        // index order, whatever order the device reports them in. Generation 1 relays keep their
        // order.
        Assert.Equal(expected, device.Outputs.Select(o => o.Key));
    }

    [Fact]
    public async Task Probe_of_a_device_with_a_password_says_to_switch_it_off()
    {
        await using var stub = await StubAsync(2);
        stub.RequirePassword = true;
        using var transport = new HttpShellyTransport();

        // A device that requires a password must make the probe fail with a message that mentions
        // the password.
        var ex = await Assert.ThrowsAsync<HttpRequestException>(() => ShellyProbe.QueryAsync(transport, stub.Host));

        Assert.Contains("password", ex.Message);
    }

    [Theory]
    [InlineData(1, "relay:0", "color:0", "color:0")]
    [InlineData(2, "switch:0", "light:0", "rgbw:0")]
    public async Task Commands_reach_the_device(int generation, string @switch, string light, string colour)
    {
        // On generation 1 the light and the colour output are both color:0, so Distinct keeps the
        // server from getting it twice.
        await using var stub = await StubAsync(generation, new[] { @switch, light, colour }.Distinct().ToArray());
        var log = new Log();
        using var engine = await EngineAsync(stub, log);

        engine.Send(new ShellyCommand("Lamp", @switch, ShellyCommandKind.On));
        await WaitUntil(() => stub.Outputs[@switch].On, "on");

        engine.Send(new ShellyCommand("Lamp", @switch, ShellyCommandKind.Toggle));
        await WaitUntil(() => !stub.Outputs[@switch].On, "toggle");

        // OnFor switches the output on, and it must switch off by itself after 0.3 s.
        engine.Send(new ShellyCommand("Lamp", @switch, ShellyCommandKind.OnFor, Seconds: 0.3));
        await WaitUntil(() => stub.Outputs[@switch].On, "on-for on");
        await WaitUntil(() => !stub.Outputs[@switch].On, "on-for off");

        engine.Send(new ShellyCommand("Lamp", light, ShellyCommandKind.Brightness, Percent: 40));
        await WaitUntil(() => stub.Outputs[light] is { On: true, Brightness: 40 }, "brightness");

        // #ff8000 must reach the device as red 255, green 128 and blue 0, with 60 percent
        // brightness and the output on.
        engine.Send(new ShellyCommand("Lamp", colour, ShellyCommandKind.Color, Percent: 60, Color: "#ff8000"));
        await WaitUntil(() => stub.Outputs[colour] is { On: true, Brightness: 60, R: 255, G: 128, B: 0 }, "colour");

        engine.Send(new ShellyCommand("Lamp", colour, ShellyCommandKind.Off));
        await WaitUntil(() => !stub.Outputs[colour].On, "off");
        // None of these commands may produce a log line.
        Assert.Empty(log.Lines);
    }

    [Fact]
    public async Task Offline_device_gets_its_wished_state_when_it_comes_back()
    {
        int port;
        // Starting and disposing a first server gives a port that nothing is listening on.
        await using (var first = await StubAsync(2)) port = first.Port;
        var now = DateTime.UtcNow;
        var log = new Log();
        // The clock stays at now until the test moves it, so no retry happens before the test
        // allows it.
        using var engine = new ShellyEngine(log) { Uhr = () => now };
        var device = new ShellyDevice
        {
            Name = "Lamp", Host = "127.0.0.1:" + port, Generation = 2, Outputs = [new ShellyOutput { Key = "switch:0" }],
        };
        var reported = new ConcurrentQueue<bool?>();
        engine.StatusChanged += (_, name) => reported.Enqueue(engine.IsOnline(name));
        engine.Update(new ShellySettings { Enabled = true, Devices = [device] });
        engine.Start();

        engine.Send(new ShellyCommand("Lamp", "switch:0", ShellyCommandKind.On));
        // The log line is written before the event is raised.
        await WaitUntil(() => reported.Contains(false), "offline reported");
        Assert.Contains(log.Lines, l => l.Contains("not reachable"));

        await using var stub = new ShellyDeviceServer(port, 2, "switch:0");
        await stub.StartAsync();
        // Moving the clock on by RetryInterval makes the retry due once the server is back on the
        // same port.
        now += ShellyEngine.RetryInterval;

        await WaitUntil(() => stub.Outputs["switch:0"].On, "delivery after coming back");
        await WaitUntil(() => reported.Contains(true), "back online reported");
        Assert.Contains(log.Lines, l => l.Contains("reachable again"));
    }

    [Fact]
    public async Task Polling_picks_up_a_change_made_at_the_device()
    {
        await using var stub = await StubAsync(2);
        var now = DateTime.UtcNow;
        using var engine = await EngineAsync(stub, new Log());
        engine.Uhr = () => now;
        // The first poll has to report off before the device is changed without the engine's
        // knowledge.
        await WaitUntil(() => engine.IsOn("Lamp", "switch:0") == false, "first poll");

        stub.Outputs["switch:0"].On = true;
        // Past the next poll whichever clock the first poll was scheduled by.
        now = DateTime.UtcNow + ShellyEngine.PollInterval + TimeSpan.FromSeconds(1);

        await WaitUntil(() => engine.IsOn("Lamp", "switch:0") == true, "poll");
    }

    [Fact]
    public async Task A_wish_for_an_output_the_settings_took_away_is_dropped_so_the_device_is_polled_at_its_pace()
    {
        await using var stub = await StubAsync(2, "switch:1");
        var now = DateTime.UtcNow;
        // The clock never moves, so after the first poll no later poll falls due in this test.
        using var engine = new ShellyEngine(new Log()) { Uhr = () => now };
        ShellyDevice Device(params string[] keys) => new()
        {
            Name = "Lamp", Host = stub.Host, Generation = 2, Outputs = keys.Select(k => new ShellyOutput { Key = k }).ToList(),
        };
        engine.Update(new ShellySettings { Enabled = true, Devices = [Device("switch:0", "switch:1")] });
        // The On wish is made before Start, and the next Update then removes switch:0 from the
        // device.
        engine.Send(new ShellyCommand("Lamp", "switch:0", ShellyCommandKind.On));
        engine.Update(new ShellySettings { Enabled = true, Devices = [Device("switch:1")] });
        engine.Start();

        await WaitUntil(() => engine.IsOn("Lamp", "switch:1") == false, "first poll");
        // Leaves 700 ms for any leftover wish to be sent.
        await Task.Delay(700);

        // Only the status poll may reach the server; a Switch.Set for the removed switch:0 would
        // appear here.
        Assert.Equal(["/rpc/Shelly.GetStatus"], stub.Requests);
    }

    [Fact]
    public async Task Reset_applies_on_off_and_keep()
    {
        await using var stub = await StubAsync(2, "switch:0", "switch:1", "switch:2");
        using var engine = await EngineAsync(stub, new Log(), d =>
        {
            // Gives one output to each reset state.
            d.FindOutput("switch:0")!.OnReset = ShellyResetState.On;
            d.FindOutput("switch:1")!.OnReset = ShellyResetState.Off;
            d.FindOutput("switch:2")!.OnReset = ShellyResetState.Keep;
        });
        engine.Send(new ShellyCommand("Lamp", "switch:1", ShellyCommandKind.On));
        engine.Send(new ShellyCommand("Lamp", "switch:2", ShellyCommandKind.On));
        await WaitUntil(() => stub.Outputs["switch:1"].On && stub.Outputs["switch:2"].On, "show state");

        // Reset must switch switch:0 on and switch:1 off, and leave switch:2 as the show left it.
        engine.Reset();

        // Wishes go out in the order they were first made, so a wrongly reset switch:2 would go before switch:0.
        await WaitUntil(() => stub.Outputs["switch:0"].On && !stub.Outputs["switch:1"].On, "reset");
        Assert.True(stub.Outputs["switch:2"].On);
    }

    [Fact]
    public async Task Commands_that_cannot_be_carried_out_are_logged_not_sent()
    {
        await using var stub = await StubAsync(2, "switch:0", "cover:0", "rgb:0");
        var log = new Log();
        using var engine = await EngineAsync(stub, log);

        // An unknown device, an output the device lacks, On for a cover, and two unreadable
        // colours: each is logged instead of sent.
        engine.Send(new ShellyCommand("Nobody", "switch:0", ShellyCommandKind.On));
        engine.Send(new ShellyCommand("Lamp", "switch:7", ShellyCommandKind.On));
        engine.Send(new ShellyCommand("Lamp", "cover:0", ShellyCommandKind.On));
        engine.Send(new ShellyCommand("Lamp", "rgb:0", ShellyCommandKind.Color, Color: "no colour"));
        engine.Send(new ShellyCommand("Lamp", "rgb:0", ShellyCommandKind.Color, Color: "#  ff80"));
        engine.Send(new ShellyCommand("Lamp", "switch:0", ShellyCommandKind.On));
        // Waits for the last command, the only valid one, before checking what reached the server.
        await WaitUntil(() => stub.Outputs["switch:0"].On, "the valid command");

        Assert.Equal(["/rpc/Switch.Set?id=0&on=true"], stub.Requests.Where(r => r.Contains(".Set")));
        Assert.Equal(5, log.Lines.Count);
        Assert.Contains(log.Lines, l => l.Contains("\"Nobody\" does not exist"));
        // Messages count outputs from one, so switch:7 is output 8 and cover:0 is cover 1.
        Assert.Contains(log.Lines, l => l.Contains("has no output 8"));
        Assert.Contains(log.Lines, l => l.Contains("has no cover 1"));
        // Both bad colour strings are logged, one line each.
        Assert.Equal(2, log.Lines.Count(l => l.Contains("is not a colour")));
    }
}
