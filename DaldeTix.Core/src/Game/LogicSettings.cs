using System.Collections.Generic;

namespace DaldeTix.Core.Game;

public class LogicSettings
{
    /// <summary>
    /// Die Kapitel — fruehere Fassungen nannten sie <c>Sections</c>
    /// (siehe <see cref="LogicMigration"/>).
    /// </summary>
    public List<Chapter> Chapters { get; set; } = new();

    /// <summary>
    /// Keys use the default comparer, so channel names here are case-sensitive.
    /// </summary>
    public Dictionary<string, bool> InputStates { get; set; } = new();

    public Dictionary<string, bool> OutputStates { get; set; } = new();
}
