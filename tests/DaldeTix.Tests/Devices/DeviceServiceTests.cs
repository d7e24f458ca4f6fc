/*
 * Exercises the device service end to end against stub masters on loopback. Each test starts a
 * DeviceService whose UDP discovery goes only to the stub's port, loads devices and channels, then
 * lets the stub connect over the host's WebSocket and inspects what it received. ServiceAsync must
 * run before the stub starts, because it hands the stub the host's real WebSocket port. Messages
 * arrive asynchronously, so tests poll with WaitUntil. To prove something did not arrive, a test
 * sends an identify marker through the same socket and waits for it, since anything sent earlier
 * arrives first. A few tests only build configs or load settings, without any network.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using DaldeTix.Core.Rules;
using DaldeTix.Transport.Devices;
using DaldeTix.Transport.Devices.Protocol;
using DeviceMasterStub;
using static DaldeTix.Transport.Devices.Protocol.DigitalMasterConfig.Types.DigitalMasterConfigChannel;

namespace DaldeTix.Tests.Devices;

public sealed class DeviceServiceTests
{
    /// <summary>
    /// Collects every logged line in a thread-safe queue, so tests can wait for a particular note
    /// while the service writes from its own threads.
    /// </summary>
    private sealed class Log : IMessageLog
    {
        public ConcurrentQueue<string> Lines { get; } = new();
        public void Write(string message) => Lines.Enqueue(message);
    }

    /// <summary>
    /// Records each SetOutput call the service hands to the fallback controller, in arrival order,
    /// for comparison with an expected sequence.
    /// </summary>
    private sealed class Fallback : IOutputController
    {
        public ConcurrentQueue<(string, bool)> Calls { get; } = new();
        public void SetOutput(string channel, bool value) => Calls.Enqueue((channel, value));
    }

    /// <summary>
    /// Polls the condition every 10 ms and returns as soon as it holds, possibly on the first
    /// check; once five seconds pass without it, the test fails with the given description.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition, string what)
    {
        var until = DateTime.UtcNow.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < until, "Timed out waiting for " + what);
            await Task.Delay(10);
        }
    }

    /// <summary>A started service on loopback whose discovery reaches <paramref name="master"/>.</summary>
    private static async Task<DeviceService> ServiceAsync(StubMaster master, Log log, IOutputController? fallback = null)
    {
        // Port 0 lets the host pick a free WebSocket port. Discovery broadcasts only to loopback
        // on the stub's UDP port every 50 ms, so a stub that starts later is found quickly.
        var service = new DeviceService(log, fallback, new DeviceHostOptions
        {
            WebSocketPort = 0,
            BroadcastAddresses = [IPAddress.Loopback],
            BroadcastPort = master.UdpPort,
            BroadcastInterval = TimeSpan.FromMilliseconds(50)
        });
        // StartAsync must report success before the port is read. The stub is then told the host's
        // actual WebSocket port, which it cannot know otherwise because port 0 was asked for.
        Assert.True(await service.StartAsync());
        master.HostWebSocketPort = service.Host.WebSocketPort;
        return service;
    }

    /// <summary>
    /// Builds a device whose name equals its id. Tests give a serial when the box should connect by
    /// itself and leave it empty when the box is assigned later.
    /// </summary>
    private static DeviceSettings Device(string id, DeviceType type, string serial = "") =>
        new() { Id = id, Name = id, Type = type, Serial = serial };

    /// <summary>
    /// Builds a channel patched to the given device and port; the defaults patch it to nothing.
    /// </summary>
    private static ChannelSettings Channel(string name, ChannelKind kind, string deviceId = "", int port = 0) =>
        new() { Name = name, Kind = kind, DeviceId = deviceId, Port = port };

    /// <summary>
    /// Counts the config messages the stub has received so far, so a test can tell a fresh config
    /// from the one sent on connect.
    /// </summary>
    private static int Configs(StubMaster master) => master.Received.Count(m => m.DigitalMasterConfig != null);

    [Fact]
    public async Task Discovery_finds_a_master_and_assigning_the_box_connects_it_with_greeting_and_config()
    {
        // The stub answers discovery with this serial and firmware "2.1".
        await using var master = new StubMaster("DM-1", DeviceType.Digital, "2.1");
        await using var service = await ServiceAsync(master, new Log());
        // Device d has no serial yet, so discovery can find the box but nothing connects until it
        // is assigned.
        service.Load([Device("d", DeviceType.Digital)],
            [Channel("door", ChannelKind.DigitalInput, "d", 1), Channel("lamp", ChannelKind.DigitalOutput, "d", 2)]);
        master.Start();

        await WaitUntil(() => service.Host.DiscoveredMasters.Any(m => m.Serial == "DM-1"), "the hello answer");
        var found = service.Host.DiscoveredMasters.Single();
        // The firmware is reported both as text and as its major part: "2.1" gives 2.
        Assert.Equal((DeviceType.Digital, "2.1", 2), (found.Type, found.Firmware, found.FirmwareMajor));
        // Found but not connected, because no device claims the serial yet.
        Assert.False(master.IsConnected);

        // Assigning DM-1 to device d makes the service connect the box, greet it and send a config
        // built from d's patched channels.
        await service.AssignBoxAsync("d", "DM-1");
        await WaitUntil(() => master.Config != null && service.IsConnected("DM-1"), "the connect");
        Assert.Contains("\"version\":\"1.0\"", master.Greeting);
        var channels = master.Config!.DigitalMasterConfig.Channels;
        // Here the digital config lists 16 channels. Ports count from 1, so port 1 is channels[0],
        // port 2 is channels[1], and the unpatched port 3 stays unused.
        Assert.Equal(16, channels.Count);
        // The input patched to port 1 is set up as normally open.
        Assert.Equal(Types.Input.Types.Normally.Open, channels[0].Input.Normally);
        Assert.Equal(SetupOneofCase.Output, channels[1].SetupCase);
        Assert.Equal(SetupOneofCase.Unused, channels[2].SetupCase);

        // Clearing the assignment drops the connection, and the host forgets the box.
        await service.ClearBoxAsync("d");
        await WaitUntil(() => !master.IsConnected, "the box to be let go");
        Assert.Null(service.Host.GetConnection("DM-1"));
    }

    [Fact]
    public void Each_board_type_gets_its_config_from_the_patched_channels()
    {
        // Channels patched across five devices. Each Config call below keeps only the roles of its
        // own device id, through RolesFor.
        ChannelSettings[] channels =
        [
            Channel("dc-dim", ChannelKind.AnalogOutput, "dc", 2),
            Channel("tag", ChannelKind.RfidReader, "rfid", 3),
            Channel("level", ChannelKind.SensorInput, "sensor", 1), Channel("siren", ChannelKind.DigitalOutput, "sensor", 2),
            Channel("m-in", ChannelKind.DigitalInput, "multi", 1), Channel("m-dc", ChannelKind.AnalogOutput, "multi", 9),
            Channel("m-sens", ChannelKind.SensorInput, "multi", 13),
        ];
        // Builds the config message for one device type from that device's port roles, with
        // firmware 2 unless given. Every type passed to this helper here yields a config, so the
        // null-forgiving operator holds.
        FromHostMessage Config(DeviceType type, string id, int firmware = 2) =>
            DeviceMessages.Config(type, Device(id, type).RolesFor(channels), firmware)!;

        var dc = Config(DeviceType.Dc, "dc").DcMasterConfig.Channels;
        // Port 2 is the only dc port patched, so only the second entry is enabled.
        Assert.Equal([false, true, false], dc.Take(3).Select(c => c.Enabled));

        // Built for firmware 1. The reader on port 3 enables the third entry and also sets
        // ResetCardPresence on it.
        var rfid = Config(DeviceType.Rfid, "rfid", firmware: 1).RfidMasterConfig.Channels;
        Assert.Equal([false, false, true, false], rfid.Select(c => c.Enabled));
        Assert.True(rfid[2].ResetCardPresence);

        var sensor = Config(DeviceType.Sensor, "sensor").SensorMasterConfig.Channels;
        // The sensor input on port 1 becomes an input channel triggered high. The digital output
        // on port 2 turns the second sensor port into an output.
        Assert.Equal(SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Input, sensor[0].ChannelType);
        Assert.Equal(SensorMasterConfig.Types.SensorMasterConfigChannel.Types.TriggerType.TriggerHigh, sensor[0].TriggerType);
        Assert.Equal(SensorMasterConfig.Types.SensorMasterConfigChannel.Types.ChannelType.Output, sensor[1].ChannelType);

        var multi = Config(DeviceType.Multi, "multi").MultiMasterConfig;
        // The multi board splits its ports into 8 digital, 4 dc and 4 sensor channels. Port 9 is
        // therefore the first dc entry and port 13 the first sensor entry, as the next asserts
        // show.
        Assert.Equal((8, 4, 4), (multi.DigitalChannels.Count, multi.DcChannels.Count, multi.SensorChannels.Count));
        Assert.NotNull(multi.DigitalChannels[0].Input);
        Assert.True(multi.DcChannels[0].Enabled);
        Assert.Equal(MultiMasterConfig.Types.MultiMasterSensorConfigChannel.Types.ChannelType.Input, multi.SensorChannels[0].ChannelType);

        // No channel kind drives a motor or a servo: their ports stay off.
        Assert.All(Config(DeviceType.Motor, "motor").MotorMasterConfig.Channels, c => Assert.False(c.Enabled));
        Assert.All(Config(DeviceType.Servo, "servo").ServoMasterConfig.Channels, c => Assert.False(c.Enabled));
        // A media device has no board config at all, so Config returns null even for an empty role
        // map.
        Assert.Null(DeviceMessages.Config(DeviceType.Media, new Dictionary<int, PortRole>()));
    }

    [Fact]
    public async Task Outputs_and_levels_are_set_live_remembered_offline_and_replayed_after_a_reconnect()
    {
        var log = new Log();
        await using var master = new StubMaster("MM-1", DeviceType.Multi);
        await using var service = await ServiceAsync(master, log);
        service.Load([Device("m", DeviceType.Multi, "MM-1")],
            [Channel("lamp", ChannelKind.DigitalOutput, "m", 2), Channel("dimmer", ChannelKind.AnalogOutput, "m", 10)]);

        // The stub has not started yet, so the output is only remembered and an offline note is
        // logged.
        service.SetOutput("lamp", true);
        await WaitUntil(() => log.Lines.Any(l => l.Contains("not connected - will follow")), "the offline note");
        master.Start();
        // Once the stub connects, the remembered lamp state reaches port 2 without being set
        // again.
        await WaitUntil(() => master.Outputs.GetValueOrDefault(2), "the remembered output");

        // Levels are given in percent and arrive scaled to 0..1: 37.5 becomes 0.375.
        service.SetLevel("dimmer", 37.5);
        await WaitUntil(() => master.Levels.GetValueOrDefault(10) == 0.375f, "the live level");
        service.SetOutput("dimmer", false);   // switched off after the level: the replay must keep it off
        await WaitUntil(() => master.Levels.GetValueOrDefault(10) == 0f, "the live switch");

        var connects = 0;
        // Subscribed only now, so the first connect is not counted. The handler runs on a service
        // thread, hence the interlocked increment and the volatile read.
        service.MasterConnected += (_, _) => Interlocked.Increment(ref connects);
        // Dropping the socket leads to a reconnect, after which the service replays the remembered
        // output and level.
        await master.DisconnectAsync();
        await WaitUntil(() => Volatile.Read(ref connects) == 1, "the reconnect and its replay");
        // A marker through the same socket: the replay sent before it has arrived once it has.
        await service.IdentifyAsync("MM-1", TimeSpan.Zero);
        // One identify with zero duration produces two indicator updates, so seeing both means the
        // replay sent before them has arrived.
        await WaitUntil(() => master.Received.Count(m => m.IndicatorUpdate != null) == 2, "the marker");
        Assert.True(master.Outputs.GetValueOrDefault(2));
        // The default of -1 tells a missing level apart from a replayed 0: the switch-off sent
        // after the level is what the replay keeps.
        Assert.Equal(0f, master.Levels.GetValueOrDefault(10, -1f));
    }

    [Fact]
    public async Task Inputs_raise_InputChanged_with_the_first_report_initial_and_repeats_dropped()
    {
        await using var master = new StubMaster("DM-2", DeviceType.Digital);
        await using var service = await ServiceAsync(master, new Log());
        var inputs = new ConcurrentQueue<ChannelInput>();
        service.InputChanged += (_, e) => inputs.Enqueue(e);
        service.Load([Device("d", DeviceType.Digital, "DM-2")],
            [Channel("door", ChannelKind.DigitalInput, "d", 1), Channel("lamp", ChannelKind.DigitalOutput, "d", 2)]);
        // Port 1 is already high before the connect, so the first report after connecting carries
        // true and is flagged initial.
        master.Inputs[1] = true;
        master.Start();

        await WaitUntil(() => inputs.Count == 1, "the initial push");
        await master.SendInputAsync(1, false);
        // The same value again is a repeat and raises nothing.
        await master.SendInputAsync(1, false);
        await master.SendInputAsync(2, true);   // an output port: no input
        await master.SendInputAsync(5, true);   // a free port: no input
        await master.SendInputAsync(1, true);
        // Three events are expected: the initial true, the drop to false and the rise to true. The
        // repeat and the reports on ports 2 and 5 add none.
        await WaitUntil(() => inputs.Count == 3, "the changes");

        // Each ChannelInput holds the channel name, the value, and whether it came from the first
        // report.
        Assert.Equal([new("door", true, true), new("door", false, false), new("door", true, false)], inputs.ToArray());
        // Port 5 is patched to nothing, so the service keeps no state for it.
        Assert.Null(service.GetPortState("DM-2", 5));
    }

    [Fact]
    public async Task Rfid_tags_laid_on_and_taken_off_raise_the_reader_channel()
    {
        var log = new Log();
        await using var master = new StubMaster("RF-1", DeviceType.Rfid);
        await using var service = await ServiceAsync(master, log);
        var inputs = new ConcurrentQueue<ChannelInput>();
        service.InputChanged += (_, e) => inputs.Enqueue(e);
        // The reader is patched to port 2, where the stub reports tags below.
        service.Load([Device("r", DeviceType.Rfid, "RF-1")], [Channel("reader", ChannelKind.RfidReader, "r", 2)]);
        master.Start();
        await WaitUntil(() => master.Config != null, "the connect");

        // A tag laid on raises true and is logged with its bytes as uppercase hex. Null on the
        // same port means the tag was taken off and raises false.
        await master.SendRfidAsync(2, [0x04, 0xA1, 0x7F]);
        await master.SendRfidAsync(2, null);
        await WaitUntil(() => inputs.Count == 2, "the tag reports");

        Assert.Equal([true, false], inputs.Select(i => i.Value));
        Assert.Contains(log.Lines, l => l.Contains("RFID-Tag 04A17F an Port 2"));
    }

    [Theory]
    [InlineData("/client/XX-9?type=Digital", 403)]  // not assigned
    [InlineData("/client/DM-3?type=Dc", 403)]       // assigned as another type
    [InlineData("/client/DM-3", 400)]               // no type
    [InlineData("/client/DM-3/x?type=Digital", 400)]
    [InlineData("/display/DM-3?type=Digital", 404)]
    [InlineData("/controller/XX-9", 403)]
    public async Task The_host_refuses_unassigned_boxes_wrong_types_and_bad_paths(string path, int status)
    {
        await using var master = new StubMaster("DM-3", DeviceType.Digital);
        await using var service = await ServiceAsync(master, new Log());
        // DM-3 is assigned as a digital box with no channels, so only a well-formed /client path
        // naming it with type Digital would be let through.
        service.Load([Device("d", DeviceType.Digital, "DM-3")], []);

        // CollectHttpResponseDetails keeps the refused handshake's HTTP status readable after
        // ConnectAsync throws.
        using var socket = new ClientWebSocket { Options = { CollectHttpResponseDetails = true } };
        await Assert.ThrowsAsync<WebSocketException>(() =>
            socket.ConnectAsync(new Uri($"ws://127.0.0.1:{service.Host.WebSocketPort}{path}"), CancellationToken.None));
        Assert.Equal(status, (int)socket.HttpStatusCode);
        // A refused handshake must leave the box unconnected.
        Assert.False(service.IsConnected("DM-3"));
    }

    [Fact]
    public async Task The_controller_channel_of_an_assigned_box_answers_ping()
    {
        await using var master = new StubMaster("DM-4", DeviceType.Digital);
        await using var service = await ServiceAsync(master, new Log());
        service.Load([Device("d", DeviceType.Digital, "DM-4")], []);

        using var socket = new ClientWebSocket();
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        // The controller path needs no type query; the box only has to be assigned.
        await socket.ConnectAsync(new Uri($"ws://127.0.0.1:{service.Host.WebSocketPort}/controller/DM-4"), timeout.Token);
        await socket.SendAsync("{\"type\":\"ping\"}"u8.ToArray(), WebSocketMessageType.Text, true, timeout.Token);
        var buffer = new byte[256];
        var result = await socket.ReceiveAsync(buffer, timeout.Token);
        // The reply is compared as exact text, so field order and spacing matter.
        Assert.Equal("{\"type\":\"pong\"}", Encoding.UTF8.GetString(buffer, 0, result.Count));
    }

    [Fact]
    public async Task Editing_calls_reconfigure_only_the_boxes_they_touch()
    {
        await using var a = new StubMaster("DA", DeviceType.Digital);
        await using var b = new StubMaster("DB", DeviceType.Digital);
        // Discovery reaches only A. B is given the host's port by hand and connects directly.
        await using var service = await ServiceAsync(a, new Log());
        b.HostWebSocketPort = service.Host.WebSocketPort;
        service.Load([Device("a", DeviceType.Digital, "DA"), Device("b", DeviceType.Digital, "DB")],
            [Channel("a1", ChannelKind.DigitalInput, "a", 1)]);
        a.Start();
        await b.ConnectAsync(IPAddress.Loopback);
        // Each box gets exactly one config on connect. Later counts are measured against this.
        await WaitUntil(() => Configs(a) == 1 && Configs(b) == 1, "both connects");

        // A marker through A's socket: a config sent to A before it would have arrived first.
        async Task<int> ConfigsOfA()
        {
            // Earlier calls may already have produced markers, so the count is taken first and the
            // identify is expected to add two.
            var markers = a.Received.Count(m => m.IndicatorUpdate != null);
            await service.IdentifyAsync("DA", TimeSpan.Zero);
            await WaitUntil(() => a.Received.Count(m => m.IndicatorUpdate != null) == markers + 2, "the marker");
            return Configs(a);
        }

        // A new output on B changes only B's ports, so B gets a second config and A keeps its
        // single one.
        await service.SaveChannelAsync(Channel("b1", ChannelKind.DigitalOutput, "b", 2));
        await WaitUntil(() => Configs(b) == 2, "B's new config");
        Assert.Equal(1, await ConfigsOfA());
        Assert.Equal(SetupOneofCase.Output, b.Config!.DigitalMasterConfig.Channels[1].SetupCase);

        // Moving a1 from A port 1 to B port 3 touches both boxes, and each gets one more config.
        await service.PatchAsync("a1", "b", 3);
        await WaitUntil(() => Configs(a) == 2 && Configs(b) == 3, "both configs after the move");
        Assert.Equal(SetupOneofCase.Unused, a.Config!.DigitalMasterConfig.Channels[0].SetupCase);
        Assert.Equal(SetupOneofCase.Input, b.Config!.DigitalMasterConfig.Channels[2].SetupCase);

        // Removing b1 frees B port 2 and leaves A alone, so A stays at the 2 configs from the
        // move.
        await service.RemoveChannelAsync("b1");
        await WaitUntil(() => Configs(b) == 4, "B's config after the removal");
        Assert.Equal(2, await ConfigsOfA());
        Assert.Equal(SetupOneofCase.Unused, b.Config!.DigitalMasterConfig.Channels[1].SetupCase);
    }

    [Fact]
    public void Load_derives_old_file_kinds_from_the_port_and_unpatches_what_does_not_fit()
    {
        // No fallback and nothing started: Load alone resolves the channels against the given
        // devices.
        var service = new DeviceService(new Log());
        var old = Channel("fan", ChannelKind.DigitalOutput, "dc", 1);
        // A kind read from an old file is not kept as is; it is derived from the device the
        // channel is patched to.
        old.KindFromOldFile = true;
        service.Load([Device("dc", DeviceType.Dc), Device("d", DeviceType.Digital)],
            [old, Channel("level", ChannelKind.SensorInput, "d", 2), Channel("gone", ChannelKind.DigitalInput, "nowhere", 1)]);

        var channels = service.Channels.ToDictionary(c => c.Name);
        // Port 1 of a dc device makes fan an analog output. It stays patched, and the old-file
        // flag is cleared once the kind is derived.
        Assert.Equal((ChannelKind.AnalogOutput, true, false), (channels["fan"].Kind, channels["fan"].IsPatched, channels["fan"].KindFromOldFile));
        // A sensor input does not fit a digital board, so level loses its patch.
        Assert.False(channels["level"].IsPatched);
        // Patched to a device id that does not exist, gone is unpatched.
        Assert.False(channels["gone"].IsPatched);
        // Channels come back sorted by name, not in load order.
        Assert.Equal(["fan", "gone", "level"], service.Channels.Select(c => c.Name));
    }

    [Fact]
    public void A_name_that_is_no_output_channel_goes_to_the_fallback()
    {
        var fallback = new Fallback();
        var service = new DeviceService(new Log(), fallback);
        // door is an input, and smoke and fog are unknown, so none of the names used below is a
        // device output.
        service.Load([], [Channel("door", ChannelKind.DigitalInput)]);

        service.SetOutput("smoke", true);
        service.SetOutput("door", false);
        // A level sent to the fallback becomes a plain switch: 70 percent is passed on as true.
        service.SetLevel("fog", 70);

        Assert.Equal([("smoke", true), ("door", false), ("fog", true)], fallback.Calls.ToArray());
    }

    [Fact]
    public void The_descriptor_loads_with_the_mended_sensor_monitoring_field()
    {
        // The first nested type of the monitoring update describes one channel, whose update field
        // must load as a bool.
        var channel = SensorMasterRequestMonitoringUpdate.Descriptor.NestedTypes[0];
        Assert.Equal(Google.Protobuf.Reflection.FieldType.Bool, channel.FindFieldByName("update").FieldType);
        // The descriptor must list exactly 42 top-level message types.
        Assert.Equal(42, DevicesReflection.Descriptor.MessageTypes.Count);
        // The printed indicator message for true must contain the indicatorShow field.
        Assert.Contains("indicatorShow", DeviceMessages.Indicator(true).ToString());
    }
}
