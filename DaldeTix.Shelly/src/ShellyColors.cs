/*
 * Turns a color name or a hex code into an RGBW value. Names from the fixed table are tried first
 * and match case-insensitively. After that, six or eight hex digits, with leading # characters
 * ignored, are read as red, green, blue and an optional white.
 */
using System.Globalization;

namespace DaldeTix.Shelly;

public static class ShellyColors
{
    public static bool TryParse(string text, out ShellyRgbw farbe)
    {
        farbe = default;
        // A null text becomes empty and matches nothing.
        var rein = (text ?? string.Empty).Trim();

        foreach (var (Name, Wert) in Liste)
        {
            if (string.Equals(Name, rein, StringComparison.OrdinalIgnoreCase))
            {
                farbe = Wert;
                return true;
            }
        }

        var hex = rein.TrimStart('#');
        int Teil(int offset) => int.Parse(hex.Substring(offset, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        // uint.TryParse first checks that every character is a hex digit, so Teil cannot fail. For
        // example "#FF8000" gives (255,128,0,0), and "FF800040" adds white 64.
        if (hex.Length is 6 or 8 && uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
        {
            farbe = new ShellyRgbw(Teil(0), Teil(2), Teil(4), hex.Length == 8 ? Teil(6) : 0);
            return true;
        }
        return false;
    }

    private static readonly (string Name, ShellyRgbw Wert)[] Liste = new (string, ShellyRgbw)[]
    {
        ("Red", new(255, 0, 0, 0)),
        ("Green", new(0, 255, 0, 0)),
        ("Blue", new(0, 0, 255, 0)),
        ("White", new(0, 0, 0, 255)),
        ("Warm white", new(255, 120, 30, 180)),
        ("Orange", new(255, 90, 0, 0)),
        ("Yellow", new(255, 200, 0, 0)),
        ("Purple", new(150, 0, 255, 0)),
        ("Cyan", new(0, 255, 255, 0)),
        ("Pink", new(255, 40, 120, 0)),
    };

    /// <summary>
    /// Holds the table names in table order.
    /// </summary>
    public static IReadOnlyList<string> Names { get; } = Liste.Select(x => x.Name).ToArray();
}
