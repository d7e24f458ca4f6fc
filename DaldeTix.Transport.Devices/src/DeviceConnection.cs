/*
 * Wraps the WebSocket of one master that has signed on. Outgoing protobuf or text messages go out
 * one whole message at a time, under a single send lock. Once StartReceiving is called, a
 * background loop joins incoming frames into whole messages and parses binary ones as
 * ToHostMessage. Each reported input or RFID update is raised as an event. When the loop ends, or
 * anyone calls DisposeAsync, the connection closes exactly once and raises Closed.
 */
using System.Net.WebSockets;
using System.Text;
using DaldeTix.Core.Rules;
using Google.Protobuf;
using DaldeTix.Transport.Devices.Protocol;

namespace DaldeTix.Transport.Devices;

/// <summary>Ein Eingang eines Masters hat gemeldet.</summary>
public sealed record PortInput(int Port, bool State);

/// <summary>Ein RFID-Leser hat gemeldet: die Tag-Id (hex), null, wenn kein Tag mehr aufliegt.</summary>
public sealed record RfidInput(int Port, string? TagId);

/// <summary>
/// Die WebSocket-Verbindung eines angemeldeten Masters: sendet <see cref="FromHostMessage"/>,
/// liest <see cref="ToHostMessage"/> und meldet daraus Eingaenge und RFID-Tags.
/// Wird genau einmal geschlossen.
/// </summary>
public sealed class DeviceConnection : IAsyncDisposable
{
    private readonly WebSocket _socket;
    private readonly IMessageLog _log;
    private readonly SemaphoreSlim _send = new(1, 1);
    private readonly CancellationTokenSource _cts = new();
    /// <summary>
    /// 0 while open and 1 from the first DisposeAsync on. It is read with Volatile and set with
    /// Interlocked, so racing callers see one close.
    /// </summary>
    private int _closed;

    public DeviceConnection(WebSocket socket, DiscoveredDevice master, IMessageLog log)
    {
        _socket = socket;
        Master = master;
        _log = log;
    }

    public DiscoveredDevice Master { get; }

    public string Serial => Master.Serial;

    /// <summary>
    /// Both conditions must hold: after DisposeAsync this is false even if the socket has not
    /// changed state yet.
    /// </summary>
    public bool IsOpen => Volatile.Read(ref _closed) == 0 && _socket.State == WebSocketState.Open;

    /// <summary>Ein digitaler oder Sensor-Eingang hat gemeldet.</summary>
    public event EventHandler<PortInput>? InputChanged;

    /// <summary>Ein RFID-Leser hat gemeldet.</summary>
    public event EventHandler<RfidInput>? RfidChanged;

    /// <summary>Die Verbindung ist beendet (genau einmal).</summary>
    public event EventHandler? Closed;

    public Task SendAsync(FromHostMessage message, CancellationToken ct = default) =>
        SendAsync(message.ToByteArray(), WebSocketMessageType.Binary, ct);

    public Task SendTextAsync(string text, CancellationToken ct = default) =>
        SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, ct);

    /// <summary>Die LED-Anzeige des Masters ein- oder ausschalten.</summary>
    public Task ShowIndicatorAsync(bool show) => SendAsync(DeviceMessages.Indicator(show));

    private async Task SendAsync(byte[] bytes, WebSocketMessageType type, CancellationToken ct)
    {
        // Ein WebSocket erlaubt nur ein Senden zur Zeit; Ausgaenge kommen von mehreren Threads.
        await _send.WaitAsync(ct);
        try
        {
            // endOfMessage is true, so each call sends one complete WebSocket message.
            await _socket.SendAsync(bytes, type, true, ct);
        }
        finally
        {
            _send.Release();
        }
    }

    /// <summary>Beginnt das Lesen der Meldungen; endet es, wird die Verbindung geschlossen.</summary>
    public void StartReceiving() => _ = Task.Run(ReceiveLoopAsync);

    private async Task ReceiveLoopAsync()
    {
        // Messages longer than 4096 bytes arrive over several receives and are appended to the
        // stream until EndOfMessage.
        var buffer = new byte[4096];
        using var message = new MemoryStream();
        try
        {
            while (_socket.State == WebSocketState.Open)
            {
                var result = await _socket.ReceiveAsync(buffer, _cts.Token);
                // A close frame ends the loop without touching the partly joined message.
                if (result.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;

                // Text messages are read to their end but not decoded.
                if (result.MessageType == WebSocketMessageType.Binary)
                    Decode(ToHostMessage.Parser.ParseFrom(message.ToArray()));
                // The stream is reset after every complete message, whether binary or text, so the
                // next one starts empty.
                message.SetLength(0);
            }
        }
        catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or IOException
                                       or ObjectDisposedException or InvalidProtocolBufferException)
        {
            // Only unparsable messages are logged; socket errors and cancellation are treated as a
            // normal end of the connection.
            if (ex is InvalidProtocolBufferException)
                _log.Write($"Geraet {Serial}: unlesbare Meldung ({ex.Message})");
        }
        // Closing here is what raises Closed once the peer or the socket ends the connection.
        await DisposeAsync();
    }

    private void Decode(ToHostMessage message)
    {
        // Each update list may be absent, which gives an empty loop. One message can carry several
        // lists, and their events fire in this order.
        foreach (var u in message.DigitalMasterUpdate?.Updates ?? [])
            InputChanged?.Invoke(this, new PortInput((int)u.Port, u.State));
        foreach (var u in message.SensorMasterInputsUpdate?.Updates ?? [])
            InputChanged?.Invoke(this, new PortInput((int)u.Port, u.State));
        foreach (var u in message.MultiMasterDigitalInputsUpdate?.Updates ?? [])
            InputChanged?.Invoke(this, new PortInput((int)u.Port, u.State));
        foreach (var u in message.MultiMasterSensorInputsUpdate?.Updates ?? [])
            InputChanged?.Invoke(this, new PortInput((int)u.Port, u.State));
        // The tag bytes become upper-case hex, for example 0x04, 0xA1 gives "04A1". A reader
        // reporting no tag gives null.
        foreach (var u in message.RfidMasterUpdate?.Updates ?? [])
            RfidChanged?.Invoke(this, new RfidInput((int)u.Port,
                u.RfidTagPresent ? Convert.ToHexString(u.RfidTagId.Span) : null));
    }

    public async ValueTask DisposeAsync()
    {
        // Every later caller returns here at once, so Closed fires only once.
        if (Interlocked.Exchange(ref _closed, 1) != 0) return;

        // Hoeflich schliessen, wenn die Gegenseite noch da ist; sonst kurzerhand abbrechen.
        if (_socket.State is WebSocketState.Open or WebSocketState.CloseReceived
            && await _send.WaitAsync(TimeSpan.FromSeconds(1)))
        {
            try
            {
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, timeout.Token);
            }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or IOException)
            {
            }
            finally
            {
                _send.Release();
            }
        }
        // Cancelling wakes a ReceiveAsync that is still waiting, so the loop ends after the socket
        // is disposed.
        _cts.Cancel();
        _socket.Dispose();
        Closed?.Invoke(this, EventArgs.Empty);
    }
}
