namespace DaldeTix.Transport.Devices;

/// <summary>
/// A single-channel input event raised when a bound channel transitions.
/// </summary>
/// <param name="Channel">Identifier of the channel.</param>
/// <param name="Value">State of the channel.</param>
/// <param name="IsInitial">
/// True for the state reported on binding creation, before any live
/// transitions have fired.
/// </param>
public sealed record ChannelInput(
    string Channel,
    bool Value,
    bool IsInitial);
