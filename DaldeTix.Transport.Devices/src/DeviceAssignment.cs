namespace DaldeTix.Transport.Devices;

/// <summary>
/// Ein zugeordnetes Geraet: Typ, Port-Rollen, die gemerkten Ausgaenge und Stufen
/// (auch ohne Verbindung) und die aktuelle Verbindung.
/// </summary>
public sealed class DeviceAssignment(string serial, DeviceType type, IReadOnlyDictionary<int, PortRole> ports)
{
    public string Serial { get; } = serial;

    public DeviceType Type { get; } = type;

    public IReadOnlyDictionary<int, PortRole> Ports { get; set; } = ports;

    /// <summary>Gemerkte Schaltzustaende je Port, beim Verbinden erneut gesendet.</summary>
    public Dictionary<int, bool> Outputs { get; } = [];

    /// <summary>Gemerkte Stufen (0..1) je Port, beim Verbinden erneut gesendet.</summary>
    public Dictionary<int, float> Levels { get; } = [];

    /// <summary>Die Verbindung des Masters; null, solange er nicht verbunden ist.</summary>
    public DeviceConnection? Connection { get; set; }

    public bool IsConnected => Connection is { IsOpen: true };
}
