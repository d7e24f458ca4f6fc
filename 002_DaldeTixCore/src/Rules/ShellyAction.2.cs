using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DaldeTix.Core.Rules;

public sealed class NullShellyController : IShellyController
{
    public static readonly NullShellyController Instance = new();

    public void Send(ShellyCommand command)
    {
        // no devices, nothing happens.
    }
}

/// <summary>Shelly: switch devices, set light, or control colour.

/// If the device has several outputs — such as a double or quad switch — "Output" names one,
/// such as "switch:0" or "switch:1".</summary>
public sealed class ShellyAction : RuleAction
{
  public const string KindName = "shelly";

  public override string Kind => KindName;

  public string Device { get; set; } = string.Empty;

  /// Output key such as "switch:0", "relay:0", "light:1" or "rgb:2".
  public string Output { get; set; } = string.Empty;

  [JsonConverter(typeof(StringEnumConverter))]
  public ShellyCommandKind Command { get; set; }

  /// <summary>
  /// Clamped to 0–100 on execution; the stored value itself stays as it was entered.
  /// </summary>
  public double Percent { get; set; } = 100;

  /// <summary>
  /// Negative values are sent as 0.
  /// </summary>
  public double Seconds { get; set; } = 5;

  public string Color { get; set; } = "Red";

  public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
  {
    // Sends and returns at once; any waiting for OnFor happens on the device side, not in the
    // rule.
    context.Shelly.Send(new ShellyCommand(
      Device,
      Output,
      Command,
      Math.Clamp(Percent, 0, 100),
      Math.Max(0, Seconds),
      Color ?? string.Empty));

    return Task.CompletedTask;
  }

  public override string Describe()
  {
    // The output label appears in the description only when an output is set, e.g. "Shelly: "Lamp"
    // output 1 on".
    string output = string.IsNullOrWhiteSpace(Output) ? "" : " " + OutputLabel(Output);
    return $"Shelly: \"{Device}\"{output} {CommandText()}";
  }

  private string CommandText()
  {
    return Command switch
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

  /// "light:1" → "light 2": people count from 1, the device counts from 0.
  /// Unknown keys, such as an empty one, are passed through unchanged.
  public static string OutputLabel(string key)
  {
    string[] parts = (key ?? string.Empty).Split(':');

    // Only keys of the form "name:number" are translated; "switch", "a:b:c" or "switch:x" come
    // back unchanged.
    if (parts.Length != 2 || !int.TryParse(parts[1], out int index))
    {
      return key ?? string.Empty;
    }

    string kind = parts[0].ToLowerInvariant() switch
    {
      "switch" or "relay" => "output",
      "light" or "white" => "light",
      "color" or "rgb" or "rgbw" => "colour light",
      "roller" or "cover" => "cover",
      _ => parts[0],
    };

    // Example: "relay:0" → "output 1", "rgbw:2" → "colour light 3".
    return $"{kind} {index + 1}";
  }
}

/// <summary>Follows a renamed Shelly device in every "ShellyAction" that controls it (by "Device").</summary>
public static class ShellyRenamer
{
  /// <summary>Returns the number of changed actions.</summary>
  public static int RenameDevice(IEnumerable<Rule> rules, string oldName, string newName)
  {
    // Unlike the rule renamer, an empty new name is allowed here and clears the device on every
    // match.
    if (string.IsNullOrWhiteSpace(oldName) || string.Equals(oldName, newName, StringComparison.Ordinal))
    {
      return 0;
    }

    int total = 0;

    foreach (var rule in rules)
    {
      // Materialised before assigning, because Finde compares Device lazily and changing it during
      // enumeration would affect which actions match.
      var triffts = Finde(rule.Actions, oldName).ToList();

      foreach (var action in triffts)
      {
        action.Device = newName;
      }

      if (triffts.Count > 0)
      {
        total += triffts.Count;
        rule.NotifyChanged();
      }
    }

    return total;
  }

  public static int CountUses(IEnumerable<Rule> rules, string name)
  {
    // Counts nested uses too, and ignores case like RenameDevice.
    return rules.Sum(r => Finde(r.Actions, name).Count());
  }

  private static IEnumerable<ShellyAction> Finde(IEnumerable<RuleAction> aktionen, string name)
  {
    foreach (var action in aktionen)
    {
      IEnumerable<ShellyAction> gefunden;

      switch (action)
      {
        case IfAction branch:
          gefunden = Finde(branch.Then, name).Concat(Finde(branch.Otherwise, name));
          break;
        case LoopAction loop:
          gefunden = Finde(loop.Actions, name);
          break;
        // Branches and loops are checked before this case, so a ShellyAction is matched only by
        // its device name.
        case ShellyAction shelly when string.Equals(shelly.Device, name, StringComparison.OrdinalIgnoreCase):
          gefunden = [shelly];
          break;
        default:
          gefunden = Enumerable.Empty<ShellyAction>();
          break;
      }

      foreach (var treffer in gefunden)
      {
        yield return treffer;
      }
    }
  }
}
