namespace DaldeTix.Core.Rules;

/// <summary>
/// Controls the light, in the same vocabulary the <c>dmx/</c> library file uses.
///
/// <list type="bullet">
///   <item><description><b>Effects</b> — the target and the effect name are configuration,
///   so the same rule can behave differently at two stages.</description></item>
///   <item><description><b>Single channel</b> — percent, names and channels stay literal, so a
///   rule still describes the effect when the DMX configuration it depends on is not
///   installed.</description></item>
/// </list>
///
/// <para>Without a DMX controller every one of these does nothing, so a show can play
/// without lights.</para>
/// </summary>
public abstract class DmxAction : RuleAction
{
    /// <summary>The channel and the level both take a percentage.</summary>
    protected static double Prozent(double wert) => Math.Clamp(wert, 0, 100);

    /// <summary>
    /// A value read from a rule may be negative; a fade is a duration, so it is not.
    /// </summary>
    protected static double Sekunden(double wert) => Math.Max(0, wert);

    /// <summary>
    /// " over 1.5 s" — the suffix every blend reads with in the description. Zero is not
    /// a fade, so a cut describes itself by saying nothing.
    /// </summary>
    protected static string Blende(double sekunden) =>
        sekunden > 0 ? $" over {sekunden:0.##} s" : "";
}

/// <summary>Plays a configured member effect.</summary>
public sealed class DmxPlayEffectAction : DmxAction
{
    public const string KindName = "dmx-effect";
    public override string Kind => KindName;

    /// <summary>The "target" field of the <c>dmx/</c> library file — a human name like "bühne".</summary>
    public string Target { get; set; } = string.Empty;

    /// <summary>The effect the laptop plays: "rock", "clock", "glimmer 1", "off".</summary>
    public string Effect { get; set; } = string.Empty;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Playing takes no fade; target and effect go through as stored, even when empty.
        context.Dmx.PlayEffect(Target, Effect);
        return Task.CompletedTask;
    }

    public override string Describe() => $"DMX: \"{Target}\" plays \"{Effect}\"";
}

/// <summary>
/// Stops a member effect and releases it to whatever else is active.
/// </summary>
public sealed class DmxStopEffectAction : DmxAction
{
    public const string KindName = "dmx-stop";
    public override string Kind => KindName;

    public string Target { get; set; } = string.Empty;

    /// <summary>Empty stops every effect running on the member.</summary>
    public string Effect { get; set; } = string.Empty;

    public double FadeSeconds { get; set; }

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // A negative fade is sent as zero, an immediate stop. Effect goes through unchanged, so an
        // empty one stops everything on the member.
        context.Dmx.StopEffect(Target, Effect, Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }

    public override string Describe()
    {
        var was = string.IsNullOrWhiteSpace(Effect) ? "all effects" : $"\"{Effect}\"";
        var wer = string.IsNullOrWhiteSpace(Target) ? "" : $" on \"{Target}\"";
        // Blende prints nothing for a negative fade, matching the zero that execution sends.
        return $"DMX: stop {was}{wer}{Blende(FadeSeconds)}";
    }
}

/// <summary>
/// One channel of one member to a percentage.
/// </summary>
public sealed class DmxSetValueAction : DmxAction
{
    public const string KindName = "dmx-value";
    public override string Kind => KindName;

    public string Target { get; set; } = string.Empty;

    /// <summary>
    /// The member's name for the channel — "green screen", "dimmer", "strobe".
    /// </summary>
    public string Channel { get; set; } = string.Empty;

    /// <summary>
    /// A percentage, clamped to 0–100 when the action runs.
    /// </summary>
    public double Percent { get; set; } = 100;

    public double FadeSeconds { get; set; }

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Percent is clamped to 0–100 and the fade to zero or more only here, at run time; the
        // stored properties keep whatever the rule holds.
        context.Dmx.SetValue(Target, Channel, Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }

    public override string Describe()
    {
        var channel = string.IsNullOrWhiteSpace(Channel) ? "" : $" {Channel}";
        return $"DMX: \"{Target}\"{channel} to {Percent:0.##}%{Blende(FadeSeconds)}";
    }
}

/// <summary>
/// Nudges the member's level by a delta, clamped to ±100.
/// </summary>
public sealed class DmxAdjustValueAction : DmxAction
{
    public const string KindName = "dmx-adjust";
    public override string Kind => KindName;

    public string Target { get; set; } = string.Empty;

    /// <summary>A delta in percent, negative darkens — -20 drops a key one step.</summary>
    public double Percent { get; set; } = -20;

    /// <summary>Ramping the drop makes the darkening visible.</summary>
    public double FadeSeconds { get; set; }

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // A delta may be negative, so this clamps to -100…100 rather than using Prozent: -150 is
        // sent as -100, and 150 as 100. Controllers without AdjustValue ignore the call.
        context.Dmx.AdjustValue(Target, Math.Clamp(Percent, -100, 100), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }

    /// <summary>
    /// The sign picks the word and the magnitude is printed, so -20 reads as darker by 20%; zero
    /// reads as brighter.
    /// </summary>
    public override string Describe() =>
        $"DMX: \"{Target}\" {(Percent < 0 ? "darker" : "brighter")} by " +
        $"{Math.Abs(Percent):0.##}%{Blende(FadeSeconds)}";
}

/// <summary>
/// Applies an effect group.
/// </summary>
public sealed class DmxApplySceneAction : DmxAction
{
    public const string KindName = "dmx-scene";
    public override string Kind => KindName;

    /// <summary>The "scene" field — the effect group, a human name like "warmup" or "show".</summary>
    public string Scene { get; set; } = string.Empty;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // ApplyScene is a no-op unless the controller provides it, so on controllers that lack it,
        // NullDmxController among them, this action does nothing.
        context.Dmx.ApplyScene(Scene);
        return Task.CompletedTask;
    }

    public override string Describe() => $"DMX: effect group \"{Scene}\"";
}

/// <summary>Every channel of one member to a percentage.</summary>
public sealed class DmxSetLevelAction : DmxAction
{
    public const string KindName = "dmx-level";
    public override string Kind => KindName;

    public string Target { get; set; } = string.Empty;

    public double Percent { get; set; } = 100;

    public double FadeSeconds { get; set; }

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Same clamping as a single channel: 120 is sent as 100, and a fade of -1 s as an
        // immediate switch.
        context.Dmx.SetLevel(Target, Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }

    public override string Describe() =>
        $"DMX: level of \"{Target}\" to {Percent:0.##}%{Blende(FadeSeconds)}";
}

/// <summary>
/// The master: a curtain over the whole show.
/// </summary>
public sealed class DmxMasterAction : DmxAction
{
    public const string KindName = "dmx-master";
    public override string Kind => KindName;

    public double Percent { get; set; } = 100;

    public double FadeSeconds { get; set; }

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Clamped like any level; the master takes no target, so DmxRenamer.RenameTarget never
        // touches this action.
        context.Dmx.SetMaster(Prozent(Percent), Sekunden(FadeSeconds));
        return Task.CompletedTask;
    }

    public override string Describe() =>
        $"DMX: show master to {Percent:0.##}%{Blende(FadeSeconds)}";
}

/// <summary>
/// The laptop's own work light, switched from a rule.
/// </summary>
public sealed class DmxWorkLightAction : DmxAction
{
    public const string KindName = "dmx-worklight";
    public override string Kind => KindName;

    /// <summary>True switches it on, false off — a lamp has two states and no fade.</summary>
    public bool On { get; set; } = true;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The work light takes no fade and no target, so the value is passed straight through.
        context.Dmx.SetWorkLight(On);
        return Task.CompletedTask;
    }

    public override string Describe() => $"DMX: work light {(On ? "ON" : "OFF")}";
}
