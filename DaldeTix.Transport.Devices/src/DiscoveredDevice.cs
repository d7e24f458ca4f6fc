using System.Collections.Specialized;
using System.Net;

namespace DaldeTix.Transport.Devices;

/// <summary>
/// Ein gesehener Master, zugeordnet oder nicht.
/// </summary>
/// <remarks>
/// Die Antwort eines Masters auf "hello" hat dieselbe Form wie der Pfad seiner
/// WebSocket-Verbindung: <c>hello/&lt;Seriennummer&gt;?type=&lt;Typ&gt;&amp;firmware=&lt;Version&gt;</c>,
/// z. B. <c>hello/DM-0042?type=Digital&amp;firmware=2.1</c>. Der Typ ist ein Name aus
/// <see cref="DeviceType"/> (Gross-/Kleinschreibung egal), die Version "Haupt.Neben".
/// </remarks>
public sealed record DiscoveredDevice(string Serial, DeviceType Type, IPAddress? Address, string Firmware, DateTime LastSeenUtc)
{
    private const string HelloPrefix = "hello/";

    /// <summary>Name fuer Log und Anzeige.</summary>
    public string DisplayName => Serial;

    /// <summary>Hauptversion der Firmware; 0, wenn der Master keine lesbare Version nennt.</summary>
    public int FirmwareMajor => int.TryParse(Firmware.Split('.')[0], out var major) ? major : 0;

    /// <summary>Liest die Antwort eines Masters auf "hello".</summary>
    public static bool TryParseHello(string text, IPAddress address, out DiscoveredDevice device)
    {
        device = null!;
        text = text.Trim();
        if (!text.StartsWith(HelloPrefix, StringComparison.Ordinal)) return false;

        var rest = text[HelloPrefix.Length..];
        var serial = WebSocketHandshake.BarePath(rest);
        var query = WebSocketHandshake.Query(rest);
        if (serial.Length == 0 || serial.Contains('/') || FromQuery(serial, query, address) is not { } found)
            return false;
        device = found;
        return true;
    }

    /// <summary>
    /// Der Master aus den Angaben seiner Anmeldung (<c>type</c>, <c>firmware</c>);
    /// null ohne gueltigen Typ.
    /// </summary>
    public static DiscoveredDevice? FromQuery(string serial, NameValueCollection query, IPAddress? remote)
    {
        if (!Enum.TryParse<DeviceType>(query["type"], ignoreCase: true, out var type)
            || !Enum.IsDefined(type))
            return null;
        return new DiscoveredDevice(serial, type, remote, query["firmware"] ?? "", DateTime.UtcNow);
    }
}
