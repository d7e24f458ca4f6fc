using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DaldeTix.Dmx;

/// <summary>
/// A project's whole DMX world: the output method, the fixtures, the groups, the effects and the scenes.
/// </summary>
public sealed class DmxSettings
{
    /// <summary>The format of this block; older ones are brought up to it by <see cref="Upgrade"/>.</summary>
    public const int CurrentFormat = 3;

    public bool Enabled { get; set; }

    /// <summary>How the frames leave the PC — see <see cref="DmxOutputKind"/>.</summary>
    public DmxOutputKind Output { get; set; } = DmxOutputKind.UsbPro;

    /// <summary>The format this block was written in.</summary>
    public int FormatVersion { get; set; } = CurrentFormat;

    /// <summary>The 0-based universe that Art-Net puts in its frames.</summary>
    public int ArtNetUniverse { get; set; } = 0;

    /// <summary>The network interface sACN leaves through (its IP). Empty = let the system decide.</summary>
    public string NetworkInterface { get; set; } = string.Empty;

    /// <summary>The sACN universe, 1-based as E1.31 counts them.</summary>
    public int SacnUniverse { get; set; } = 1;

    /// <summary>The sACN address a packet goes to — empty for multicast.</summary>
    public string SacnAddress { get; set; } = string.Empty;

    /// <summary>The universe of the USB DMX interface.</summary>
    public int Universe { get; set; }

    /// <summary>Which interface this is, by its serial number. Empty takes the first one found.</summary>
    public string UsbSerial { get; set; } = string.Empty;

    /// <summary>
    /// The address Art-Net goes to: empty broadcasts to the whole subnet.
    /// </summary>
    public string ArtNetAddress { get; set; } = string.Empty;

    public List<DmxFixture> Fixtures { get; set; } = new();
    public List<DmxGroup> Groups { get; set; } = new();
    public List<DmxEffect> Effects { get; set; } = new();
    public List<DmxScene> Scenes { get; set; } = new();

    /// <summary>The reset scene.</summary>
    public DmxResetScene Reset { get; set; } = new();

    public DmxScene? FindScene(string name) => Scenes.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Brings an older format up to the current one: Noise effects get their range, detail and sync from the old
    /// settings, decoders are recognised from groups, and an unknown output falls back to USB Pro.
    /// </summary>
    public void Upgrade()
    {
        // Format 3 turned a Noise effect's base, depth and roughness into a range, a detail level
        // and a sync mode. Example: base 80 and depth 30 become minimum 50 and maximum 80, and
        // roughness 50 gives detail 1 + round(1.5) = 3, so detail always lies in 1..4.
        if (FormatVersion < 3)
        {
            foreach (var noise in Effects.Where(e => e.Kind == DmxEffectKind.Noise))
            {
                noise.Minimum = Math.Clamp(noise.Base - noise.Depth, 0, 100);
                noise.Maximum = Math.Clamp(noise.Base, 0, 100);
                noise.Detail = 1 + (int)Math.Round(Math.Clamp(noise.Roughness, 0, 100) / 100 * 3);
                noise.Contrast = 1;
                // Any value of Locked other than false, an unset one included, counts as locked.
                noise.Sync = noise.Locked != false ? DmxNoiseSync.Locked : DmxNoiseSync.Off;
            }
        }
        // This runs after the noise pass and before FormatVersion is set, so decoder detection
        // only ever happens once, on a block older than format 3.
        if (FormatVersion < 3)
        {
            DecoderErkennen();
        }
        // A saved output that no longer matches a known DmxOutputKind falls back here for every
        // format, not only for old ones.
        if (!Enum.IsDefined(Output))
        {
            Output = DmxOutputKind.UsbPro;
        }
        FormatVersion = CurrentFormat;
    }

    /// <summary>
    /// Turns a group into a decoder when it is made of single-channel dimmers at consecutive addresses and at least
    /// half of them are named as channels of the group.
    /// </summary>
    private void DecoderErkennen()
    {
        foreach (var gruppe in Groups)
        {
            var lampen = gruppe.Fixtures.Select(FindFixture).ToList();
            // Names that find no fixture come back as null, and one of them is enough to skip the
            // whole group.
            if (lampen.Count < 2 || lampen.Any(f => f == null || f.IsDecoderLamp || f.Channels.Count != 1 || !f.HasIntensity))
            {
                // Not plain dimmers — left unchanged rather than turned into what it is not.
                continue;
            }
            var nachAdresse = lampen.OrderBy(f => f!.Address).ToList();
            // Sorting by address first means the list order in the group does not matter.
            // Addresses 10, 11, 12 pass, but 10, 12 does not.
            var hintereinander = nachAdresse.Zip(nachAdresse.Skip(1)).All(p => p.Second.Address == p.First.Address + 1);
            var mitName = lampen.Count(f => DmxFixtureTypes.DecoderChannelOf(f!.Name, gruppe.Name).HasValue);
            // At least half of the lamps must carry a channel name: two out of four is enough, one
            // out of three is not.
            if (!hintereinander || mitName * 2 < lampen.Count)
            {
                continue;
            }
            foreach (var lampe in lampen)
            {
                lampe!.Device = gruppe.Name;
            }
        }
    }

    /// <summary>The lamps of a decoder, ordered by address.</summary>
    public List<DmxFixture> LampsOf(string device) => Fixtures
        .Where(f => string.Equals(f.Device, device, StringComparison.OrdinalIgnoreCase))
        .OrderBy(f => f.Address)
        .ToList();

    /// <summary>The decoders in use.</summary>
    [JsonIgnore]
    public IEnumerable<string> DeviceNames => Fixtures
        .Where(f => f.IsDecoderLamp)
        .Select(f => f.Device)
        .Distinct(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Updates every reference to a renamed fixture or effect: scene entries and the reset scene.
    /// </summary>
    public void RenameInside(string alt, string neu, bool isEffect)
    {
        foreach (var entry in Scenes.SelectMany(s => s.Entries))
        {
            if (isEffect)
            {
                if (Gleich(entry.Effect, alt))
                {
                    entry.Effect = neu;
                }
            }
            else if (Gleich(entry.Fixture, alt))
            {
                entry.Fixture = neu;
            }
        }
        // The same link runs through the reset scene as through a scene.
        if (isEffect)
        {
            if (Gleich(Reset.StartEffect, alt))
            {
                Reset.StartEffect = neu;
            }
        }
        else
        {
            if (Gleich(Reset.StartTarget, alt))
            {
                Reset.StartTarget = neu;
            }
            // The reset value moves to the new key, so a fixture keeps its level under the new
            // name. When the new name already has an entry, that entry is overwritten.
            if (Reset.Values.Remove(alt, out var wert))
            {
                Reset.Values[neu] = wert;
            }
        }
    }

    public DmxFixture? FindFixture(string name) =>
        Fixtures.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

    public DmxGroup? FindGroup(string name) =>
        Groups.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));

    public DmxEffect? FindEffect(string name) =>
        Effects.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>Fixtures and groups share one name space, since a scene's entry may point at either.</summary>
    public bool IsNameTaken(string name, object? ausser = null) =>
        Fixtures.Any(f => !ReferenceEquals(f, ausser) && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) ||
        Groups.Any(g => !ReferenceEquals(g, ausser) && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));

    [JsonIgnore]
    public IEnumerable<string> TargetNames =>
        Groups.Select(g => g.Name).Concat(Fixtures.Select(f => f.Name))
              .Where(n => !string.IsNullOrWhiteSpace(n));

    [JsonIgnore]
    public IEnumerable<string> ChannelNames =>
        Fixtures.SelectMany(f => f.Channels).Select(c => c.Name)
                .Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase);

    // --- Addressing ---

    /// <summary>
    /// The first DMX address where a fixture with <paramref name="anzahl"/> channels fits without overlapping
    /// another fixture.
    /// </summary>
    public int NextFreeAddress(int anzahl)
    {
        // A count of zero or less is treated as one channel.
        anzahl = Math.Max(1, anzahl);
        // The loop only tries starts where the whole block ends at or before 512.
        for (var start = 1; start + anzahl - 1 <= DmxUniverse.Channels; start++)
        {
            var ende = start + anzahl - 1;
            // An overlap test on closed ranges: the fixture at 5..8 blocks every start from 5 -
            // anzahl + 1 up to 8.
            var belegt = Fixtures.FirstOrDefault(f => f.Address <= ende && f.LastAddress >= start);
            if (belegt == null)
            {
                return start;
            }
            // Skipping to the blocking fixture's last address means the next try begins just past
            // it, which saves testing every start inside it. Example: a fixture at 1..4 sends the
            // search straight to start 5.
            start = belegt.LastAddress; // the loop increments from here
        }
        // When no gap is large enough, the result is 1 even though it overlaps, so callers cannot
        // tell a full universe apart from a free address 1.
        return 1;
    }

    /// <summary>
    /// Closed ranges on both sides: two fixtures that share just one address count as overlapping.
    /// </summary>
    public IEnumerable<DmxFixture> OverlapsWith(DmxFixture fixture) =>
        Fixtures.Where(f => !ReferenceEquals(f, fixture) && f.Address <= fixture.LastAddress && f.LastAddress >= fixture.Address);

    internal static bool Gleich(string? a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
