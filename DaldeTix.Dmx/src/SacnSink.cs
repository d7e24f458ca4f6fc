using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DaldeTix.Dmx;

/// <summary>
/// sACN, E1.31, ANSI E1.31-2018. The 512 bytes go out in one data packet, so
/// output and the desk's picture of it change together. Priority 100; 200 is
/// the usual ceiling, so a console can still take over.
/// </summary>
public sealed class SacnSink : IDmxSink
{
    public const int Port = 5568;

    private readonly UdpClient _udp;
    private readonly IPEndPoint _ziel;
    private readonly int _universum;
    private byte _folge;

    // 126 bytes of framing around the levels: every data packet is the same size.
    internal const int Kopf = 126;

    private readonly byte[] _paket = new byte[DmxUniverse.Channels + Kopf];

    /// <param name="universe">sACN universe, 1 to 63 999.</param>
    /// <param name="address">
    /// Leave empty and the universe's own multicast address is used, which is
    /// what a console listening on that universe joins.
    /// </param>
    /// <param name="networkInterface">
    /// The local address to send from; empty lets the system choose.
    /// </param>
    public SacnSink(int universe, string? address = null, string? networkInterface = null)
    {
        // Clamped to 1 to 63999; 0 becomes 1.
        _universum = Math.Clamp(universe, 1, 63999);

        IPAddress ziel;
        if (string.IsNullOrWhiteSpace(address))
        {
            // 239.255.<universe high>.<universe low>.
            ziel = new IPAddress([239, 255, (byte)(_universum >> 8), (byte)(_universum & 255)]);
        }
        else if (!IPAddress.TryParse(address.Trim(), out ziel!))
        {
            throw new ArgumentException($"\"{address}\" is not an IP address.");
        }
        _ziel = new IPEndPoint(ziel, Port);

        _udp = Netzwerk.Oeffnen(networkInterface);
        // TTL is set only for the derived multicast address; a named address keeps the default.
        if (string.IsNullOrWhiteSpace(address))
        {
            // A TTL of 1 keeps the multicast from crossing a router off the
            // lighting network.
            _udp.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
        }

        // A fresh source id per sink, so every new sink appears to receivers as a new source.
        Kopfzeilen(_paket, _universum, Guid.NewGuid());
    }

    // ---- header (filled once; only the sequence number and the data change) ----

    internal static void Kopfzeilen(byte[] p, int universum, Guid quelle)
    {
        // All lengths come from the buffer size, so a different buffer size changes every length
        // field consistently.
        int gesamt = p.Length;

        // Root layer.
        p[1] = 0x10;                       // preamble size
        Encoding.ASCII.GetBytes("ASC-E1.17\0\0\0").CopyTo(p, 4);
        // Root layer length counts from byte 16 to the end: 638 - 16 = 622.
        Laenge(p, 16, gesamt - 16);
        p[21] = 0x04;                      // root layer vector, E1.31 data
        quelle.ToByteArray().CopyTo(p, 22);

        // Framing layer.
        Laenge(p, 38, gesamt - 38);
        p[43] = 0x02;                      // framing layer vector, E1.31 data
        // Source name, UTF-8, within the 64 bytes up to the priority at 108.
        Encoding.UTF8.GetBytes("DaldeTix").CopyTo(p, 44);
        p[108] = 100;                      // priority
        // 109-110 sync universe 0: no synchronisation.
        p[113] = (byte)(universum >> 8);
        p[114] = (byte)(universum & 255);
        Laenge(p, 115, gesamt - 115);
        p[117] = 0x02;                     // DMP vector
        // 119-120 first property address 0

        // DMP layer.
        p[118] = 0xA1;                     // address/data, relative
        p[122] = 0x01;                     // address increment
        // 638 - 126 + 1 = 513: the start code plus 512 channels.
        int wert = gesamt - Kopf + 1;      // count: every slot, the start code first
        p[123] = (byte)(wert >> 8);
        p[124] = (byte)(wert & 255);
        p[125] = 0x00;                     // DMX start code
    }

    private static void Laenge(byte[] p, int stelle, int laenge)
    {
        // Flags 0x7 in the high nibble, then a 12-bit length.
        p[stelle] = (byte)(0x70 | ((laenge >> 8) & 0x0F));
        p[stelle + 1] = (byte)(laenge & 0xFF);
    }

    public string Describe() => $"sACN universe {_universum} to {_ziel.Address}";

    public void Send(ReadOnlySpan<byte> frame)
    {
        // Byte sequence number wraps 255 to 0, which sACN allows.
        _paket[111] = _folge++;
        // As with Art-Net, a short frame leaves later channels at their previous values.
        frame[..Math.Min(DmxUniverse.Channels, frame.Length)].CopyTo(_paket.AsSpan(Kopf));
        _udp.Send(_paket, _paket.Length, _ziel);
    }

    public void Dispose() => _udp.Dispose();

    internal ReadOnlySpan<byte> LastPacket => _paket;
}
