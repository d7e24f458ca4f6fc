// A stand-in for an I/O device master - not the real thing. See StubMaster.
// Usage: DeviceMaster <serial> <type: Digital|Dc|Motor|Rfid|Sensor|Servo|Multi> [udpPort=12095] [hostWebSocketPort=12095]
// Listens on 127.0.0.1 only; DaldeTix finds it with its discovery broadcast pointed at 127.0.0.1.
// Keys: "i <port> <0|1>" reports an input, "r <port> [hex tag]" lays a tag on (or takes it off), empty line ends.
using DaldeTix.Transport.Devices;
using DeviceMasterStub;

var serial = args.Length > 0 ? args[0] : "DM-0001";
var type = args.Length > 1 ? Enum.Parse<DeviceType>(args[1], ignoreCase: true) : DeviceType.Digital;
var udpPort = args.Length > 2 ? int.Parse(args[2]) : 12095;

await using var master = new StubMaster(serial, type, udpPort: udpPort);
if (args.Length > 3) master.HostWebSocketPort = int.Parse(args[3]);
master.Start();
Console.WriteLine($"Stand-in {DeviceTypes.DisplayName(type)} {serial} on udp://127.0.0.1:{master.UdpPort} - empty line ends it.");

while (Console.ReadLine() is { Length: > 0 } line)
{
    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        if (parts is ["i", var port, var state]) await master.SendInputAsync(int.Parse(port), state == "1");
        else if (parts is ["r", var rport, ..]) await master.SendRfidAsync(int.Parse(rport), parts.Length > 2 ? Convert.FromHexString(parts[2]) : null);
        Console.WriteLine($"outputs: {string.Join(" ", master.Outputs.OrderBy(o => o.Key).Select(o => $"{o.Key}={(o.Value ? 1 : 0)}"))}"
                          + $"  levels: {string.Join(" ", master.Levels.OrderBy(l => l.Key).Select(l => $"{l.Key}={l.Value:0.##}"))}");
    }
    catch (Exception ex) when (ex is FormatException or InvalidOperationException)
    {
        Console.WriteLine(ex.Message);
    }
}
