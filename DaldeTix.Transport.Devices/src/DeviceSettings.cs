namespace DaldeTix.Transport.Devices;

/// <summary>
/// A device of the device tab: a named box of one board type and, once a master is put
/// into it, that master's serial.
/// </summary>
public sealed class DeviceSettings
{
    /// <summary>
    /// The sensor thresholds the channel settings do not carry: a fraction of the input
    /// range, with a gap between them so a slow signal does not flutter.
    /// </summary>
    private const float SensorLowThreshold = 0.3f, SensorHighThreshold = 0.7f;

    public string Id { get; set; } = Guid.NewGuid().ToString("N");

    public string Name { get; set; } = "";

    public DeviceType Type { get; set; }

    /// <summary>The serial of the master in the box; empty while there is none.</summary>
    public string Serial { get; set; } = "";

    /// <summary>Place in the device tab, from 1; 0 = not placed yet.</summary>
    public int Order { get; set; }

    public bool HasBox => !string.IsNullOrWhiteSpace(Serial);

    /// <summary>All ports of the device's board type.</summary>
    public IReadOnlyList<int> Ports => DeviceTypes.Ports(Type);

    public DeviceSettings Clone() => (DeviceSettings)MemberwiseClone();

    /// <summary>
    /// The channel kinds a port can take. Motor and servo ports take none: no channel kind
    /// drives them.
    /// </summary>
    public static IReadOnlyList<ChannelKind> KindsFor(DeviceType type, int port)
    {
        if (!DeviceTypes.Ports(type).Contains(port)) return [];
        return type switch
        {
            DeviceType.Digital => [ChannelKind.DigitalInput, ChannelKind.DigitalOutput],
            DeviceType.Dc => [ChannelKind.AnalogOutput, ChannelKind.DigitalOutput],
            DeviceType.Rfid => [ChannelKind.RfidReader],
            DeviceType.Sensor => [ChannelKind.SensorInput, ChannelKind.DigitalOutput],
            DeviceType.Multi when MultiPortLayout.IsDigital(port) => [ChannelKind.DigitalInput, ChannelKind.DigitalOutput],
            DeviceType.Multi when MultiPortLayout.IsDc(port) => [ChannelKind.AnalogOutput, ChannelKind.DigitalOutput],
            DeviceType.Multi when MultiPortLayout.IsSensor(port) => [ChannelKind.SensorInput, ChannelKind.DigitalOutput],
            _ => []
        };
    }

    /// <summary>
    /// The first kind a port can take in one direction - for channels whose file did not
    /// store the kind. A port without such a kind gives the plain digital one, which the
    /// caller then finds not to fit.
    /// </summary>
    public static ChannelKind KindFor(DeviceType type, int port, bool input) =>
        KindsFor(type, port).Where(k => ChannelKinds.IsInput(k) == input)
            .DefaultIfEmpty(input ? ChannelKind.DigitalInput : ChannelKind.DigitalOutput)
            .First();

    /// <summary>The port roles of this device from the channels patched to it.</summary>
    public IReadOnlyDictionary<int, PortRole> RolesFor(IReadOnlyList<ChannelSettings> channels)
    {
        var roles = new Dictionary<int, PortRole>();
        foreach (var c in channels.Where(c => c.IsPatched && c.DeviceId == Id
                                              && KindsFor(Type, c.Port).Contains(c.Kind)))
        {
            var debounce = (uint)Math.Max(0, c.DebounceMs);
            var dc = Type == DeviceType.Dc || (Type == DeviceType.Multi && MultiPortLayout.IsDc(c.Port));
            roles[c.Port] = c.Kind switch
            {
                ChannelKind.DigitalInput => new DigitalInputRole(c.NormallyOpen, debounce),
                ChannelKind.DigitalOutput when dc => new DcOutputRole(),
                ChannelKind.DigitalOutput => new DigitalOutputRole(),
                ChannelKind.AnalogOutput => new DcOutputRole(),
                ChannelKind.SensorInput => new SensorInputRole(SensorLowThreshold, SensorHighThreshold, debounce, c.NormallyOpen),
                _ => new RfidReaderRole(debounce)
            };
        }
        return roles;
    }
}
