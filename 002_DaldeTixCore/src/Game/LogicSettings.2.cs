using System.Collections.Generic;
using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

public class LogicSettings
{
    public List<Chapter> Chapters { get; set; } = new();
    /// <summary>
    /// Saved input and output states, keyed by channel name.
    /// </summary>
    public Dictionary<string, bool> InputStates { get; set; } = new();
    public Dictionary<string, bool> OutputStates { get; set; } = new();
}
