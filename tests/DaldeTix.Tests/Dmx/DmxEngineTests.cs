/*
 * Drives a DmxEngine through rule actions and checks the byte frames it builds, using a
 * hand-stepped clock and a sink that records each frame. Aufbau wires a RuleEngine and a DmxEngine
 * to each other and loads the stage from Buehne. Bild then sets the clock and runs one Takt so the
 * last frame can be read back. Regel adds a rule and raises it, so every action reaches the engine
 * along the path a show uses. The network tests let the engine open real Art-Net or sACN sinks and
 * read the UDP packets. The health tests count events raised through a DmxHealthTrigger rule.
 */
using System.Net;
using System.Net.Sockets;
using DaldeTix.Core.Rules;
using DaldeTix.Dmx;

namespace DaldeTix.Tests.Dmx;

// One class, so the tests on the Art-Net port never run at the same time.
public class DmxEngineTests
{
    /// <summary>Keeps every frame the engine sends, cut to the length it asks for.</summary>
    private sealed class Aufnahme : IDmxSink
    {
        /// <summary>
        /// Starts empty, so a frame the engine skips leaves a zero-length array here.
        /// </summary>
        public byte[] Letztes = [];
        /// <summary>
        /// Returning the used channel count makes each recorded frame exactly as long as the
        /// highest channel in use, which is eight for Buehne.
        /// </summary>
        public int FrameLength(int usedChannels) => usedChannels;
        /// <summary>
        /// ToArray keeps a copy, so the recording does not depend on the buffer behind the span
        /// once Send returns.
        /// </summary>
        public void Send(ReadOnlySpan<byte> frame) => Letztes = frame.ToArray();
        public string Describe() => "recording";
        public void Dispose() { }
    }

    /// <summary>
    /// A silent audio player and output controller, because the RuleEngine constructor takes both.
    /// </summary>
    private sealed class Still : IAudioPlayer, IOutputController
    {
        public void Play(string fileName, double volume = 1, bool loop = false, double fadeInSeconds = 0) { }
        public void Stop(string fileName, double fadeOutSeconds = 0) { }
        public void StopAll(double fadeOutSeconds = 0) { }
        public void SetOutput(string channel, bool value) { }
    }

    /// <summary>A rule action that notes the health events it is run for.</summary>
    private sealed class Gemeldet : RuleAction
    {
        public readonly List<DmxHealthChanged> Events = new();
        /// <summary>
        /// RunContinuationsAsynchronously stops the awaiting test from carrying on inside the
        /// thread that runs the action.
        /// </summary>
        public readonly TaskCompletionSource Erstes = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public override string Kind => "test";
        public override string Describe() => "noted";
        public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
        {
            // The lock is needed because the engine may run this action on another thread while
            // the test reads the list; the cast assumes only a health rule uses this action.
            lock (Events) Events.Add((DmxHealthChanged)context.Event!);
            Erstes.TrySetResult();
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Frame layout: Par takes byte 0, Spot (three colours, no dimmer) takes bytes 1 to 3, and Wash
    /// (dimmer, then colours) takes bytes 4 to 7. Row groups Par and Wash, and Show runs the
    /// two-second ramp Up on that group.
    /// </summary>
    private static DmxSettings Buehne(DmxOutputKind output = DmxOutputKind.None) => new()
    {
        Enabled = true,
        Output = output,
        Fixtures =
        {
            new DmxFixture { Name = "Par", Address = 1, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Dimmer) },
            new DmxFixture { Name = "Spot", Address = 2, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Rgb) },
            new DmxFixture { Name = "Wash", Address = 5, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.DimmerRgb) },
        },
        Groups = { new DmxGroup { Name = "Row", Fixtures = { "Par", "Wash" } } },
        Effects =
        {
            new DmxEffect { Name = "Up", Kind = DmxEffectKind.Ramp, From = 0, To = 100, Duration = 2 },
            new DmxEffect { Name = "Flash", Kind = DmxEffectKind.Hit, Attack = 0, Hold = 500, Release = 0, Repeats = 1, Peak = 100 },
        },
        Scenes = { new DmxScene { Name = "Show", Entries = { new DmxSceneEntry { Fixture = "Row", Effect = "Up" } } } },
    };

    private static Task Regel(RuleEngine regeln, params RuleAction[] aktionen)
    {
        // Naming by the current rule count keeps every added name distinct; awaiting the returned
        // task lets the actions finish before a frame is read.
        var regel = new Rule { Name = "r" + regeln.Rules.Count, Actions = aktionen.ToList() };
        regeln.Rules.Add(regel);
        return regeln.RaiseAsync(new RuleInvoked(regel.Name) { Rule = regel });
    }

    /// <summary>
    /// Converts a share to a DMX byte; Math.Round rounds halves to even, so B(0.5) is 128 and
    /// B(0.15) is 38.
    /// </summary>
    private static byte B(double anteil) => (byte)Math.Round(anteil * 255);

    private sealed class Aufbau
    {
        public double Uhr;
        public readonly Aufnahme Sink = new();
        public readonly RuleEngine Regeln;
        public readonly DmxEngine Licht;

        public Aufbau()
        {
            Regeln = new RuleEngine(new Still(), new Still());
            // Every sink request gets the same recorder, and the clock reads Uhr, so time moves
            // only when the test sets it.
            Licht = new DmxEngine(Regeln, () => Uhr, _ => Sink, schleife: false);
            Regeln.Dmx = Licht;
            Licht.Update(Buehne());
        }

        /// <summary>
        /// Sets the clock first so the frame is computed for time t, then returns what the sink
        /// last recorded.
        /// </summary>
        public byte[] Bild(double t)
        {
            Uhr = t;
            Licht.Takt();
            return Sink.Letztes;
        }
    }

    [Fact]
    public async Task Levels_values_master_and_work_light_from_rules_end_up_in_the_frame()
    {
        // The rule runs at clock 0, so Par's two-second fade is half done at Bild(1).
        var a = new Aufbau();
        await Regel(a.Regeln,
            new DmxSetLevelAction { Target = "Par", Percent = 100, FadeSeconds = 2 },
            new DmxSetLevelAction { Target = "Spot", Percent = 100 },
            new DmxSetValueAction { Target = "Spot", Channel = "green", Percent = 0 },
            new DmxSetValueAction { Target = "Wash", Channel = "Dimmer", Percent = 50 });

        // Par halfway through its fade; Spot has no dimmer, so its level scales the colours.
        Assert.Equal(new byte[] { B(0.5), 255, 0, 255, B(0.5), 255, 255, 255 }, a.Bild(1));
        Assert.Equal(255, a.Bild(2)[0]);

        await Regel(a.Regeln,
            new DmxMasterAction { Percent = 50 },
            new DmxAdjustValueAction { Target = "Wash", Percent = -20 });
        // Master 50 halves Par and Spot's colours. Wash's dimmer drops from 50 to 30, then to 15
        // under the master, while its colours stay full because its dimmer carries the scaling.
        Assert.Equal(new byte[] { B(0.5), B(0.5), 0, B(0.5), B(0.15), 255, 255, 255 }, a.Bild(2));
        Assert.Equal(50, a.Licht.IntensityOf("Row"), 6);

        // The work light forces every channel to full; switching it off brings back the
        // master-scaled levels.
        await Regel(a.Regeln, new DmxWorkLightAction { On = true });
        Assert.All(a.Bild(3), b => Assert.Equal(255, b));
        await Regel(a.Regeln, new DmxWorkLightAction { On = false });
        Assert.Equal(B(0.5), a.Bild(3)[0]);
    }

    [Fact]
    public async Task Effects_scenes_and_the_reset_scene_run_over_the_levels()
    {
        var a = new Aufbau();
        // Show starts the ramp at clock 0 on Row, so one second in, Par and Wash's dimmer are both
        // at half.
        await Regel(a.Regeln, new DmxApplySceneAction { Scene = "Show" });
        var bild = a.Bild(1);
        Assert.Equal((B(0.5), B(0.5)), (bild[0], bild[4]));

        // Stopped with a fade, the ramp blends back to the level, then is gone.
        await Regel(a.Regeln, new DmxStopEffectAction { Target = "Par", Effect = "Up", FadeSeconds = 1 });
        // At 1.5 the ramp would be at 0.75, and the one-second stop fade begun at 1 is halfway,
        // giving 0.375, about 96.
        Assert.Equal(B(0.75 * 0.5), a.Bild(1.5)[0]);
        bild = a.Bild(2.5);
        // By 2.5 Par's ramp is gone and its level of 0 remains, while Wash's ramp has run its two
        // seconds and holds at full.
        Assert.Equal((0, 255), (bild[0], bild[4]));

        // A hit lands on top of the level and leaves it when played through.
        await Regel(a.Regeln,
            new DmxSetLevelAction { Target = "Spot", Percent = 40 },
            new DmxPlayEffectAction { Target = "Spot", Effect = "Flash" });
        // The hit starts at 2.5 with no attack, so 0.1 s later it is inside its 500 ms hold at
        // full.
        Assert.Equal(255, a.Bild(2.6)[1]);
        // At 3.2 the 0.5 s hit has played through and Spot is back at its 40 percent level.
        Assert.Equal(B(0.4), a.Bild(3.2)[1]);

        // The reset scene: levels from its values, every effect gone, its own effect started.
        var reset = a.Licht.Settings.Reset;
        reset.Values["par"] = 40;
        reset.StartTarget = "Spot";
        reset.StartEffect = "Up";
        a.Uhr = 4;
        // Reset at clock 4. One second later Spot's new ramp is at half on all three colours, Par
        // shows its reset value of 40 through the lowercase key, and Wash's dimmer is 0 with its
        // ramp gone.
        a.Licht.Reset();
        bild = a.Bild(5);
        Assert.Equal(new byte[] { B(0.4), B(0.5), B(0.5), B(0.5), 0, 255, 255, 255 }, bild);

        // A stop action with neither target nor effect set also ends Spot's ramp, which drops Spot
        // to 0.
        await Regel(a.Regeln, new DmxStopEffectAction());
        Assert.Equal(0, a.Bild(5)[1]);
    }

    /// <summary>Reset values that add a fixture while a frame reads them, as the settings page edits the show
    /// on its own thread while the frame loop runs.</summary>
    private sealed class Bearbeitet(DmxSettings s) : Dictionary<string, double>, IReadOnlyDictionary<string, double>
    {
        /// <summary>
        /// Because this is an explicit implementation, the engine's read through
        /// IReadOnlyDictionary adds New mid-frame. The inner TryGetValue call still resolves to the
        /// ordinary Dictionary lookup.
        /// </summary>
        bool IReadOnlyDictionary<string, double>.TryGetValue(string key, out double value)
        {
            if (s.FindFixture("New") is null)
                s.Fixtures.Add(new DmxFixture { Name = "New", Address = 9, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Dimmer) });
            return TryGetValue(key, out value);
        }
    }

    [Fact]
    public void A_frame_that_meets_the_fixtures_being_edited_is_skipped_and_the_next_one_sent()
    {
        var a = new Aufbau();
        a.Licht.Settings.Reset.Values = new Bearbeitet(a.Licht.Settings);
        // The first frame meets the added fixture and is skipped, so the recorder still holds its
        // initial empty array. The next frame covers New at address 9 and is nine bytes long.
        Assert.Empty(a.Bild(0));
        Assert.Equal(9, a.Bild(0).Length);
    }

    [Theory]
    [InlineData(DmxOutputKind.ArtNet)]
    [InlineData(DmxOutputKind.Sacn)]
    public async Task Frames_go_out_as_network_packets(DmxOutputKind art)
    {
        var port = art == DmxOutputKind.ArtNet ? ArtNetSink.Port : SacnSink.Port;
        using var empfang = new UdpClient { ExclusiveAddressUse = false };
        // ReuseAddress lets this receiver bind the sink's port on loopback alongside any other
        // socket that uses it.
        empfang.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        empfang.Client.Bind(new IPEndPoint(IPAddress.Loopback, port));

        var settings = Buehne(art);
        settings.ArtNetAddress = "127.0.0.1";
        settings.ArtNetUniverse = 3;
        settings.SacnAddress = "127.0.0.1";
        settings.SacnUniverse = 7;
        var regeln = new RuleEngine(new Still(), new Still());
        // A null sink factory makes the engine open a real network sink from the settings.
        using var licht = new DmxEngine(regeln, () => 0, null, schleife: false);
        regeln.Dmx = licht;
        licht.Update(settings);
        await Regel(regeln, new DmxSetLevelAction { Target = "Par", Percent = 100 });
        licht.Takt();

        using var zeit = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        var paket = (await empfang.ReceiveAsync(zeit.Token)).Buffer;
        if (art == DmxOutputKind.ArtNet)
        {
            // Checks the header, universe 3 at byte 14, and then Par at full and Spot's first
            // colour at zero in bytes 18 and 19.
            Assert.Equal("Art-Net\0"u8.ToArray(), paket[..8]);
            Assert.Equal((0x00, 0x50, 3), (paket[8], paket[9], paket[14]));
            Assert.Equal((255, 0), (paket[18], paket[19]));
        }
        else
        {
            // Bytes 113 and 114 carry universe 7 and byte 125 is zero. The data from 126 on shows
            // Par full and Spot at zero; 638 is 126 plus 512 channels.
            Assert.Equal(638, paket.Length);
            Assert.Equal((0, 7), (paket[113], paket[114]));
            Assert.Equal((0, 255, 0), (paket[125], paket[126], paket[127]));
        }
    }

    [Fact]
    public void An_empty_Art_Net_address_broadcasts()
    {
        using var sink = new ArtNetSink("", 0, "127.0.0.1");
        // An empty address shows up as the broadcast address in the description.
        Assert.Equal("Art-Net 255.255.255.255, universe 0", sink.Describe());
    }

    [Fact]
    public async Task An_Art_Net_node_that_never_answers_raises_one_health_event()
    {
        var regeln = new RuleEngine(new Still(), new Still());
        var gemeldet = new Gemeldet();
        regeln.Rules.Add(new Rule { Name = "dmx down", Trigger = new DmxHealthTrigger { WhenOk = false }, Actions = { gemeldet } });
        // Nothing in this test calls Takt, so the health event has to come from the engine running
        // on its own.
        using var licht = new DmxEngine(regeln);
        regeln.Dmx = licht;
        var settings = Buehne(DmxOutputKind.ArtNet);
        settings.ArtNetAddress = "127.0.0.1";
        licht.Update(settings);

        // Waits up to 15 s for the first event, then 200 ms more, so that a second event would be
        // counted by Assert.Single.
        var fertig = await Task.WhenAny(gemeldet.Erstes.Task, Task.Delay(TimeSpan.FromSeconds(15)));
        Assert.Same(gemeldet.Erstes.Task, fertig);
        await Task.Delay(200);
        lock (gemeldet.Events)
        {
            var e = Assert.Single(gemeldet.Events);
            Assert.Contains("127.0.0.1", e.Message);
        }
    }

    [Fact]
    public async Task An_output_that_cannot_open_is_reported_once_and_sends_nothing()
    {
        var regeln = new RuleEngine(new Still(), new Still());
        var gemeldet = new Gemeldet();
        regeln.Rules.Add(new Rule { Name = "dmx down", Trigger = new DmxHealthTrigger { WhenOk = false }, Actions = { gemeldet } });
        using var licht = new DmxEngine(regeln, () => 0, null, schleife: false);
        var settings = Buehne(DmxOutputKind.ArtNet);
        settings.ArtNetAddress = "no address";
        licht.Update(settings);

        // Two frames against an output that cannot open must still raise the event only once.
        licht.Takt();
        licht.Takt();
        await gemeldet.Erstes.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Contains("not an IP address", Assert.Single(gemeldet.Events).Message);
    }
}
