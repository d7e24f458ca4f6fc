/*
 * Checks DmxSettings in two areas: Upgrade, which brings an older format up to date and repairs
 * values, and the address helpers that place fixtures without overlap.
 */
using DaldeTix.Dmx;

namespace DaldeTix.Tests.Dmx;

public class DmxSettingsTests
{
    /// <summary>
    /// Builds a one-channel dimmer fixture at the given address.
    /// </summary>
    private static DmxFixture Dimmer(string name, int adresse) => new()
    {
        Name = name, Address = adresse, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Dimmer),
    };

    [Fact]
    public void Upgrade_turns_old_noise_into_a_range_finds_decoders_and_repairs_the_output()
    {
        var settings = new DmxSettings
        {
            FormatVersion = 2,
            Output = (DmxOutputKind)42,
            Effects =
            {
                new DmxEffect { Name = "Old", Kind = DmxEffectKind.Noise, Base = 80, Depth = 30, Roughness = 50, Locked = false },
                new DmxEffect { Name = "Storm", Kind = DmxEffectKind.Noise, Base = 10, Depth = 30, Roughness = 100, Locked = true },
            },
            Fixtures =
            {
                Dimmer("Deco CH1", 10), Dimmer("Deco CH2", 11), Dimmer("Deco 3", 12),
                Dimmer("Gap 1", 20), Dimmer("Gap 2", 22),
            },
            Groups =
            {
                new DmxGroup { Name = "Deco", Fixtures = { "Deco CH2", "Deco CH1", "Deco 3" } },
                new DmxGroup { Name = "Gap", Fixtures = { "Gap 1", "Gap 2" } },
            },
        };

        // The input is format 2, and its Output value lies outside the enum; Upgrade replaces it
        // with UsbPro.
        settings.Upgrade();

        // Old's Base 80 and Depth 30 become the range 50 to 80. Storm's 10 minus 30 is held at 0,
        // its Roughness 100 gives Detail 4 against 3 for Roughness 50, and Locked becomes the
        // Locked sync.
        var alt = settings.FindEffect("old")!;
        Assert.Equal((50.0, 80.0, 3, 1.0, DmxNoiseSync.Off), (alt.Minimum, alt.Maximum, alt.Detail, alt.Contrast, alt.Sync));
        var sturm = settings.FindEffect("Storm")!;
        Assert.Equal((0.0, 10.0, 4, DmxNoiseSync.Locked), (sturm.Minimum, sturm.Maximum, sturm.Detail, sturm.Sync));
        // Deco's lamps come back in address order 10, 11, 12, not in the group's listing order.
        // Gap's addresses 20 and 22 leave a hole, so Gap yields no lamps and no device.
        Assert.Equal(new[] { "Deco CH1", "Deco CH2", "Deco 3" }, settings.LampsOf("Deco").Select(f => f.Name));
        Assert.Equal(new[] { "Deco" }, settings.DeviceNames);
        Assert.Empty(settings.LampsOf("Gap"));
        Assert.Equal(DmxOutputKind.UsbPro, settings.Output);
        Assert.Equal(DmxSettings.CurrentFormat, settings.FormatVersion);

        // A current block keeps its effects as they are.
        alt.Minimum = 5;
        // FormatVersion is now current, so a second Upgrade leaves the edited minimum alone.
        settings.Upgrade();
        Assert.Equal(5, alt.Minimum);
    }

    [Fact]
    public void Next_free_address_skips_past_fixtures_and_finds_the_first_gap_that_fits()
    {
        var settings = new DmxSettings
        {
            Fixtures =
            {
                new DmxFixture { Name = "Wash", Address = 1, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.DimmerRgb) },
                Dimmer("Par", 8),
            },
        };

        // Wash covers 1 to 4 and Par sits at 8. Three channels fit at 5 to 7; four would reach
        // Par, so the search moves past it to 9; zero channels still gives the first free address,
        // 5.
        Assert.Equal(5, settings.NextFreeAddress(3));
        Assert.Equal(9, settings.NextFreeAddress(4));
        Assert.Equal(5, settings.NextFreeAddress(0));

        var neu = new DmxFixture { Name = "Spot", Address = 4, Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Rgb) };
        // Spot at 4 with three colours ends at 6, so it overlaps Wash at 4, but not Par and not
        // itself.
        Assert.Equal(6, neu.LastAddress);
        settings.Fixtures.Add(neu);
        Assert.Equal(new[] { "Wash" }, settings.OverlapsWith(neu).Select(f => f.Name));
    }
}
