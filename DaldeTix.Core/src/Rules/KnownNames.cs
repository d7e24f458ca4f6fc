namespace DaldeTix.Core.Rules;

/// <summary>
/// The names that exist in this project — referenced by triggers/actions so the
/// compiler can tell a typo from a legitimate name.
/// </summary>
public sealed class KnownNames
{
    /// <summary>Jeder Eingang, auf den eine Regel hören kann.</summary>
    public ISet<string> Inputs { get; set; }

    /// <summary>
    /// Every output channel the rules can reach - <see cref="DigitalOutputs"/> and
    /// <see cref="AnalogOutputs"/> together.
    /// </summary>
    public ISet<string> Outputs { get; set; }

    /// <summary>Was nur schaltet.</summary>
    public ISet<string> DigitalOutputs { get; set; }

    /// <summary>Was eine Helligkeit kennt.</summary>
    public ISet<string> AnalogOutputs { get; set; }

    public ISet<string> AudioFiles { get; set; }

    /// <summary>Die Kapitel des Projekts.</summary>
    public ISet<string> Chapters { get; set; }

    /// <summary>Any marker referenced by a rule — whether or not the project declares it.</summary>
    public ISet<string> Markers { get; set; }

    /// <summary>
    /// The project's declared markers, by name.
    /// </summary>
    public IReadOnlyDictionary<string, VariableDefinition> MarkerDefinitions { get; set; }

    /// <summary>Die Namen der Regeln.</summary>
    public ISet<string> Rules { get; set; }

    /// <summary>Die Namen der DMX-Ziele.</summary>
    public ISet<string> DmxTargets { get; set; }

    /// <summary>Die Namen der DMX-Effekte.</summary>
    public ISet<string> DmxEffects { get; set; }

    /// <summary>Die Namen der DMX-Szenen.</summary>
    public ISet<string> DmxScenes { get; set; }

    /// <summary>
    /// Die Ausgänge pro Shelly.
    /// </summary>
    public IDictionary<string, ISet<string>> ShellyOutputs { get; set; }

    public ISet<string> Displays { get; set; }

    /// <summary>
    /// The page names that exist across all displays.
    /// </summary>
    public ISet<string> DisplayPages { get; set; }

    /// <summary>
    /// Die Media-Dateien der Displays.
    /// </summary>
    public ISet<string> DisplayMedia { get; set; }

    /// <summary>
    /// Sets built here ignore case, so "Door" and "door" are one entry, and null gives an empty
    /// set. A set assigned to a property directly keeps whatever comparer it was built with.
    /// </summary>
    public static ISet<string> Of(IEnumerable<string>? namen)
        => new HashSet<string>(namen ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
}
