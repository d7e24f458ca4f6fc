namespace DaldeTix.Core.Rules;

/// <summary>
/// All sets start as null and must be assigned before use.
/// </summary>
public sealed class KnownNames
{
    public ISet<string> Inputs { get; set; } = null!;
    public ISet<string> Outputs { get; set; } = null!;
    public ISet<string> DigitalOutputs { get; set; } = null!;
    public ISet<string> AnalogOutputs { get; set; } = null!;
    public ISet<string> AudioFiles { get; set; } = null!;
    public ISet<string> Chapters { get; set; } = null!;
    public ISet<string> Markers { get; set; } = null!;
    public ISet<string> Rules { get; set; } = null!;

    public ISet<string> DmxTargets { get; set; } = null!;

    public ISet<string> DmxEffects { get; set; } = null!;

    public ISet<string> DmxScenes { get; set; } = null!;

    /// <summary>
    /// Je Shelly-Kanal die dort möglichen Ausgang-Ziele.
    /// </summary>
    public IDictionary<string, ISet<string>> ShellyOutputs { get; set; } = null!;

    /// <summary>Liste → fallunabhängige Namensmenge.</summary>
    public static ISet<string> Of(IEnumerable<string>? namen)
        => new HashSet<string>(namen ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
}
