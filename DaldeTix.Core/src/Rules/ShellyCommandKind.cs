namespace DaldeTix.Core.Rules;

/// <summary>
/// Was ein Befehl an ein Shelly-Gerät tut.
/// </summary>
public enum ShellyCommandKind
{
    /// <summary>
    /// Values follow declaration order, so On is 0 and the default.
    /// </summary>
    On,
    Off,
    Toggle,
    OnFor,
    Brightness,
    Color,
}
