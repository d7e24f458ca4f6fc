namespace DaldeTix.Transport.Devices;

/// <summary>Direction and label of each <see cref="ChannelKind"/>.</summary>
public static class ChannelKinds
{
    /// <summary>Whether the channel reports into the rules (button, sensor, RFID reader).</summary>
    public static bool IsInput(ChannelKind kind) =>
        kind is ChannelKind.DigitalInput or ChannelKind.SensorInput or ChannelKind.RfidReader;

    /// <summary>Whether the rules switch or dim the channel.</summary>
    public static bool IsOutput(ChannelKind kind) =>
        kind is ChannelKind.DigitalOutput or ChannelKind.AnalogOutput;

    /// <summary>The name the user interface shows for a kind.</summary>
    public static string Label(ChannelKind kind) => kind switch
    {
        ChannelKind.DigitalInput => "Digital input",
        ChannelKind.DigitalOutput => "Digital output",
        ChannelKind.SensorInput => "Sensor input",
        ChannelKind.AnalogOutput => "Analog output",
        ChannelKind.RfidReader => "RFID reader",
        _ => kind.ToString()
    };
}
