using System.Runtime.InteropServices;
using System.Text;

namespace DaldeTix.Dmx;

/// <summary>The kinds of output a DMX universe can be sent to.</summary>
public enum DmxOutputKind { None, UsbPro, ArtNet, Sacn }

/// <summary>A USB DMX interface of the <c>ENTTEC DMX USB Pro</c> kind, driven through the FTDI driver
/// (<c>ftd2xx.dll</c>). The adapter is found by its FTDI serial number; every frame is wrapped in the Pro's
/// message — start label, "send DMX" code, length, start code 0, the channels, end label — and written to it.</summary>
public sealed class UsbProSink : IDmxSink, IDisposable
{
    private const byte Anfang = 0x7E;
    private const byte Ende = 0xE7;
    private const byte DmxSenden = 0x06;

    /// <summary>The shortest frame that is sent, in channels.</summary>
    internal const int Mindestkanaele = 24;

    private nint _griff;
    private readonly string _seriennummer;

    /// <summary>Opens the adapter with the given FTDI serial number, or the first free one when it is empty,
    /// and sets it up for 57600 baud, 8 data bits, no parity, no flow control.</summary>
    public UsbProSink(string serial)
    {
        // Listing runs before opening so the error can tell an absent adapter from one held by
        // another program; only free adapters are returned, so a busy one never reaches FT_OpenEx.
        var adapters = List(out var fehler, out var belegt);
        if (adapters.Count == 0)
            throw new InvalidOperationException(
                fehler ?? (belegt > 0 ? "The USB DMX adapter is in use by another program. Is DaldeTix open twice?" : "No USB DMX adapter found. Is it plugged in?"));

        // An empty or blank serial takes the first free adapter in the driver's order; otherwise
        // the match ignores case, and an unknown serial throws instead of falling back.
        var adapter = string.IsNullOrWhiteSpace(serial)
            ? adapters[0]
            : adapters.FirstOrDefault(g => string.Equals(g.Serial, serial, StringComparison.OrdinalIgnoreCase))
              ?? throw new InvalidOperationException($"USB DMX adapter {serial} not found. Is it plugged in?");

        // The serial is kept as the driver reports it, not as passed in, so Describe and Serial
        // show the driver's spelling.
        _seriennummer = adapter.Serial;

        // Each setup step throws an IOException through Pruefe on a non-zero status. A failure
        // after open closes the handle again, because nobody can dispose a sink whose constructor
        // did not finish.
        Pruefe(Ftdi.FT_OpenEx(adapter.Serial, Ftdi.OpenBySerialNumber, out _griff), "open");
        try
        {
            Pruefe(Ftdi.FT_ResetDevice(_griff), "reset");
            Pruefe(Ftdi.FT_SetBaudRate(_griff, 57600), "set baud rate");
            Pruefe(Ftdi.FT_SetDataCharacteristics(_griff, Ftdi.Bits8, Ftdi.StopBits1, Ftdi.ParityNone), "set data format");
            Pruefe(Ftdi.FT_SetFlowControl(_griff, Ftdi.NoFlowControl, 0, 0), "set flow control");
            // Read and write timeouts are 500 ms, so a stalled adapter makes FT_Write return short
            // rather than block; Send then throws on the short count.
            Pruefe(Ftdi.FT_SetTimeouts(_griff, 500, 500), "set timeouts");
            // Purging both directions drops anything queued before this session, so the first frame
            // starts on a clean buffer.
            Pruefe(Ftdi.FT_Purge(_griff, Ftdi.PurgeRxTx), "purge");
        }
        catch (IOException) { Dispose(); throw; }
    }

    public string Describe() => $"USB adapter {_seriennummer}";

    /// <summary>The FTDI serial number this adapter is addressed by.</summary>
    public string Serial => _seriennummer;

    /// <summary>The driver's description of an adapter seen by <see cref="List(out string?, out int)"/>, with the
    /// serial number in parentheses; just the serial number when no description is known.</summary>
    public static string LabelOf(string serial)
        => Bekannt.TryGetValue(serial ?? string.Empty, out var label) && !string.IsNullOrWhiteSpace(label)
            ? $"{label} ({serial})"
            : serial ?? string.Empty;

    /// <summary>
    /// Filled only by List, so LabelOf knows a description only for adapters seen free in some
    /// earlier listing; keys ignore case, matching the serial lookup.
    /// </summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Bekannt
        = new(StringComparer.OrdinalIgnoreCase);

    /// <inheritdoc/>
    public int FrameLength(int usedChannels) => Math.Clamp(Math.Max(Mindestkanaele, usedChannels), Mindestkanaele, DmxUniverse.Channels);

    // --- the framing, testable without hardware ---

    /// <summary>Wraps a DMX frame in the Pro's message: label, code, length, start code 0, then the channels,
    /// the end label. Returns the length.</summary>
    internal static int Nachricht(ReadOnlySpan<byte> frame, byte[] ziel)
    {
        // A frame shorter than 24 channels is padded with zeros to 24, and a longer one is cut at
        // the universe size; for example, 10 channels give n = 24 and 300 give n = 300.
        var n = Math.Clamp(frame.Length, Mindestkanaele, DmxUniverse.Channels);
        // The length field counts the start code, so n = 24 writes 25 as 0x19, 0x00, low byte
        // first.
        var laenge = n + 1;                              // the start code counts as well, as part of the packet
        ziel[0] = Anfang; ziel[1] = DmxSenden;
        ziel[2] = (byte)(laenge & 0xFF); ziel[3] = (byte)(laenge >> 8);
        ziel[4] = 0;
        // Clearing before the copy makes the padding channels zero instead of leftovers from the
        // previous frame in the reused buffer.
        ziel.AsSpan(5, n).Clear();
        // unused channels are all-off
        frame.Slice(0, Math.Min(frame.Length, n)).CopyTo(ziel.AsSpan(5));
        // Total length is 5 header bytes, n channels and the end label; for n = 24 that is 30
        // bytes.
        ziel[5 + n] = Ende;
        return 5 + n + 1;
    }

    /// <summary>
    /// Six bytes of framing plus a full universe is the largest message Nachricht can write. The
    /// buffer is shared by every Send, so calls must not overlap.
    /// </summary>
    private readonly byte[] _nachricht = new byte[6 + DmxUniverse.Channels];

    public void Send(ReadOnlySpan<byte> frame)
    {
        var laenge = Nachricht(frame, _nachricht);
        Pruefe(Ftdi.FT_Write(_griff, _nachricht, (uint)laenge, out var geschrieben), "write");
        // A short write would leave the adapter holding half a message, so it is an error rather
        // than a silent partial frame.
        if (geschrieben != laenge)
            throw new IOException("The USB adapter did not take the whole frame.");
    }

    public void Dispose()
    {
        // Zeroing the handle makes a second Dispose a no-op; the close status is ignored.
        if (_griff != IntPtr.Zero) { Ftdi.FT_Close(_griff); _griff = IntPtr.Zero; }
    }

    private static void Pruefe(uint status, string was)
    {
        if (status != Ftdi.Ok)
            throw new IOException($"USB adapter: could not {was} (FTDI status {status}).");
    }

    /// <summary>An attached adapter: its FTDI serial number and the driver's description.</summary>
    public sealed record Adapter(string Serial, string Description)
    {
        /// <summary>Description and serial number, or just the serial number when there is no description.</summary>
        public string Label => string.IsNullOrWhiteSpace(Description) ? Serial : $"{Description} ({Serial})";
    }

    public static IReadOnlyList<Adapter> List() => List(out _);

    public static IReadOnlyList<Adapter> List(out string? fehler) => List(out fehler, out _);

    /// <summary>The free adapters the driver reports, in its own order. Adapters opened by another program are
    /// only counted in <paramref name="belegt"/>; <paramref name="fehler"/> says why the driver could not be used.</summary>
    public static IReadOnlyList<Adapter> List(out string? fehler, out int belegt)
    {
        fehler = null; belegt = 0;
        var result = new List<Adapter>();
        // The check comes first, so ftd2xx.dll is never loaded on other systems, and the caller
        // gets a reason instead of an exception.
        if (!OperatingSystem.IsWindows()) { fehler = "USB DMX needs Windows."; return result; }
        try
        {
            // If the driver fails to build its list, an empty result is returned with fehler still
            // null, so the constructor reports it as "not found".
            if (Ftdi.FT_CreateDeviceInfoList(out var anzahl) != Ftdi.Ok) return result;
            for (uint i = 0; i < anzahl; i++)
            {
                // These sizes follow the D2XX buffers for serial and description, which the driver
                // fills as NUL-terminated ASCII.
                var serial = new byte[16]; var description = new byte[64];
                if (Ftdi.FT_GetDeviceInfoDetail(i, out var flags, out _, out _, out _, serial, description, out _) != Ftdi.Ok)
                    continue;
                // An adapter flagged open is counted but not listed, so the count tells "busy"
                // apart from "absent".
                if ((flags & Ftdi.FlagOpen) != 0)
                {
                    belegt++;                            // <- in use by another program
                    continue;
                }
                var nummer = Text(serial);
                // Entries with no readable serial are dropped, because they could not be opened by
                // serial number.
                if (!string.IsNullOrWhiteSpace(nummer))
                {
                    result.Add(new Adapter(nummer, Text(description)));
                    Bekannt[nummer] = Text(description);
                }
            }
        }
        catch (DllNotFoundException) { fehler = "The FTDI driver (ftd2xx.dll) is not installed."; }
        catch (EntryPointNotFoundException) { fehler = "The FTDI driver (ftd2xx.dll) is too old."; }
        return result;
    }

    private static string Text(byte[] roh)
    {
        // Text stops at the first NUL; with no NUL the whole buffer is read.
        var ende = Array.IndexOf(roh, (byte)0);
        return Encoding.ASCII.GetString(roh, 0, ende < 0 ? roh.Length : ende).Trim();
    }

    /// <summary>The calls into the FTDI D2XX driver.</summary>
    private static class Ftdi
    {
        private const string Dll = "ftd2xx.dll";
        public const uint Ok = 0;
        public const uint FlagOpen = 1;
        public const uint OpenBySerialNumber = 1;
        public const byte Bits8 = 8;
        public const byte StopBits1 = 0;
        public const byte ParityNone = 0;
        public const ushort NoFlowControl = 0;
        public const uint PurgeRxTx = 3;

        [DllImport(Dll)] public static extern uint FT_CreateDeviceInfoList(out uint count);

        [DllImport(Dll)]
        public static extern uint FT_GetDeviceInfoDetail(uint index, out uint flags, out uint type, out uint id,
            out uint locId, byte[] serial, byte[] description, out nint handle);
        [DllImport(Dll, CharSet = CharSet.Ansi)] public static extern uint FT_OpenEx(string serial, uint flags, out nint handle);
        [DllImport(Dll)] public static extern uint FT_Close(nint handle);
        [DllImport(Dll)] public static extern uint FT_ResetDevice(nint handle);
        [DllImport(Dll)] public static extern uint FT_SetBaudRate(nint handle, uint baud);
        [DllImport(Dll)] public static extern uint FT_SetDataCharacteristics(nint handle, byte bits, byte stopBits, byte parity);
        [DllImport(Dll)] public static extern uint FT_SetFlowControl(nint handle, ushort flow, byte xon, byte xoff);
        [DllImport(Dll)] public static extern uint FT_SetTimeouts(nint handle, uint readMs, uint writeMs);
        [DllImport(Dll)] public static extern uint FT_Purge(nint handle, uint mask);
        [DllImport(Dll)] public static extern uint FT_Write(nint handle, byte[] buffer, uint length, out uint written);
    }
}
