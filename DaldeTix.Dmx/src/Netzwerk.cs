using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DaldeTix.Dmx;

/// <summary>
/// The network to send lighting out on. A machine with more than one address
/// (a laptop on Wi-Fi and Ethernet is the usual case) has to be told, because
/// otherwise the outgoing packet takes whichever route the system defaults to
/// and arrives nowhere near the lights. Empty means "let the system choose".
/// </summary>
public static class Netzwerk
{
    /// <summary>Every address worth listing.</summary>
    public static IReadOnlyList<Karte> Karten()
    {
        var gefunden = new List<Karte>();
        try
        {
            foreach (var karte in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are down or loopback are left out, so they are never offered.
                if (karte.OperationalStatus != OperationalStatus.Up ||
                    karte.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (var ip in karte.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue; // Art-Net and sACN are IPv4
                    // Address is the value passed back to Oeffnen; Label adds the interface name
                    // for display.
                    gefunden.Add(new Karte(ip.Address.ToString(), $"{karte.Name} - {ip.Address}"));
                }
            }
        }
        catch (NetworkInformationException) { } // offered an empty list is better than a crash
        return gefunden;
    }

    /// <summary>
    /// A socket sending out of the named address, or an ordinary one when
    /// none is named. For multicast the address has to go in with the option:
    /// binding alone does not change which interface multicast leaves by.
    /// </summary>
    internal static UdpClient Oeffnen(string? karte)
    {
        if (string.IsNullOrWhiteSpace(karte))
            return new UdpClient();

        // Throws rather than falling back, so a bad setting fails loudly instead of sending on a
        // default route.
        if (!IPAddress.TryParse(karte.Trim(), out var ip))
            throw new ArgumentException($"\"{karte}\" is not an IP address.");

        // Port 0 lets the system pick the local port; only the address is fixed.
        var udp = new UdpClient(new IPEndPoint(ip, 0));
        // Needed for sACN multicast; binding alone leaves multicast on the default interface.
        udp.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface,
                                   ip.GetAddressBytes());
        return udp;
    }

    public sealed record Karte(string Address, string Label);
}
