/*
 * Speaks a minimal form of HTTP/1.1 over a raw stream. ReadRequestAsync parses the request line
 * and headers into a Request and keeps any bytes it read past the header in Rest. ReadBodyAsync
 * starts from those bytes and reads on until it has the declared Content-Length. RespondAsync,
 * ServeFileAsync and RedirectAsync write the reply, and each one sends Connection: close, so a
 * connection carries one request and one reply. Both reads consume the same stream, so a caller
 * must read the request, then the body, and only then respond.
 */
using System.Text;

namespace DaldeTix.Display;

/// <summary>
/// The little HTTP the display server speaks: one request per connection, answered and closed.
/// </summary>
internal static class DisplayHttp
{
    /// <summary>
    /// Caps the request line and all headers together. If a client's header block does not end
    /// within this many bytes, it gets no Request.
    /// </summary>
    private const int MaxHeaderBytes = 16384;

    /// <summary>
    /// One request. The path has no query and each of its segments is percent-decoded; Rest holds
    /// the bytes read past the header, the start of the body.
    /// </summary>
    public sealed record Request(string Method, string Path, IReadOnlyDictionary<string, string> Headers, byte[] Rest)
    {
        /// <summary>
        /// The lookup ignores case because ReadRequestAsync builds the dictionary with
        /// OrdinalIgnoreCase, so Header("upgrade") finds "Upgrade". An absent header gives null.
        /// </summary>
        public string? Header(string name) => Headers.TryGetValue(name, out var value) ? value : null;

        /// <summary>
        /// Connection is matched with Contains because it may be a list such as "keep-alive,
        /// Upgrade". Upgrade must equal websocket apart from case, and a missing or empty key rules
        /// the request out.
        /// </summary>
        public bool IsWebSocketUpgrade => Method == "GET"
            && string.Equals(Header("Upgrade"), "websocket", StringComparison.OrdinalIgnoreCase)
            && (Header("Connection") ?? string.Empty).Contains("upgrade", StringComparison.OrdinalIgnoreCase)
            && !string.IsNullOrEmpty(Header("Sec-WebSocket-Key"));
    }

    /// <summary>Reads the request line and headers; null when the connection sends none or a broken one.</summary>
    public static async Task<Request?> ReadRequestAsync(Stream stream, CancellationToken ct)
    {
        var buffer = new byte[MaxHeaderBytes];
        var length = 0;
        var end = -1;
        // Each pass appends to the buffer and searches everything read so far, so a terminator
        // that is split across two reads is still found.
        while (end < 0)
        {
            // The buffer is full and still holds no blank line.
            if (length == buffer.Length) return null;
            var read = await stream.ReadAsync(buffer.AsMemory(length), ct);
            // Zero bytes means the peer closed the connection before the header was complete.
            if (read == 0) return null;
            length += read;
            end = buffer.AsSpan(0, length).IndexOf("\r\n\r\n"u8);
        }

        // end points at the first CR of the blank line, so the decoded text stops before it.
        var lines = Encoding.ASCII.GetString(buffer, 0, end).Split("\r\n");
        var first = lines[0].Split(' ');
        // "GET /a%20b?x=1 HTTP/1.1" splits into method, target and version. Any other part count,
        // for example from a doubled space, rejects the request.
        if (first.Length != 3 || !first[2].StartsWith("HTTP/", StringComparison.Ordinal)) return null;

        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var line in lines.Skip(1))
        {
            var colon = line.IndexOf(':');
            // The line splits only at the first colon, so "Host: box:8080" keeps "box:8080" as its
            // value. Lines without a name are skipped, and a repeated header keeps its last value.
            if (colon > 0) headers[line[..colon].Trim()] = line[(colon + 1)..].Trim();
        }

        var target = first[1];
        var query = target.IndexOf('?');
        if (query >= 0) target = target[..query];
        // The query is cut off before each segment is decoded, so "/media/a%20b.png?v=2" becomes
        // "/media/a b.png".
        var path = string.Join('/', target.Split('/').Select(Uri.UnescapeDataString));

        // Rest skips the four terminator bytes and holds whatever else arrived in the same reads.
        return new Request(first[0], path, headers, buffer[(end + 4)..length]);
    }

    /// <summary>The body as text; null when it is missing, longer than max or cut short.</summary>
    public static async Task<string?> ReadBodyAsync(Stream stream, Request request, int max, CancellationToken ct)
    {
        // A missing or non-numeric Content-Length fails TryParse, so a body is accepted only when
        // its length is declared. A length of zero yields an empty string.
        if (!int.TryParse(request.Header("Content-Length"), out var length) || length < 0 || length > max) return null;
        var body = new byte[length];
        // Rest may hold fewer or more bytes than the body. With Content-Length 10 and 4 bytes in
        // Rest, those 4 are copied and the loop reads the other 6.
        var have = Math.Min(length, request.Rest.Length);
        request.Rest.AsSpan(0, have).CopyTo(body);
        while (have < length)
        {
            var read = await stream.ReadAsync(body.AsMemory(have), ct);
            if (read == 0) return null;
            have += read;
        }
        return Encoding.UTF8.GetString(body);
    }

    /// <summary>
    /// When head is true, the headers still announce the full text length but no body follows.
    /// </summary>
    public static Task RespondTextAsync(Stream stream, int status, string reason, string text, bool head, CancellationToken ct)
        => RespondAsync(stream, status, reason, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text), null, head, ct);

    public static Task RespondJsonAsync(Stream stream, string json, CancellationToken ct)
        => RespondAsync(stream, 200, "OK", "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json), null, false, ct);

    public static async Task RespondAsync(Stream stream, int status, string reason, string contentType, byte[] body,
        string? cache, bool head, CancellationToken ct)
    {
        await WriteHeaderAsync(stream, status, reason, contentType, body.Length, cache, null, ct);
        if (!head) await stream.WriteAsync(body, ct);
        await stream.FlushAsync(ct);
    }

    /// <summary>Sends the browser on to another address in this server.</summary>
    public static async Task RedirectAsync(Stream stream, string location, CancellationToken ct)
    {
        // The location passes through DisplayEngine.EscapePath before it goes into the header.
        var header = $"HTTP/1.1 301 Moved Permanently\r\nLocation: {DisplayEngine.EscapePath(location)}\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
        await stream.WriteAsync(Encoding.ASCII.GetBytes(header), ct);
        await stream.FlushAsync(ct);
    }

    /// <summary>
    /// A file, its type by its extension. With a download name the browser saves it under that
    /// name instead of showing it.
    /// </summary>
    public static async Task ServeFileAsync(Stream stream, Request request, string path, string? cache,
        CancellationToken ct, string? downloadName = null)
    {
        // FileShare.ReadWrite lets the file be served while another handle has it open for
        // writing. Content-Length comes from file.Length before the copy starts.
        await using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 65536, useAsync: true);
        var disposition = downloadName is null ? null : $"attachment; filename=\"{downloadName}\"";
        await WriteHeaderAsync(stream, 200, "OK", MimeTypeOf(path), file.Length, cache, disposition, ct);
        // This method takes HEAD from the request itself, while RespondAsync takes it as a flag.
        if (request.Method != "HEAD") await file.CopyToAsync(stream, ct);
        await stream.FlushAsync(ct);
    }

    private static async Task WriteHeaderAsync(Stream stream, int status, string reason, string contentType, long length,
        string? cache, string? disposition, CancellationToken ct)
    {
        // A null cache falls back to no-cache.
        var header = new StringBuilder()
            .Append($"HTTP/1.1 {status} {reason}\r\n")
            .Append($"Content-Type: {contentType}\r\n")
            .Append($"Content-Length: {length}\r\n")
            .Append($"Cache-Control: {cache ?? "no-cache"}\r\n");
        if (disposition is not null) header.Append($"Content-Disposition: {disposition}\r\n");
        header.Append("Connection: close\r\n\r\n");
        await stream.WriteAsync(Encoding.UTF8.GetBytes(header.ToString()), ct);
    }

    /// <summary>
    /// The extension is lower-cased first, so "Poster.PNG" maps to image/png. No extension, or an
    /// unlisted one, gives application/octet-stream.
    /// </summary>
    public static string MimeTypeOf(string name) => Path.GetExtension(name).ToLowerInvariant() switch
    {
        ".html" or ".htm" => "text/html; charset=utf-8",
        ".js" => "text/javascript; charset=utf-8",
        ".css" => "text/css; charset=utf-8",
        ".json" => "application/json; charset=utf-8",
        ".txt" => "text/plain; charset=utf-8",
        ".svg" => "image/svg+xml",
        ".png" => "image/png",
        ".jpg" or ".jpeg" => "image/jpeg",
        ".gif" => "image/gif",
        ".webp" => "image/webp",
        ".mp4" or ".m4v" => "video/mp4",
        ".webm" => "video/webm",
        ".mov" => "video/quicktime",
        ".mp3" => "audio/mpeg",
        ".wav" => "audio/wav",
        ".ogg" => "audio/ogg",
        ".m4a" => "audio/mp4",
        ".woff2" => "font/woff2",
        ".apk" => "application/vnd.android.package-archive",
        _ => "application/octet-stream",
    };
}
