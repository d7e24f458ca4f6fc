/*
 * Immutable record pairing a device serial and port with a boolean state.
 */
namespace DaldeTix.Transport.Devices;

/// <summary>
/// Record equality compares all three values.
/// </summary>
public sealed record PortState(string Serial, int Port, bool Value);
