/*
 * Builds request paths and reads JSON answers for two device generations, with no network access
 * of its own. The generation comes from ParseIdentity, and StatusPath, ParseStatus and SetPath all
 * depend on it. Outputs are listed by ParseGen2Outputs or ParseGen1Outputs and carry keys of the
 * form prefix:number. KindOf and IndexOf derive the kind and the number from such a key. Every
 * parser throws FormatException when the answer is not a JSON object.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace DaldeTix.Shelly;

/// <summary>
/// Redet mit der Steckdose in ihrer eigenen Sprache, ohne Netz und ohne sie.
///
/// Zwei Versionen: die ältere kennt Bauteile an einzelnen Posten und Teillisten,
/// die neuere benennt sie selbst (switch:0, light:0) und antwortet mit Objekten,
/// die heißen wie die Bauteile.
/// </summary>
public static class ShellyProtocol
{
    public const string IdentityPath = "/shelly";
    public const string Gen2ConfigPath = "/rpc/Shelly.GetConfig";
    public const string Gen1SettingsPath = "/settings";

    /// <summary>
    /// Generation 2 and above use the RPC status call; 1, 0 and any lower value use /status.
    /// </summary>
    public static string StatusPath(int generation) => generation >= 2
        ? "/rpc/Shelly.GetStatus"
        : "/status";

    /// <summary>
    /// The prefix is compared in lower case, so "RGBW:1" gives Color. "roller", "cover" and an
    /// empty key give Unsupported.
    /// </summary>
    public static ShellyOutputKind KindOf(string key) => Praefix(key) switch
    {
        "switch" or "relay" => ShellyOutputKind.Switch,
        "light" or "white" => ShellyOutputKind.Light,
        "color" or "rgb" or "rgbw" => ShellyOutputKind.Color,
        _ => ShellyOutputKind.Unsupported,
    };

    /// <summary>Die Nummer eines Bauteils. switch:0 ist die erste Steckdose.</summary>
    public static int IndexOf(string key)
    {
        var teil = (key ?? string.Empty).Split(':');
        // For example "light:3" gives 3. A key with no colon, with more than one colon, or with a
        // non-number after the colon gives 0, the same as the first output.
        return teil.Length == 2 && int.TryParse(teil[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
    }

    /// <summary>
    /// Returns the text before the first colon, in lower case; a null key gives an empty string.
    /// </summary>
    private static string Praefix(string key) => (key ?? string.Empty).Split(':')[0].ToLowerInvariant();

    public static ShellyIdentity ParseIdentity(string json)
    {
        using var doc = Lesen(json);
        var root = doc.RootElement;

        // Only a numeric "gen" marks a newer device. Math.Max lifts "gen":1 or 0 to 2, and an
        // empty or missing "model" falls back to "app".
        if (root.TryGetProperty("gen", out var gen) && gen.ValueKind == JsonValueKind.Number)
        {
            var model = Text(root, "model");
            return new ShellyIdentity(
                Math.Max(2, gen.GetInt32()),
                model is { Length: > 0 } ? model : Text(root, "app"),
                Text(root, "id"),
                Text(root, "name"));
        }

        // A "type" property of any value kind marks generation 1. The mac stands in for the id,
        // and the name is empty.
        if (root.TryGetProperty("type", out _))
        {
            var mac = Text(root, "mac");
            return new ShellyIdentity(1, Text(root, "type"), mac, string.Empty);
        }

        throw new FormatException("The device answered, but not like a Shelly.");
    }

    public static List<ShellyOutput> ParseGen2Outputs(string json)
    {
        using var doc = Lesen(json);

        var ausgaenge = new List<ShellyOutput>();
        foreach (var teil in doc.RootElement.EnumerateObject())
        {
            // Only property names matching the whole pattern become outputs, so "sys" or "input:0"
            // are skipped. "cover:0" is kept even though KindOf calls it Unsupported.
            var m = Bauteil.Match(teil.Name);
            if (!m.Success)
                continue;

            // The prefix is lowercased, but the digits are kept as written, so "Switch:01" becomes
            // "switch:01".
            var praefix = m.Groups[1].Value.ToLowerInvariant();
            ausgaenge.Add(new ShellyOutput
            {
                Key = praefix + ":" + m.Groups[2].Value,

                // nur RGBW hat einen eigenen Weißkanal.
                HasWhite = praefix == "rgbw",
            });
        }
        // Unlike the Gen1 list, this list is sorted.
        return Sortiert(ausgaenge);
    }

    public static List<ShellyOutput> ParseGen1Outputs(string json)
    {
        using var doc = Lesen(json);
        var root = doc.RootElement;

        // A missing "mode" gives empty text, which takes the relay-and-light path and names lights
        // "light:i".
        var modus = Text(root, "mode").ToLowerInvariant();
        var ausgaenge = new List<ShellyOutput>();

        // In roller mode only rollers are listed; any relays or lights arrays are ignored.
        if (modus == "roller")
        {
            // ein Rollladenmotor hat Auf und Ab, nicht ein und aus.
            for (var i = 0; i < Anzahl(root, "rollers"); i++)
                ausgaenge.Add(new ShellyOutput { Key = $"roller:{i}" });
            return ausgaenge;
        }

        for (var i = 0; i < Anzahl(root, "relays"); i++)
            ausgaenge.Add(new ShellyOutput { Key = $"relay:{i}" });

        // For example mode "color" with two lights gives color:0 and color:1, both with HasWhite.
        // Relays come before lights, unsorted.
        var lichter = Anzahl(root, "lights");
        for (var i = 0; i < lichter; i++)
            ausgaenge.Add(new ShellyOutput
            {
                Key = modus switch
                {
                    "color" => $"color:{i}",
                    "white" => $"white:{i}",
                    _ => $"light:{i}",
                },

                // im Farbmodus hat das Gen1-Gerät einen Weißkanal.
                HasWhite = modus == "color",
            });

        return ausgaenge;
    }

    /// <summary>
    /// Liest aus der Statusantwort, welche der bekannten Ausgaben an sind. Ausgaben ohne
    /// eindeutige Angabe fehlen im Ergebnis.
    /// </summary>
    public static Dictionary<string, bool> ParseStatus(int generation, string json, IEnumerable<ShellyOutput> ausgaenge)
    {
        using var doc = Lesen(json);
        var root = doc.RootElement;

        var stand = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        foreach (var ausgang in ausgaenge)
        {
            // Null means no clear answer; such outputs are left out rather than reported as off.
            bool? an = null;
            if (generation >= 2)
            {
                // jede Ausgabe liegt unter ihrem eigenen Namen, unverändert
                if (root.TryGetProperty(ausgang.Key, out var unter) && unter.TryGetProperty("output", out var wert) &&
                    wert.ValueKind is JsonValueKind.True or JsonValueKind.False)
                    an = wert.GetBoolean();
            }
            else
            {
                // "roller" maps to null and is never read. Every other non-relay prefix, including
                // color and white, reads from the "lights" array.
                var buch = Praefix(ausgang.Key) switch
                {
                    "relay" => "relays",
                    "roller" => null,
                    _ => "lights",
                };
                // An Index past the end of the array, or a missing or non-boolean "ison", leaves
                // the output out.
                if (buch != null && root.TryGetProperty(buch, out var liste) && liste.ValueKind == JsonValueKind.Array &&
                    ausgang.Index < liste.GetArrayLength() &&
                    liste[ausgang.Index].TryGetProperty("ison", out var ist) &&
                    ist.ValueKind is JsonValueKind.True or JsonValueKind.False)
                    an = ist.GetBoolean();
            }
            // The dictionary ignores case, so a later key differing only in case overwrites an
            // earlier one.
            if (an != null)
                stand[ausgang.Key] = an.Value;
        }
        return stand;
    }

    /// <summary>
    /// Der Pfad samt Anfrage, der eine Ausgabe auf den Sollzustand setzt.
    /// </summary>
    public static string SetPath(int generation, ShellyOutput ausgang, ShellyState soll) =>
        generation >= 2 ? Gen2(ausgang, soll) : Gen1(ausgang, soll);

    private static string Gen1(ShellyOutput ausgang, ShellyState soll)
    {
        var praefix = Praefix(ausgang.Key);
        // When switching off, nothing but turn=off is sent; brightness, color and timer only go
        // out with turn=on.
        var parameter = new List<string> { "turn=" + (soll.On ? "on" : "off") };

        if (soll.On)
        {
            switch (ausgang.Kind)
            {
                // Gen1 "light" and "white" outputs both have this kind.
                case ShellyOutputKind.Light:
                    if (soll.Brightness is { } helligkeit)
                        parameter.Add("brightness=" + Ganz(helligkeit));
                    break;
                // For example Warm white (255,120,30,180) without a white channel gives
                // red=255&green=180&blue=180&white=0. Brightness is sent as gain.
                case ShellyOutputKind.Color:
                    if (soll.Color is { } farbe)
                    {
                        var angepasst = Anpassen(farbe, ausgang.HasWhite);
                        parameter.Add($"red={angepasst.R}&green={angepasst.G}&blue={angepasst.B}&white={angepasst.W}");
                    }
                    if (soll.Brightness is { } h)
                        parameter.Add("gain=" + Ganz(h));
                    break;
            }

            // For example Index 1 on relay:1 with a 30-second timer gives
            // "/relay/1?turn=on&timer=30".
            if (soll.TimerSeconds > 0)
                parameter.Add("timer=" + Zahl(soll.TimerSeconds));
        }

        return $"/{praefix}/{ausgang.Index}?{string.Join("&", parameter)}";
    }

    private static string Gen2(ShellyOutput ausgang, ShellyState soll)
    {
        // Any prefix not listed, including "switch" and "cover", uses Switch.Set.
        var methode = Praefix(ausgang.Key) switch
        {
            "light" => "Light.Set",
            "rgb" => "RGB.Set",
            "rgbw" => "RGBW.Set",
            _ => "Switch.Set",
        };

        var parameter = new List<string>
        {
            $"id={ausgang.Index}",
            "on=" + (soll.On ? "true" : "false"),
        };

        if (soll.On)
        {
            // Brightness is sent for every kind except Switch.
            if (ausgang.Kind != ShellyOutputKind.Switch)
            {
                if (soll.Brightness is { } helligkeit)
                    parameter.Add("brightness=" + Ganz(helligkeit));
            }
            if (ausgang.Kind == ShellyOutputKind.Color && soll.Color is { } farbe)
            {
                var angepasst = Anpassen(farbe, ausgang.HasWhite);
                // %5B and %5D are encoded square brackets, so rgb travels as an array, e.g.
                // rgb=%5B255,90,0%5D. White is sent only when there is a white channel; otherwise
                // Anpassen has already folded it into rgb.
                parameter.Add($"rgb=%5B{angepasst.R},{angepasst.G},{angepasst.B}%5D");
                if (ausgang.HasWhite)
                    parameter.Add("white=" + angepasst.W);
            }

            if (soll.TimerSeconds > 0)
                parameter.Add("toggle_after=" + Zahl(soll.TimerSeconds));
        }

        // For example an rgbw output with Index 0, set to Red at brightness 50, gives
        // "/rpc/RGBW.Set?id=0&on=true&brightness=50&rgb=%5B255,0,0%5D&white=0".
        return "/rpc/" + methode + "?" + string.Join("&", parameter);
    }

    /// <summary>
    /// Ohne eigenen Weißkanal wird das Weiß in die drei Farben eingerechnet (je das Größere
    /// von Farbe und Weiß); mit eigenem Weiß bleibt die Farbe, wie sie ist.
    /// </summary>
    private static ShellyRgbw Anpassen(ShellyRgbw farbe, bool mitWeiss) => mitWeiss
        ? farbe
        : new ShellyRgbw(Math.Max(farbe.R, farbe.W), Math.Max(farbe.G, farbe.W), Math.Max(farbe.B, farbe.W), 0);

    /// <summary>
    /// The value is clamped to 0..100 first and then rounded to even: 150 gives "100", -3 gives
    /// "0", and 42.5 gives "42".
    /// </summary>
    private static string Ganz(double prozent) => ((int)Math.Round(Math.Clamp(prozent, 0, 100))).ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// The value is kept to one decimal, and "0.#" drops a trailing zero: 2.5 gives "2.5", and 30
    /// gives "30".
    /// </summary>
    private static string Zahl(double wert) => Math.Round(wert, 1).ToString("0.#", CultureInfo.InvariantCulture);

    private static JsonDocument Lesen(string json)
    {
        try
        {
            // Null is parsed as empty text, which raises JsonException and so becomes
            // FormatException.
            var doc = JsonDocument.Parse(json ?? string.Empty);
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                // A non-object root is disposed here because the caller never receives it.
                doc.Dispose();
                throw new FormatException("The device answered, but not like a Shelly.");
            }
            return doc;
        }
        catch (JsonException)
        {
            throw new FormatException("The device answered, but not like a Shelly.");
        }
    }

    // Einige Firmwares lassen Felder ganz weg; fehlende oder nicht-textuelle Felder
    // ergeben leeren Text.
    private static string Text(JsonElement element, string name) =>
        element.TryGetProperty(name, out var feld) && feld.ValueKind == JsonValueKind.String
            ? feld.GetString() ?? string.Empty
            : string.Empty;

    /// <summary>
    /// A missing or non-array field counts as 0, so the loops that use it add nothing.
    /// </summary>
    private static int Anzahl(JsonElement element, string name) =>
        element.TryGetProperty(name, out var feld) && feld.ValueKind == JsonValueKind.Array
            ? feld.GetArrayLength()
            : 0;

    /// <summary>
    /// Orders by the enum order of ShellyOutputKind, then by Index; ties keep their incoming order.
    /// </summary>
    private static List<ShellyOutput> Sortiert(List<ShellyOutput> liste) =>
        liste.OrderBy(o => o.Kind).ThenBy(o => o.Index).ToList();

    /// <summary>
    /// The pattern is anchored at both ends, so "rgbw:0" matches as rgbw and "switch:0x" does not
    /// match.
    /// </summary>
    private static readonly Regex Bauteil = new(@"^(switch|light|rgb|rgbw|cover):(\d+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
}
