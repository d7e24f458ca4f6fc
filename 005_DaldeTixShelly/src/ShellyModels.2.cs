namespace DaldeTix.Shelly;

/// <summary>Was das Gerät über sich selbst meldet.</summary>
public sealed record ShellyIdentity(
    int Generation,
    string Model,
    string DeviceId,
    string Name)
{
}

/// <summary>Die Art einer Ausgabe am Gerät.</summary>
public enum ShellyOutputKind
{
    /// <summary>Schlichtes Ein oder Aus.</summary>
    Switch,

    /// <summary>Dimmbares oder einfarbiges Licht.</summary>
    Light,

    /// <summary>Farbiges Licht, mit oder ohne eigenes Weißes.</summary>
    Color,
    /// <summary>
    /// Any key KindOf does not recognise, such as a roller or cover. SetPath still sends it as a
    /// plain switch.
    /// </summary>
    Unsupported,
}

/// <summary>
/// ShellyColors yields channels from 0 to 255, with W left at 0 when none is given.
/// </summary>
public readonly record struct ShellyRgbw(int R, int G, int B, int W);

public enum ShellyResetState
{
    Off,
    On,
    Keep,
}
