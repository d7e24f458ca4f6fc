namespace DaldeTix.Dmx;

/// <summary>What a scene does with one universe channel.</summary>
public enum DmxSceneAction
{
    /// <summary>
    /// The channel keeps whatever value it already has.
    /// </summary>
    Unchanged,

    Set,

    Adjust,

    /// <summary>
    /// The channel is driven by an effect over time.
    /// </summary>
    Effect
}
