using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;

namespace DaldeTix.Display;

public sealed partial class DisplayEngine
{
    /// <summary>
    /// One viewer's WebSocket: the handshake, then its configuration and the remembered picture,
    /// then its messages until it closes, goes silent for <see cref="IdleTimeout"/> or is closed.
    /// </summary>
    private async Task RunWebSocketAsync(Stream stream, DisplayHttp.Request request, DisplayDevice device, string address,
        CancellationToken serverCt)
    {
        var accept = Convert.ToBase64String(SHA1.HashData(
            Encoding.ASCII.GetBytes(request.Header("Sec-WebSocket-Key") + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\n"
            + $"Connection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n"), serverCt);
        await stream.FlushAsync(serverCt);

        using var socket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true });
        var client = new Client(device.Key, socket, Interlocked.Increment(ref _nextId), address);
        _clients[client.Id] = client;
        // A display that is connected again is warned about again once it is gone.
        lock (_gate) _warned.Remove(device.Name);
        var writer = Task.Run(client.WriteLoopAsync);

        IReadOnlyDictionary<string, string> state;
        lock (_gate) state = _state;
        client.Enqueue(Json(w =>
        {
            w.WriteString("type", "config");
            w.WriteString("display", device.Name);
            WriteUrl(w, "start", StartUrl(device));
            WriteValues(w, state);
        }));
        if (_visual.TryGetValue(device.Key, out var picture)) client.Enqueue(picture);

        using var ended = CancellationTokenSource.CreateLinkedTokenSource(serverCt, client.Token);
        var buffer = new byte[MaxMessageBytes];
        var status = WebSocketCloseStatus.NormalClosure;
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                // A viewer that sends nothing, not even a ping, for this long is dropped.
                using var idle = CancellationTokenSource.CreateLinkedTokenSource(ended.Token);
                idle.CancelAfter(IdleTimeout);

                var length = 0;
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), idle.Token);
                    length += result.Count;
                } while (!result.EndOfMessage && length < buffer.Length && result.MessageType != WebSocketMessageType.Close);

                if (result.MessageType == WebSocketMessageType.Close) break;
                // A message that does not fit the buffer ends the connection.
                if (!result.EndOfMessage) { status = WebSocketCloseStatus.MessageTooBig; break; }
                if (result.MessageType == WebSocketMessageType.Text)
                    HandleMessage(device, client, Encoding.UTF8.GetString(buffer, 0, length));
            }
        }
        catch (Exception ex) when (ex is OperationCanceledException or WebSocketException or IOException) { }
        finally
        {
            client.Close();
            await writer;
            _clients.TryRemove(client.Id, out _);
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        // The close is answered, so the browser sees a clean end; the connection closes after it.
        if (socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
        {
            using var closing = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            try { await socket.CloseOutputAsync(status, null, closing.Token); }
            catch (Exception ex) when (ex is OperationCanceledException or WebSocketException or IOException) { }
        }
    }
}
