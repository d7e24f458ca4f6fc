using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace DaldeTix.Transport.Devices;

/// <summary>Die Rolle, unter der sich eine WebSocket-Verbindung meldet.</summary>
public enum DevicePath
{
    /// <summary><c>/client/&lt;Seriennummer&gt;</c> - der Master selbst.</summary>
    Client,

    /// <summary><c>/controller/&lt;Seriennummer&gt;</c> - ein Steuerkanal zu einem Master.</summary>
    Controller
}

/// <summary>
/// Der HTTP-Teil einer WebSocket-Verbindung (RFC 6455): Anfrage lesen, Pfad pruefen,
/// annehmen oder ablehnen. Danach uebernimmt <see cref="System.Net.WebSockets.WebSocket"/>.
/// </summary>
public static class WebSocketHandshake
{
    private const int MaxRequestBytes = 8192;
    private const string AcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

    /// <summary>Eine gelesene Anfrage: Pfad samt Query und die Kopfzeilen.</summary>
    public sealed record Request(string Path, IReadOnlyDictionary<string, string> Headers);

    /// <summary>Liest die Anfrage bis zur Leerzeile - byteweise, damit kein Frame mitgelesen wird.</summary>
    public static async Task<Request> ReadRequestAsync(Stream stream, CancellationToken ct)
    {
        var bytes = new List<byte>();
        var one = new byte[1];
        while (bytes.Count < 4 || bytes[^4] != '\r' || bytes[^3] != '\n' || bytes[^2] != '\r' || bytes[^1] != '\n')
        {
            if (bytes.Count >= MaxRequestBytes) throw new InvalidDataException("Anfrage zu lang.");
            if (await stream.ReadAsync(one, ct) == 0) throw new InvalidDataException("Verbindung vor Ende der Anfrage geschlossen.");
            bytes.Add(one[0]);
        }

        var lines = Encoding.ASCII.GetString([.. bytes]).Split("\r\n");
        var parts = lines[0].Split(' ');
        if (parts.Length < 3 || parts[0] != "GET") throw new InvalidDataException($"Keine WebSocket-Anfrage: {lines[0]}");

        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var line in lines.Skip(1))
        {
            var colon = line.IndexOf(':');
            if (colon > 0) headers[line[..colon].Trim()] = line[(colon + 1)..].Trim();
        }
        return new Request(parts[1], headers);
    }

    /// <summary>Ob der Pfad einer der beiden bekannten ist.</summary>
    public static bool IsPathAllowed(string path)
    {
        var bare = BarePath(path);
        return bare.StartsWith("/client/", StringComparison.Ordinal)
               || bare.StartsWith("/controller/", StringComparison.Ordinal);
    }

    /// <summary>Rolle und Seriennummer aus <c>/client/&lt;id&gt;</c> oder <c>/controller/&lt;id&gt;</c>.</summary>
    public static bool TryGetDeviceId(string path, out DevicePath role, out string id)
    {
        var segments = BarePath(path).Split('/');
        role = default;
        id = segments.Length == 3 ? Uri.UnescapeDataString(segments[2]) : "";
        if (segments.Length != 3 || segments[0].Length != 0 || id.Length == 0) return false;
        switch (segments[1])
        {
            case "client": role = DevicePath.Client; return true;
            case "controller": role = DevicePath.Controller; return true;
            default: return false;
        }
    }

    /// <summary>Die Query des Pfads (leer, wenn er keine hat).</summary>
    public static NameValueCollection Query(string path)
    {
        var question = path.IndexOf('?');
        return HttpUtility.ParseQueryString(question < 0 ? "" : path[(question + 1)..]);
    }

    /// <summary>Lehnt ab und schliesst die Verbindung.</summary>
    public static async Task RejectAsync(Stream stream, int status, string reason, CancellationToken ct)
    {
        try
        {
            await stream.WriteAsync(Encoding.ASCII.GetBytes(
                $"HTTP/1.1 {status} {reason}\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"), ct);
        }
        finally
        {
            await stream.DisposeAsync();
        }
    }

    /// <summary>Nimmt die Verbindung an (101 Switching Protocols).</summary>
    public static async Task AcceptAsync(Stream stream, Request request, CancellationToken ct)
    {
        if (!request.Headers.TryGetValue("Sec-WebSocket-Key", out var key) || key.Length == 0)
            throw new InvalidDataException("Sec-WebSocket-Key fehlt.");
        var accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + AcceptGuid)));
        await stream.WriteAsync(Encoding.ASCII.GetBytes(
            "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n" +
            $"Sec-WebSocket-Accept: {accept}\r\n\r\n"), ct);
    }

    /// <summary>Der Pfad ohne seine Query.</summary>
    public static string BarePath(string path)
    {
        var question = path.IndexOf('?');
        return question < 0 ? path : path[..question];
    }
}
