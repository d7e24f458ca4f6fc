namespace DaldeTix.Transport.Devices;

//
// Per-device role subclasses hung off PortRole.
//

/// <summary>
/// What a port of a master does - the base of every role the host configures.
/// </summary>
public abstract record PortRole;

/// <summary>
/// A digital input with its idle contact and debounce time. A linked input takes the
/// following port as well.
/// </summary>
public sealed record DigitalInputRole(
    bool NormallyOpen = true,
    uint DebounceMs = 0,
    bool Linked = false) : PortRole;

/// <summary>
/// A switched digital output (relay, transistor).
/// </summary>
public sealed record DigitalOutputRole : PortRole;

/// <summary>
/// Generic input pin with a low and a high threshold, an optional debounce time
/// and the pin's idle level.
/// </summary>
public sealed record SensorInputRole(
    float LowThreshold,
    float HighThreshold,
    uint DebounceMs = 0,       // suppresses bounce at the threshold
    bool NormallyLow = true) : PortRole;

/// <summary>
/// A plain DC digital output.
/// </summary>
public sealed record DcOutputRole
    : PortRole;

/// <summary>
/// A simple two-pole DC motor attached to the controller.
/// </summary>
public sealed record MotorRole(
    uint AccelerationTimeMs = 0,    // 0 = snap to target
    bool FreewheelWhenOff = false)
    : PortRole;

/// <summary>
/// Reader for RFID transponders.
/// </summary>
public sealed record RfidReaderRole(
    uint DebounceMs = 0,
    int AntennaGain = 0)
    : PortRole;

/// <summary>
/// Servo output driven at the given supply voltage.
/// </summary>
public sealed record ServoRole(
    float Voltage,
    bool ConstantTime = true,
    bool Easing = false)
    : PortRole;
