/*
 * Holds named presets for each effect kind. Each preset is a delegate that writes chosen numbers
 * into an existing DmxEffect. For filters the single static list by kind, so a sheet is offered
 * only the presets that match its effect's kind, in the order they are declared. Applying works in
 * place: any field a preset does not assign keeps its current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldeTix.Dmx;

/// Named starting points for the DMX effect sheet. A preset only sets the
/// numbers; the user can change anything afterwards.
public static class DmxEffectPresets
{
    /// <summary>
    /// The name alone is not unique, since "Candle" exists for both Flicker and Noise, so a preset
    /// is identified by its name together with its Kind.
    /// </summary>
    public sealed record Preset(string Name, DmxEffectKind Kind, Action<DmxEffect> Apply);

    /// <summary>
    /// A lazy filter over All that yields presets in declaration order, or an empty sequence for a
    /// kind with no entries.
    /// </summary>
    public static IEnumerable<Preset> For(DmxEffectKind kind) =>
        All.Where(p => p.Kind == kind);

    /// <summary>
    /// Built once when the type is initialised; the order of the entries here is the order callers
    /// see.
    /// </summary>
    public static IReadOnlyList<Preset> All { get; } =
    [
        // FLICKER -- a continuous flutter under a held level.
        new("Candle", DmxEffectKind.Flicker, e =>
        {
            // Every flicker preset sets Locked as well, so switching between flicker presets never
            // carries Locked over from the previous one.
            e.Base = 75; e.Depth = 30; e.Speed = 6; e.Roughness = 15; e.Locked = false;
        }),
        new("Fluorescent", DmxEffectKind.Flicker, e =>
        {
            e.Base = 95; e.Depth = 90; e.Speed = 14; e.Roughness = 85; e.Locked = false;
        }),
        new("Storm", DmxEffectKind.Flicker, e =>
        {
            e.Base = 60; e.Depth = 60; e.Speed = 3; e.Roughness = 60; e.Locked = true;
        }),
        new("Dying bulb", DmxEffectKind.Flicker, e =>
        {
            e.Base = 55; e.Depth = 55; e.Speed = 10; e.Roughness = 100; e.Locked = false;
        }),

        // CHASE -- one channel moving along a fixture's channels.
        new("Running light", DmxEffectKind.Chase, e =>
        {
            // Chase presets write only these four fields; any other value already on the effect
            // stays as it was.
            e.Speed = 4; e.Direction = DmxChaseDirection.Forward; e.Width = 1; e.Fade = 30;
        }),
        new("Wiper", DmxEffectKind.Chase, e =>
        {
            e.Speed = 3; e.Direction = DmxChaseDirection.Bounce; e.Width = 2; e.Fade = 80;
        }),

        // BREATHE -- a slow sine.
        new("Pulse", DmxEffectKind.Breathe, e =>
        {
            e.Period = 1.2; e.Minimum = 0; e.Maximum = 100; e.Spread = 0;
        }),
        new("Breathing", DmxEffectKind.Breathe, e =>
        {
            e.Period = 5; e.Minimum = 15; e.Maximum = 90; e.Spread = 30;
        }),

        // RAMP -- from where it is to a set level.
        new("Fade up", DmxEffectKind.Ramp, e =>
        {
            // Ramp presets touch only From, To and Duration.
            e.From = 0; e.To = 100; e.Duration = 3;
        }),
        new("Fade down", DmxEffectKind.Ramp, e =>
        {
            e.From = 100; e.To = 0; e.Duration = 3;
        }),

        // HIT -- attack, hold, release, optionally repeated.
        new("Lightning", DmxEffectKind.Hit, e =>
        {
            // All three hit presets assign the same seven fields, so applying one fully replaces
            // the previous hit settings.
            e.Attack = 5; e.Hold = 40; e.Release = 250;
            e.Repeats = 3; e.Gap = 90; e.Peak = 100; e.IgnoreLevel = true;
        }),
        new("Power surge", DmxEffectKind.Hit, e =>
        {
            e.Attack = 200; e.Hold = 300; e.Release = 800;
            e.Repeats = 1; e.Gap = 0; e.Peak = 100; e.IgnoreLevel = false;
        }),
        new("Strike", DmxEffectKind.Hit, e =>
        {
            e.Attack = 0; e.Hold = 30; e.Release = 120;
            e.Repeats = 1; e.Gap = 0; e.Peak = 100; e.IgnoreLevel = false;
        }),

        // NOISE -- unpredictable, irregular, or sudden changes.
        new("Flicker", DmxEffectKind.Noise, e =>
        {
            // Noise presets do not all write the same fields. This one leaves DropoutMs,
            // DropoutLevel, FadeIn and FadeOut untouched, so applied after "Power failure" it
            // keeps DropoutMs at 200 and FadeOut at 0.3 while DropoutsPerMinute becomes 0.
            e.Minimum = 15; e.Maximum = 90; e.Speed = 1.5;
            e.Detail = 3; e.Contrast = 2;
            e.Sync = 0; e.DropoutsPerMinute = 0; e.StopAfter = 0;
        }),
        new("Candle", DmxEffectKind.Noise, e =>
        {
            e.Minimum = 35; e.Maximum = 75; e.Speed = 3;
            e.Detail = 4; e.Contrast = 1.4;
            e.Sync = 0; e.DropoutsPerMinute = 0; e.StopAfter = 0;
        }),
        new("Broken tube", DmxEffectKind.Noise, e =>
        {
            // Sets FadeIn but not FadeOut, so a FadeOut left by an earlier preset carries over.
            e.Minimum = 70; e.Maximum = 100; e.Speed = 4;
            e.Detail = 2; e.Contrast = 2;
            e.Sync = 0; e.DropoutsPerMinute = 30; e.DropoutMs = 90;
            e.DropoutLevel = 0; e.FadeIn = 0; e.StopAfter = 0;
        }),
        new("Power failure", DmxEffectKind.Noise, e =>
        {
            e.Minimum = 0; e.Maximum = 60; e.Speed = 6;
            e.Detail = 2; e.Contrast = 2.5;
            e.Sync = 1; e.DropoutsPerMinute = 80; e.DropoutMs = 200;
            e.DropoutLevel = 0; e.FadeIn = 0; e.FadeOut = 0.3; e.StopAfter = 5;
        }),
        new("Gentle glow", DmxEffectKind.Noise, e =>
        {
            e.Minimum = 65; e.Maximum = 85; e.Speed = 0.3;
            e.Detail = 2; e.Contrast = 1;
            e.Sync = 0; e.DropoutsPerMinute = 0; e.StopAfter = 0;
        }),

        // STROBE -- fast switching.
        new("Alarm", DmxEffectKind.Strobe, e =>
        {
            // Both strobe presets assign the same six fields, so switching between them leaves
            // nothing behind.
            e.Peak = 100; e.StrobeRate = 6; e.StrobeDuty = 30;
            e.FadeIn = 0; e.FadeOut = 0; e.StopAfter = 3;
        }),
        new("Slow blink", DmxEffectKind.Strobe, e =>
        {
            e.Peak = 100; e.StrobeRate = 1; e.StrobeDuty = 50;
            e.FadeIn = 0; e.FadeOut = 0; e.StopAfter = 0;
        }),
    ];
}
