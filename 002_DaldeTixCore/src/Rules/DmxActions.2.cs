using Newtonsoft.Json;

namespace DaldeTix.Core.Rules;

/// <summary>What the DMX console and the work light look like to a rule.</summary>
public interface IDmxController
{
    void PlayEffect(string target, string effect);
    void StopEffect(string target, string effect, double fadeSeconds);
    void SetValue(string target, string channel, double percent, double fadeSeconds);
    void SetLevel(string target, double percent, double fadeSeconds);
    void SetMaster(double percent, double fadeSeconds);
    void SetWorkLight(bool on);

    /// <summary>Plays a whole effect group at once.</summary>
    void ApplyScene(string scene) { }

    void AdjustValue(string target, double percent, double fadeSeconds) { }
}

/// <summary>
/// Shared do-nothing controller that lets rules run with no console attached.
/// </summary>
public sealed class NullDmxController : IDmxController
{
    public static readonly NullDmxController Instance = new();
    public void PlayEffect(string target, string effect) { }
    public void StopEffect(string target, string effect, double fadeSeconds) { }
    public void SetValue(string target, string channel, double percent, double fadeSeconds) { }
    public void SetLevel(string target, double percent, double fadeSeconds) { }
    public void SetMaster(double percent, double fadeSeconds) { }
    public void SetWorkLight(bool on) { }
}

public abstract class DmxAction : RuleAction
{
    /// <summary>
    /// Absolute levels are clamped to 0–100, so 150 becomes 100 and -5 becomes 0.
    /// </summary>
    protected static double Prozent(double wert) => Math.Clamp(wert, 0, 100);
    /// <summary>
    /// A negative fade is treated as an instant change.
    /// </summary>
    protected static double Sekunden(double wert) => Math.Max(0, wert);
    /// <summary>
    /// Adds text only for a positive fade; for example 1.5 reads as " over 1.5 s".
    /// </summary>
    protected static string Blende(double sekunden) => sekunden > 0 ? $" over {sekunden:0.##} s" : "";
}

/// <summary>Playing a DMX effect by name.</summary>
public sealed class DmxPlayEffectAction : DmxAction
{
    public const string KindName = "dmx-effect";
    public string Target { get; set; } = string.Empty;
    public string Effect { get; set; } = string.Empty;

    /// <summary>
    /// Kind is computed from the type, so it is left out of the JSON properties.
    /// </summary>
    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.PlayEffect(Target, Effect);
        return Task.CompletedTask;
    }
    public override string Describe() => $"DMX: \"{Target}\" plays \"{Effect}\"";
}

/// <summary>Stopping one effect or all of a target's effects.</summary>
public sealed class DmxStopEffectAction : DmxAction
{
    public const string KindName = "dmx-stop";
    public string Target { get; set; } = string.Empty;
    /// <summary>Empty means all effects.</summary>
    public string Effect { get; set; } = string.Empty;
    public double FadeSeconds { get; set; }

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // An empty Effect is passed through unchanged and stands for all of the target's effects.
        context.Dmx.StopEffect(Target, Effect, Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }
    public override string Describe()
        => "DMX: stop " + (string.IsNullOrWhiteSpace(Effect) ? "all effects" : $"\"{Effect}\"")
           + (string.IsNullOrWhiteSpace(Target) ? "" : $" on \"{Target}\"") + Blende(FadeSeconds);
}

/// <summary>Setting a channel to a value.</summary>
public sealed class DmxSetValueAction : DmxAction
{
    public const string KindName = "dmx-value";
    public string Target { get; set; } = string.Empty;
    public string Channel { get; set; } = string.Empty;
    public double Percent { get; set; } = 100;
    public double FadeSeconds { get; set; }

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.SetValue(Target, Channel, Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }
    /// <summary>
    /// Describe shows the unclamped percent, so 150 reads as 150% while 100 is sent.
    /// </summary>
    public override string Describe()
        => $"DMX: \"{Target}\"" + (string.IsNullOrWhiteSpace(Channel) ? "" : $" {Channel}") + $" to {Percent:0.##}%" + Blende(FadeSeconds);
}

/// <summary>
/// A relative move: a negative percentage dims, a positive one brightens, limited to ±100%.
/// </summary>
public sealed class DmxAdjustValueAction : DmxAction
{
    public const string KindName = "dmx-adjust";
    public string Target { get; set; } = string.Empty;
    public double Percent { get; set; } = -20;
    public double FadeSeconds { get; set; }

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // A relative move is limited to ±100 instead of 0–100, so negative values dim; -20 dims by
        // 20%.
        context.Dmx.AdjustValue(Target, Math.Clamp(Percent, -100, 100), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }
    /// <summary>
    /// Zero is described as "brighter by 0%".
    /// </summary>
    public override string Describe()
        => $"DMX: \"{Target}\" {(Percent < 0 ? "darker" : "brighter")} by {Math.Abs(Percent):0.##}%" + Blende(FadeSeconds);
}

/// <summary>Playing a whole effect group.</summary>
public sealed class DmxApplySceneAction : DmxAction
{
    public const string KindName = "dmx-scene";
    public string Scene { get; set; } = string.Empty;

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.ApplyScene(Scene);
        return Task.CompletedTask;
    }
    public override string Describe() => "DMX: effect group \"" + Scene + "\"";
}

/// <summary>Setting a playback's level.</summary>
public sealed class DmxSetLevelAction : DmxAction
{
    public const string KindName = "dmx-level";
    public string Target { get; set; } = string.Empty;
    public double Percent { get; set; } = 100;
    public double FadeSeconds { get; set; }

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.SetLevel(Target, Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }
    public override string Describe() => $"DMX: level of \"{Target}\" to {Percent:0.##}%" + Blende(FadeSeconds);
}

/// <summary>The show master.</summary>
public sealed class DmxMasterAction : DmxAction
{
    public const string KindName = "dmx-master";
    public double Percent { get; set; } = 100;
    public double FadeSeconds { get; set; }

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.SetMaster(Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }
    public override string Describe() => $"DMX: show master to {Percent:0.##}%" + Blende(FadeSeconds);
}

/// <summary>Switching the work light on or off.</summary>
public sealed class DmxWorkLightAction : DmxAction
{
    public const string KindName = "dmx-worklight";
    public bool On { get; set; } = true;

    [JsonIgnore] public override string Kind => KindName;
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Dmx.SetWorkLight(On);
        return Task.CompletedTask;
    }
    public override string Describe() => "DMX: work light " + (On ? "ON" : "OFF");
}
