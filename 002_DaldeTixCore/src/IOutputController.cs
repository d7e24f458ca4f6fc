namespace DaldeTix.Core;

/// <summary>
/// Abstraction over the output hardware — lets the rule engine be tested without
/// real devices.
/// </summary>
public interface IOutputController
{
    void SetOutput(string channel, bool value);

    /// <summary>
    /// Die Helligkeit in Prozent - ein Kanal, der nur schaltet, ist ab 50 Prozent an.
    /// </summary>
    void SetLevel(string channel, double percent)
    {
        // A switch-only channel is on from 50 percent: 49.9 is off, 50 is on. Implementations can
        // replace this default.
        SetOutput(channel, percent >= 50);
    }
}
