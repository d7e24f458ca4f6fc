// A stand-in for an I/O device master - not the real thing, and no rebuild of its firmware.
// It listens for the host's discovery on UDP (loopback by default), answers "hello" with
// "hello/<serial>?type=<type>&firmware=<version>", connects its WebSocket to
// ws://<host>:<HostWebSocketPort>/client/<serial>?type=..&firmware=.. when the host sends
// "client/<serial>", applies the config and output messages it receives to its ports, and
// sends input and RFID reports (the inputs it holds once after connecting, like the firmware).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using DaldeTix.Transport.Devices;
using DaldeTix.Transport.Devices.Protocol;
using Google.Protobuf;

namespace DeviceMasterStub;

public sealed class StubMaster : IAsyncDisposable
{
    private readonly UdpClient _udp;
    private readonly CancellationTokenSource _cts = new();
    private readonly SemaphoreSlim _send = new(1, 1);
    private ClientWebSocket? _socket;
    private int _connecting;
    private bool _pushed;

    public StubMaster(string serial, DeviceType type, string firmware = "2.0", IPAddress? address = null, int udpPort = 0)
    {
        Serial = serial;
        Type = type;
        Firmware = firmware;
        _udp = new UdpClient(new IPEndPoint(address ?? IPAddress.Loopback, udpPort));
    }

    public string Serial { get; }
    public DeviceType Type { get; }
    public string Firmware { get; }

    /// <summary>The UDP port the stand-in hears the host's discovery on.</summary>
    public int UdpPort => ((IPEndPoint)_udp.Client.LocalEndPoint!).Port;

    /// <summary>The host's WebSocket port (the host's default unless told otherwise).</summary>
    public int HostWebSocketPort { get; set; } = 12095;

    public bool IsConnected => _socket?.State == WebSocketState.Open;

    /// <summary>Times the host refused the WebSocket.</summary>
    public int Refusals => _refusals;
    private int _refusals;

    /// <summary>Times the WebSocket was accepted.</summary>
    public int Connects => _connects;
    private int _connects;

    /// <summary>The last text message (the host's greeting).</summary>
    public string? Greeting { get; private set; }

    /// <summary>The last config message of each kind, and every message received, in order.</summary>
    public FromHostMessage? Config { get; private set; }
    public ConcurrentQueue<FromHostMessage> Received { get; } = new();

    /// <summary>Output states and levels (0..1) by port, as the host set them.</summary>
    public ConcurrentDictionary<int, bool> Outputs { get; } = new();
    public ConcurrentDictionary<int, float> Levels { get; } = new();
    public bool Indicator { get; private set; }

    /// <summary>Input states the board holds; pushed once after each connect.</summary>
    public ConcurrentDictionary<int, bool> Inputs { get; } = new();

    public void Start() => _ = Task.Run(UdpLoopAsync);

    private async Task UdpLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            UdpReceiveResult received;
            try { received = await _udp.ReceiveAsync(_cts.Token); }
            catch (OperationCanceledException) { return; }
            catch (SocketException) { continue; }
            catch (ObjectDisposedException) { return; }

            var text = Encoding.UTF8.GetString(received.Buffer);
            if (text == "hello")
                await _udp.SendAsync(Encoding.UTF8.GetBytes($"hello/{Serial}?{Query}"), received.RemoteEndPoint, _cts.Token);
            else if (text == "client/" + Serial && !IsConnected && Interlocked.Exchange(ref _connecting, 1) == 0)
                _ = Task.Run(() => ConnectAsync(received.RemoteEndPoint.Address));
        }
    }

    private string Query => $"type={Type}&firmware={Uri.EscapeDataString(Firmware)}";

    /// <summary>Connects to the host's WebSocket, as an invitation does.</summary>
    public async Task ConnectAsync(IPAddress host)
    {
        var socket = new ClientWebSocket();
        try
        {
            await socket.ConnectAsync(new Uri($"ws://{host}:{HostWebSocketPort}/client/{Uri.EscapeDataString(Serial)}?{Query}"), _cts.Token);
            _socket = socket;
            _pushed = false;
            Interlocked.Increment(ref _connects);
            _ = Task.Run(() => ReceiveLoopAsync(socket));
        }
        catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or IOException)
        {
            socket.Dispose();
            if (ex is WebSocketException) Interlocked.Increment(ref _refusals);
        }
        finally
        {
            Volatile.Write(ref _connecting, 0);
        }
    }

    private async Task ReceiveLoopAsync(ClientWebSocket socket)
    {
        var buffer = new byte[4096];
        using var message = new MemoryStream();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(buffer, _cts.Token);
                if (result.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;
                if (result.MessageType == WebSocketMessageType.Text)
                    Greeting = Encoding.UTF8.GetString(message.ToArray());
                else
                    await ApplyAsync(FromHostMessage.Parser.ParseFrom(message.ToArray()));
                message.SetLength(0);
            }
        }
        catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or IOException)
        {
        }
        socket.Dispose();
    }

    private async Task ApplyAsync(FromHostMessage m)
    {
        if (m.DigitalMasterConfig != null || m.DcMasterConfig != null || m.MotorMasterConfig != null || m.RfidMasterConfig != null
            || m.SensorMasterConfig != null || m.ServoMasterConfig != null || m.MultiMasterConfig != null)
            Config = m;
        foreach (var u in m.DigitalMasterOutputsUpdate?.Updates ?? []) Outputs[(int)u.Port] = u.State;
        foreach (var u in m.SensorMasterOutputsUpdate?.Updates ?? []) Outputs[(int)u.Port] = u.State;
        foreach (var u in m.MultiMasterDigitalOutputsUpdate?.Updates ?? []) Outputs[(int)u.Port] = u.State;
        foreach (var u in m.MultiMasterSensorOutputsUpdate?.Updates ?? []) Outputs[(int)u.Port] = u.State;
        foreach (var u in m.DcMasterUpdate?.Updates ?? []) Levels[(int)u.Port] = u.Value;
        foreach (var u in m.MultiMasterDcUpdate?.Updates ?? []) Levels[(int)u.Port] = u.Value;
        if (m.IndicatorUpdate != null) Indicator = m.IndicatorUpdate.IndicatorShow;
        Received.Enqueue(m);

        // The firmware reports its inputs once after it got its config.
        if (Config == m && !_pushed)
        {
            _pushed = true;
            foreach (var (port, state) in Inputs) await SendInputAsync(port, state);
        }
    }

    /// <summary>Reports an input, in the message of the board type.</summary>
    public Task SendInputAsync(int port, bool state)
    {
        Inputs[port] = state;
        var message = new ToHostMessage();
        switch (Type)
        {
            case DeviceType.Sensor:
                message.SensorMasterInputsUpdate = new() { Updates = { new SensorMasterInputsUpdate.Types.SensorMasterChannelState { Port = (uint)port, State = state } } };
                break;
            case DeviceType.Multi when MultiPortLayout.IsSensor(port):
                message.MultiMasterSensorInputsUpdate = new() { Updates = { new MultiMasterSensorInputsUpdate.Types.MultiMasterSensorChannelState { Port = (uint)port, State = state } } };
                break;
            case DeviceType.Multi:
                message.MultiMasterDigitalInputsUpdate = new() { Updates = { new MultiMasterDigitalInputsUpdate.Types.MultiMasterDigitalChannelState { Port = (uint)port, State = state } } };
                break;
            default:
                message.DigitalMasterUpdate = new() { Updates = { new DigitalMasterInputsUpdate.Types.DigitalMasterChannelState { Port = (uint)port, State = state } } };
                break;
        }
        return SendAsync(message);
    }

    /// <summary>Reports an RFID tag laid on (bytes) or taken off (null).</summary>
    public Task SendRfidAsync(int port, byte[]? tag) => SendAsync(new ToHostMessage
    {
        RfidMasterUpdate = new()
        {
            Updates =
            {
                new RFIDMasterUpdate.Types.RFIDMasterPortUpdate
                {
                    Port = (uint)port, RfidTagPresent = tag != null, RfidTagId = ByteString.CopyFrom(tag ?? [])
                }
            }
        }
    });

    private async Task SendAsync(ToHostMessage message)
    {
        var socket = _socket ?? throw new InvalidOperationException("Not connected.");
        await _send.WaitAsync();
        try { await socket.SendAsync(message.ToByteArray(), WebSocketMessageType.Binary, true, _cts.Token); }
        finally { _send.Release(); }
    }

    /// <summary>Drops the connection like a rebooting board: its outputs are gone.</summary>
    public async Task DisconnectAsync()
    {
        var socket = _socket;
        _socket = null;
        Outputs.Clear();
        Levels.Clear();
        Config = null;
        if (socket is { State: WebSocketState.Open })
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            try { await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, timeout.Token); }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException) { }
        }
        socket?.Dispose();
    }

    public async ValueTask DisposeAsync()
    {
        await DisconnectAsync();
        _cts.Cancel();
        _udp.Dispose();
    }
}
