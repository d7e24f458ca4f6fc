namespace DaldeTix.Transport.Devices;

/// <summary>
/// The ports of the multi master, one number space for its three parts: digital
/// ports 1-8, DC outputs 9-12, sensor ports 13-16. Each list is ascending and
/// gap-free, as the linked inputs of the digital part need.
/// </summary>
public static class MultiPortLayout
{
    public static IReadOnlyList<int> Digital { get; } = [1, 2, 3, 4, 5, 6, 7, 8];

    public static IReadOnlyList<int> Dc { get; } = [9, 10, 11, 12];

    public static IReadOnlyList<int> Sensor { get; } = [13, 14, 15, 16];

    public static bool IsDigital(int port) => Digital.Contains(port);

    public static bool IsDc(int port) => Dc.Contains(port);

    public static bool IsSensor(int port) => Sensor.Contains(port);
}
