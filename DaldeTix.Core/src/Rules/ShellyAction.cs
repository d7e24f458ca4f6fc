using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Switches something connected to a Shelly — a light, a socket, usually somewhere you'd otherwise
/// have to reach.
/// </summary>
public sealed record ShellyCommand(
    string Device,
    string Output,
    ShellyCommandKind Kind,
    double Percent = 100,
    double Seconds = 0,
    string Color = "");

/// <summary>
/// A Shelly controller that does nothing with the commands it is given, for when no Shelly is
/// set up.
/// </summary>
public sealed class NullShellyController : IShellyController
{
    /// <summary>
    /// One shared instance is enough, because Send keeps no state.
    /// </summary>
    public static readonly NullShellyController Instance = new();

    public void Send(ShellyCommand command)
    {
    }
}

/// <summary>
/// One thing a rule does to an output of a Shelly: switch it, dim it, give it a colour.
/// </summary>
public sealed class ShellyAction : RuleAction
{
    /// <summary>What the action saves as.</summary>
    public const string KindName = "shelly";

    /// <summary>An output key such as "switch:0", named the way a person would: "output 1".</summary>
    public static string OutputLabel(string key)
    {
        // "switch:0" becomes "output 1" and "rgbw:2" becomes "colour light 3". An unknown prefix
        // is kept as written, so "em:1" becomes "em 2".
        var parts = (key ?? string.Empty).Split(':');
        // A key that is not exactly one prefix and one integer, such as "input" or "switch:x", is
        // returned unchanged. Null gives empty.
        if (parts.Length != 2 || !int.TryParse(parts[1], out var index))
        {
            return key ?? string.Empty;
        }

        var kind = parts[0].ToLowerInvariant() switch
        {
            "switch" or "relay" => "output",
            "light" or "white" => "light",
            "color" or "rgb" or "rgbw" => "colour light",
            "roller" or "cover" => "cover",
            _ => parts[0],
        };

        // Keys count from zero and labels count from one.
        return kind + " " + (index + 1);
    }

    /// <summary>
    /// Saved by member name, so renaming a ShellyCommandKind member changes what older saves read
    /// back. Reordering the members does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ShellyCommandKind Command { get; set; }

    public string Device { get; set; } = string.Empty;
    public string Output { get; set; } = string.Empty;
    public double Percent { get; set; } = 100;
    public double Seconds { get; set; } = 5;
    public string Color { get; set; } = "Red";

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Only what is sent is held in range: Percent 150 goes out as 100 and Seconds −2 goes out
        // as 0. The stored values, and Describe, keep what was entered.
        context.Shelly.Send(new ShellyCommand(Device, Output, Command, System.Math.Clamp(Percent, 0, 100), System.Math.Max(0, Seconds), Color ?? string.Empty));
        return Task.CompletedTask;
    }

    public override string Describe()
    {
        var output = string.IsNullOrWhiteSpace(Output) ? "" : " " + OutputLabel(Output);
        return $"Shelly: \"{Device}\"{output} {CommandText()}";
    }

    private string CommandText() => Command switch
    {
        ShellyCommandKind.On => "on",
        ShellyCommandKind.Off => "off",
        ShellyCommandKind.Toggle => "toggle",
        ShellyCommandKind.OnFor => $"on for {Seconds:0.##} s",
        ShellyCommandKind.Brightness => $"to {Percent:0.##}%",
        ShellyCommandKind.Color => $"{Color} at {Percent:0.##}%",
        _ => Command.ToString(),
    };
}

/// <summary>
/// Keeps Shelly actions pointing at a device when that device is renamed, and counts how many
/// actions use a device. Comparison ignores case.
/// </summary>
public static class ShellyRenamer
{
    public static int RenameDevice(System.Collections.Generic.IEnumerable<Rule> rules, string oldName, string newName)
    {
        // The equality test is ordinal, so a rename that only changes case still goes through,
        // while matching in Find ignores case.
        if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, System.StringComparison.Ordinal))
        {
            return 0;
        }

        var count = 0;
        foreach (var rule in rules)
        {
            // Collected first so the count is known before any device is rewritten, and each rule
            // is notified at most once.
            var affected = Find(rule.Actions, oldName).ToList();
            foreach (var action in affected)
            {
                action.Device = newName;
            }

            if (affected.Count > 0)
            {
                count += affected.Count;
                rule.NotifyChanged();
            }
        }
        return count;
    }

    public static int CountUses(System.Collections.Generic.IEnumerable<Rule> rules, string name) =>
        rules.Sum(r => Find(r.Actions, name).Count());

    /// <summary>
    /// Walks both branches of an If and the body of a Loop, at any depth.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<ShellyAction> Find(System.Collections.Generic.IEnumerable<RuleAction> aktionen, string name)
    {
        foreach (var action in aktionen)
        {
            System.Collections.Generic.IEnumerable<ShellyAction> found = action switch
            {
                IfAction i => Find(i.Then, name).Concat(Find(i.Otherwise, name)),
                LoopAction l => Find(l.Actions, name),
                ShellyAction s when string.Equals(s.Device, name, System.StringComparison.OrdinalIgnoreCase) => new[] { s },
                _ => System.Linq.Enumerable.Empty<ShellyAction>(),
            };
            foreach (var f in found)
            {
                yield return f;
            }
        }
    }
}
