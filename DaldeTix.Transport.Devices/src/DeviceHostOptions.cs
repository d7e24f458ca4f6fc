using System.Net;

namespace DaldeTix.Transport.Devices;

/// <summary>
/// Einstellungen der Geraete-Anbindung: Ports, Broadcast-Ziele und Zeiten.
/// </summary>
public sealed class DeviceHostOptions
{
    /// <summary>Port, auf dem die Antworten der Masters empfangen werden (0 = frei gewaehlt).</summary>
    public int UdpPort { get; init; }

    /// <summary>Port, auf dem die Masters ihre WebSocket-Verbindung aufbauen.</summary>
    public int WebSocketPort { get; init; } = 12095;

    /// <summary>Port, auf dem die Masters "hello" und "client/&lt;Seriennummer&gt;" hoeren.</summary>
    public int BroadcastPort { get; init; } = 12095;

    /// <summary>
    /// Ziele der Geraetesuche. Null: die Subnetz-Broadcast-Adressen aller Schnittstellen;
    /// Tests und der Stand-in setzen hier 127.0.0.1.
    /// </summary>
    public IReadOnlyList<IPAddress>? BroadcastAddresses { get; init; }

    /// <summary>Abstand der Suchsignale.</summary>
    public TimeSpan BroadcastInterval { get; init; } = TimeSpan.FromSeconds(2);

    /// <summary>Nach dieser Zeit ohne Antwort wird ein nicht verbundenes Geraet vergessen.</summary>
    public TimeSpan DiscoveryTimeout { get; init; } = TimeSpan.FromSeconds(10);

    /// <summary>Version, die die Begruessung den Masters nennt.</summary>
    public string HostVersion { get; init; } = "1.0";
}
