using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DaldeTix.Dmx;

/// <summary>
/// Art-Net 4 ArtDmx over UDP. The node gets the whole 512 bytes each time: a
/// desk does not know which channels this show owns, and a frame that omits
/// the rest keeps their previous values. The node is polled now and then, so a
/// node that stops answering shows up as a problem.
/// </summary>
public sealed class ArtNetSink : IDmxSink
{
    public const int Port = 6454;

    private readonly UdpClient _udp;
    private readonly IPEndPoint _ziel;
    private readonly int _universum;
    private readonly UdpClient? _hoerer;
    private readonly bool _rundruf;
    private byte _folge;

    // 18 bytes of header around the 512 levels the node expects.
    private readonly byte[] _paket = new byte[18 + DmxUniverse.Channels];

    /// <summary>
    /// Start time, so Problem stays quiet for the first SilentAfter before any reply could be
    /// expected.
    /// </summary>
    private readonly DateTime _seit = DateTime.UtcNow;
    /// <summary>
    /// MinValue makes the first Send poll at once.
    /// </summary>
    private DateTime _letzteFrage = DateTime.MinValue;
    private DateTime _letzteAntwort = DateTime.MinValue;

    /// <param name="address">The node, for example 192.168.1.50.</param>
    /// <param name="universe">
    /// Art-Net universe, 0 to 32767. Many nodes number from 0, a few from 1;
    /// the field on the settings page is the number the node uses.
    /// </param>
    /// <param name="networkInterface">
    /// The local address to send from; empty lets the system choose.
    /// </param>
    public ArtNetSink(string address, int universe, string? networkInterface = null)
    {
        // Empty broadcasts, as the settings promise.
        var text = (address ?? "").Trim();
        IPAddress? ip = IPAddress.Broadcast;
        if (text.Length > 0 && !IPAddress.TryParse(text, out ip))
            throw new ArgumentException($"\"{address}\" is not an IP address.");
        _ziel = new IPEndPoint(ip!, Port);
        // A broadcast (everything, or a subnet's .255) is answered by the nodes from their own addresses.
        _rundruf = ip!.GetAddressBytes()[^1] == 255;
        // Out-of-range universes are clamped, not rejected; 40000 becomes 32767.
        _universum = Math.Clamp(universe, 0, 32767);
        // Opened before the listener, so a failed listener still leaves a working sender.
        _udp = Netzwerk.Oeffnen(networkInterface);
        _udp.EnableBroadcast = _rundruf;

        // "Art-Net\0", opcode 0x5000 (little endian), protocol version 14.
        Encoding.ASCII.GetBytes("Art-Net\0").CopyTo(_paket, 0);
        // Opcode 0x5000 low byte first, then protocol version 0x000E high byte first.
        _paket[8] = 0x00; _paket[9] = 0x50;
        _paket[10] = 0x00; _paket[11] = 0x0E;
        _paket[13] = 0x00;                      // physical port
        _paket[14] = (byte)(_universum & 255);  // SubUni
        // Net is seven bits; universe 300 gives SubUni 0x2C and Net 0x01.
        _paket[15] = (byte)((_universum >> 8) & 127);
        // Length 0x0200 high byte first, matching the 512 data bytes always sent.
        _paket[16] = 0x02; _paket[17] = 0x00;   // 512 values

        // Replies arrive on the Art-Net port, which other programs may share.
        // Without a listener the node's silence simply goes unreported.
        UdpClient? hoerer = null;
        try
        {
            hoerer = new UdpClient { ExclusiveAddressUse = false };
            // ReuseAddress lets this bind succeed alongside another Art-Net program on the same
            // machine.
            hoerer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            hoerer.Client.Bind(new IPEndPoint(IPAddress.Any, Port));
            _hoerer = hoerer;
        }
        catch (SocketException)
        {
            // With no listener Problem always returns null. The socket that could not bind is closed.
            hoerer?.Dispose();
            _hoerer = null;
        }
    }

    public string Describe() => $"Art-Net {_ziel.Address}, universe {_universum}";

    public void Send(ReadOnlySpan<byte> frame)
    {
        // Sequence runs 1 to 255 and wraps to 1, skipping 0.
        _folge = _folge == 255 ? (byte)1 : (byte)(_folge + 1); // 0 means "not used"
        _paket[12] = _folge;

        // A short frame overwrites only its own channels; the rest keep the bytes from the last
        // frame, and anything past 512 is ignored.
        frame[..Math.Min(DmxUniverse.Channels, frame.Length)].CopyTo(_paket.AsSpan(18));
        _udp.Send(_paket, _paket.Length, _ziel);
        // Polling rides on Send, so replies are only read and polls only sent while frames go out.
        Nachfragen(DateTime.UtcNow);
    }

    /// <summary>
    /// Takes in any poll replies from the node and sends a new poll when the
    /// last one is old enough.
    /// </summary>
    private void Nachfragen(DateTime jetzt)
    {
        if (_hoerer == null)
            return;

        // Drains every queued datagram so an old reply cannot mask current silence.
        while (_hoerer.Available > 0)
        {
            IPEndPoint? von = null;
            // Only an ArtPollReply from the configured node's address counts, or from any node when
            // broadcasting; other nodes sharing the port are ignored.
            if (IstAntwort(_hoerer.Receive(ref von)) && von != null && (_rundruf || von.Address.Equals(_ziel.Address)))
                _letzteAntwort = jetzt;
        }

        if (jetzt - _letzteFrage >= PollEvery)
        {
            _letzteFrage = jetzt;
            _udp.Send(Umfrage, Umfrage.Length, _ziel);
        }
    }

    /// <summary>An ArtPollReply: the Art-Net id, then opcode 0x2100.</summary>
    internal static bool IstAntwort(byte[] d) =>
        d.Length >= 10 &&
        d.AsSpan(0, 8).SequenceEqual(Umfrage.AsSpan(0, 8)) &&
        d[8] == 0x00 && d[9] == 0x21;

    public string? Problem
    {
        get
        {
            var jetzt = DateTime.UtcNow;
            // Null when there is no listener, during the start-up grace, or when a reply came
            // within 8 seconds.
            if (_hoerer == null || jetzt - _seit <= SilentAfter || jetzt - _letzteAntwort <= SilentAfter)
                return null;
            return $"The Art-Net node {_ziel.Address} does not answer.";
        }
    }

    public void Dispose()
    {
        _udp.Dispose();
        // The listener may be null when binding the port failed.
        _hoerer?.Dispose();
    }

    internal ReadOnlySpan<byte> LastPacket => _paket;

    internal static readonly TimeSpan PollEvery = TimeSpan.FromSeconds(2.5);
    internal static readonly TimeSpan SilentAfter = TimeSpan.FromSeconds(8);

    // ArtPoll: "Art-Net\0", opcode 0x2000 (little endian), protocol version 14,
    // flags 0, priority 0.
    internal static readonly byte[] Umfrage =
    [
        0x41, 0x72, 0x74, 0x2D, 0x4E, 0x65, 0x74, 0x00,
        0x00, 0x20, 0x00, 0x0E, 0x00, 0x00,
    ];
}
