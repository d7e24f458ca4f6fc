/*
 * Defines two enums without explicit values, so members number from zero in declared order.
 */
namespace DaldeTix.Transport.Devices;

public enum ChannelKind
{
    DigitalInput,
    DigitalOutput,
    SensorInput,
    AnalogOutput,
    RfidReader
}

public enum DeviceType
{
    Digital,
    Dc,
    Motor,
    Rfid,
    Sensor,
    Servo,
    Multi,
    Media,
    Custom
}
