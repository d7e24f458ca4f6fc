namespace DaldeTix.Transport.Devices;

/// <summary>
/// Names and ports of each board type. The ports are numbered from 1, as the masters
/// number them on the wire: Digital 16, DC 8, Motor 4, RFID 4, Sensor 8, Servo 8, Multi
/// see <see cref="MultiPortLayout"/>. Media and custom devices have no ports.
/// </summary>
public static class DeviceTypes
{
    /// <summary>The name the user interface and the log show for a type.</summary>
    public static string DisplayName(DeviceType type) => type switch
    {
        DeviceType.Digital => "Digital Master",
        DeviceType.Dc => "DC Master",
        DeviceType.Motor => "Motor Master",
        DeviceType.Rfid => "RFID Master",
        DeviceType.Sensor => "Sensor Master",
        DeviceType.Servo => "Servo Master",
        DeviceType.Multi => "Multi Master",
        DeviceType.Media => "Media device",
        _ => "Custom device"
    };

    /// <summary>All ports of a type, ascending.</summary>
    public static IReadOnlyList<int> Ports(DeviceType type) => type switch
    {
        DeviceType.Digital => Range(16),
        DeviceType.Dc => Range(8),
        DeviceType.Motor => Range(4),
        DeviceType.Rfid => Range(4),
        DeviceType.Sensor => Range(8),
        DeviceType.Servo => Range(8),
        DeviceType.Multi => [.. MultiPortLayout.Digital, .. MultiPortLayout.Dc, .. MultiPortLayout.Sensor],
        _ => []
    };

    /// <summary>The name of a port in the port picker: "Port 3", on the multi master "DC 2".</summary>
    public static string PortLabel(DeviceType type, int port) => type switch
    {
        DeviceType.Multi when MultiPortLayout.IsDigital(port) => $"Digital {port - MultiPortLayout.Digital[0] + 1}",
        DeviceType.Multi when MultiPortLayout.IsDc(port) => $"DC {port - MultiPortLayout.Dc[0] + 1}",
        DeviceType.Multi when MultiPortLayout.IsSensor(port) => $"Sensor {port - MultiPortLayout.Sensor[0] + 1}",
        _ => $"Port {port}"
    };

    private static int[] Range(int count) => [.. Enumerable.Range(1, count)];
}
