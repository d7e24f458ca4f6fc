using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DaldeTix.Dmx;

/// <summary>One DMX universe.</summary>
public static class DmxUniverse
{
    /// <summary>The channels in a universe.</summary>
    public const int Channels = 512;
}

/// <summary>The two values a Noise effect's <see cref="DmxEffect.Sync"/> had before it became a number:
/// every fixture on its own, or all of them alike.</summary>
public static class DmxNoiseSync
{
    public const double Off = 0;
    public const double Locked = 1;
}

/// <summary>One channel of a fixture: its name, its job and the percent it starts at.</summary>
public sealed class DmxChannel
{
    public string Name { get; set; } = string.Empty;
    public DmxChannelRole Role { get; set; } = DmxChannelRole.Intensity;
    public double DefaultPercent { get; set; }
}

/// <summary>A lamp or device on the line: its first address and its channels one after another.</summary>
public sealed class DmxFixture
{
    public string Name { get; set; } = string.Empty;

    /// <summary>The type it was made from (<see cref="DmxFixtureTypes"/>).</summary>
    public string Type { get; set; } = DmxFixtureTypes.Dimmer;

    /// <summary>The decoder this lamp is a channel of; empty for a fixture of its own.</summary>
    public string Device { get; set; } = string.Empty;

    /// <summary>The first DMX address, 1-512.</summary>
    public int Address { get; set; } = 1;

    public List<DmxChannel> Channels { get; set; } = new();

    /// <summary>The last address it takes.</summary>
    [JsonIgnore]
    public int LastAddress => Address + Math.Max(1, Channels.Count) - 1;

    [JsonIgnore]
    public bool IsDecoderLamp => !string.IsNullOrWhiteSpace(Device);

    /// <summary>Whether it has a channel of its own for the brightness.</summary>
    [JsonIgnore]
    public bool HasIntensity => Channels.Any(c => c.Role == DmxChannelRole.Intensity);
}

/// <summary>A named set of fixtures, in the order an effect walks them.</summary>
public sealed class DmxGroup
{
    public string Name { get; set; } = string.Empty;

    /// <summary>The member fixtures by name.</summary>
    public List<string> Fixtures { get; set; } = new();
}

/// <summary>An effect: its kind and the knobs of every kind (each kind reads its own).</summary>
public sealed class DmxEffect
{
    public string Name { get; set; } = string.Empty;
    public DmxEffectKind Kind { get; set; } = DmxEffectKind.Flicker;

    // Flicker
    public double Base { get; set; } = 75;
    public double Depth { get; set; } = 30;
    public double Speed { get; set; } = 6;
    public double Roughness { get; set; } = 15;

    /// <summary>All fixtures flicker alike. An effect saved without it counts as locked.</summary>
    public bool Locked { get; set; } = true;

    // Chase
    public DmxChaseDirection Direction { get; set; } = DmxChaseDirection.Forward;
    public double Width { get; set; } = 1;
    public double Fade { get; set; } = 30;

    // Breathe (and the range of Noise)
    public double Period { get; set; } = 5;
    public double Minimum { get; set; }
    public double Maximum { get; set; } = 100;
    public double Spread { get; set; }

    // Ramp
    public double From { get; set; }
    public double To { get; set; } = 100;
    public double Duration { get; set; } = 3;

    // Hit, in milliseconds
    public double Attack { get; set; }
    public double Hold { get; set; } = 100;
    public double Release { get; set; } = 300;
    public int Repeats { get; set; } = 1;
    public double Gap { get; set; }
    public double Peak { get; set; } = 100;

    /// <summary>The hit stands alone instead of being added on top of the level.</summary>
    public bool IgnoreLevel { get; set; }

    // Noise
    public int Detail { get; set; } = 3;
    public double Contrast { get; set; } = 1;

    /// <summary>0 every fixture its own noise, 1 all alike.</summary>
    public double Sync { get; set; }
    public double DropoutsPerMinute { get; set; }
    public double DropoutMs { get; set; } = 100;
    public double DropoutLevel { get; set; }

    // Strobe
    public double StrobeRate { get; set; } = 5;
    public double StrobeDuty { get; set; } = 50;

    /// <summary>Seconds to blend in and out; stops by itself after <see cref="StopAfter"/> seconds (0 never).</summary>
    public double FadeIn { get; set; }
    public double FadeOut { get; set; }
    public double StopAfter { get; set; }

    [JsonIgnore]
    public bool IsHit => Kind == DmxEffectKind.Hit;
}

/// <summary>One line of a scene: an effect played on a target.</summary>
public sealed class DmxSceneEntry
{
    /// <summary>The fixture or group.</summary>
    public string Fixture { get; set; } = string.Empty;
    public string Effect { get; set; } = string.Empty;
}

/// <summary>An effect group: several effects started at once.</summary>
public sealed class DmxScene
{
    public string Name { get; set; } = string.Empty;
    public List<DmxSceneEntry> Entries { get; set; } = new();
}

/// <summary>What the light does on a reset: every fixture to its value, then one effect started.</summary>
public sealed class DmxResetScene
{
    public string StartTarget { get; set; } = string.Empty;
    public string StartEffect { get; set; } = string.Empty;

    /// <summary>The level per fixture, in percent; a fixture not named goes dark.</summary>
    public Dictionary<string, double> Values { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
