using System;
using System.Collections.Generic;

namespace DaldeTix.Dmx;

/// <summary>
/// The templates the fixture dialog starts from — an RGB spot arrives as one RGB fixture, not as three
/// anonymous channels the user has to assign. The type is only the starting point: the channels can still be
/// edited, renamed and added to afterwards.
/// </summary>
public static class DmxFixtureTypes
{
    public const string Dimmer = "Dimmer";
    public const string Rgb = "RGB";
    public const string Rgbw = "RGBW";
    public const string DimmerRgb = "Dimmer + RGB";
    public const string DimmerRgbw = "Dimmer + RGBW";
    public const string Custom = "Custom";
    public const string DecoderDefaultName = "DMX Decoder";

    /// <summary>
    /// This is the order in which the fixture dialog lists the types.
    /// </summary>
    public static IReadOnlyList<string> All { get; } = new[]
    {
        Dimmer, Rgb, Rgbw, DimmerRgb, DimmerRgbw, Custom
    };

    /// <summary>
    /// The name a decoder's lamp gets when the user does not name it.
    /// </summary>
    public static string DecoderLampName(string decoder, int kanal) => $"{decoder} CH{kanal}";

    /// <summary>
    /// Which channel of a decoder a lamp's name says it is, if it does at all:
    /// "lampe" has to be exactly "&lt;decoder&gt; CH&lt;n&gt;" — with or without that CH.
    /// </summary>
    public static int? DecoderChannelOf(string lampe, string decoder)
    {
        // The space after the decoder name is required, so "DMX Decoder2" does not count as a lamp
        // of "DMX Decoder".
        if (!lampe.StartsWith(decoder + " ", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        // The decoder name is cut off by its length, which is valid only because the StartsWith
        // check above has already matched it.
        var rest = lampe[(decoder.Length + 1)..];
        if (rest.StartsWith("CH", StringComparison.OrdinalIgnoreCase))
        {
            // The CH is optional: "DMX Decoder CH3" and "DMX Decoder 3" both give channel 3. An
            // empty or non-numeric rest gives null.
            rest = rest[2..];
        }
        return int.TryParse(rest, out var kanal) ? kanal : null;
    }

    /// <summary>
    /// Only the white channel of an RGBW type defaults to full, while RGB types start with full
    /// red, green and blue. A dimmer channel always starts at 0. Custom and any unknown type fall
    /// back to a single dimmer channel.
    /// </summary>
    public static List<DmxChannel> ChannelsOf(string type) => type switch
    {
        Rgb => new List<DmxChannel>
        {
            Ch("Red", DmxChannelRole.Red, 100), Ch("Green", DmxChannelRole.Green, 100),
            Ch("Blue", DmxChannelRole.Blue, 100)
        },
        Rgbw => new List<DmxChannel>
        {
            Ch("Red", DmxChannelRole.Red), Ch("Green", DmxChannelRole.Green), Ch("Blue", DmxChannelRole.Blue),
            Ch("White", DmxChannelRole.White, 100)
        },
        DimmerRgb => new List<DmxChannel>
        {
            Ch(Dimmer, DmxChannelRole.Intensity), Ch("Red", DmxChannelRole.Red, 100),
            Ch("Green", DmxChannelRole.Green, 100), Ch("Blue", DmxChannelRole.Blue, 100)
        },
        DimmerRgbw => new List<DmxChannel>
        {
            Ch(Dimmer, DmxChannelRole.Intensity), Ch("Red", DmxChannelRole.Red), Ch("Green", DmxChannelRole.Green),
            Ch("Blue", DmxChannelRole.Blue), Ch("White", DmxChannelRole.White, 100)
        },
        _ => new List<DmxChannel> { Ch(Dimmer, DmxChannelRole.Intensity) }
    };

    /// <summary>
    /// Builds one channel with its role and default level.
    /// </summary>
    internal static DmxChannel Ch(string name, DmxChannelRole rolle, double wert = 0) =>
        new() { Name = name, Role = rolle, DefaultPercent = wert };
}
