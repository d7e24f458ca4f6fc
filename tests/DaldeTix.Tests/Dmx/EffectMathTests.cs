/*
 * Checks EffectMath, which turns an effect, a fixture's place, the fixture count, further
 * arguments and a time in seconds into a share from 0 to 1. It also works out how long a hit lasts
 * and whether it has finished. Zeiten yields sample times from 0 up to, but not including, a
 * bound.
 */
using DaldeTix.Dmx;

namespace DaldeTix.Tests.Dmx;

public class EffectMathTests
{
    private static IEnumerable<double> Zeiten(double bis, double schritt)
    {
        for (var t = 0.0; t < bis; t += schritt)
            yield return t;
    }

    [Fact]
    public void Continuous_kinds_follow_their_shape_over_time()
    {
        var ramp = new DmxEffect { Kind = DmxEffectKind.Ramp, From = 20, To = 100, Duration = 2 };
        // A ramp from 20 to 100 over two seconds is at 60 percent after one second, and it holds
        // the end value once the duration has passed.
        Assert.Equal(0.6, EffectMath.Value(ramp, 0, 1, 1, 1.0), 6);
        Assert.Equal(1.0, EffectMath.Value(ramp, 0, 1, 1, 5.0), 6);

        var breathe = new DmxEffect { Kind = DmxEffectKind.Breathe, Period = 4, Minimum = 0, Maximum = 100, Spread = 0 };
        // With no spread every fixture shares one phase, so a four-second breath is at its minimum
        // at 0 and at its maximum halfway through, at 2.
        Assert.Equal(0.0, EffectMath.Value(breathe, 0, 3, 1, 0.0), 6);
        Assert.Equal(1.0, EffectMath.Value(breathe, 2, 3, 1, 2.0), 6);

        var chase = new DmxEffect { Kind = DmxEffectKind.Chase, Speed = 1, Width = 1, Fade = 0 };
        // One step per second over four fixtures: fixture 0 is lit at 0 and fixture 2 at 2.
        // Running backward, fixture 3 is lit after one step.
        Assert.Equal(1.0, EffectMath.Value(chase, 0, 4, 1, 0.0));
        Assert.Equal(0.0, EffectMath.Value(chase, 2, 4, 1, 0.0));
        Assert.Equal(1.0, EffectMath.Value(chase, 2, 4, 1, 2.0));
        chase.Direction = DmxChaseDirection.Backward;
        Assert.Equal(1.0, EffectMath.Value(chase, 3, 4, 1, 1.0));

        var strobe = new DmxEffect { Kind = DmxEffectKind.Strobe, StrobeRate = 10, StrobeDuty = 25, Peak = 100 };
        // Ten flashes a second give a 0.1 s cycle, and a 25 percent duty lights only its first
        // 0.025 s, so 0.01 is on and 0.05 is off.
        Assert.Equal(1.0, EffectMath.Value(strobe, 0, 1, 1, 0.01));
        Assert.Equal(0.0, EffectMath.Value(strobe, 0, 1, 1, 0.05));

        var flicker = new DmxEffect { Kind = DmxEffectKind.Flicker, Base = 75, Depth = 30, Speed = 6, Roughness = 0 };
        var werte = Zeiten(10, 0.05).Select(t => EffectMath.Value(flicker, 0, 1, 7, t)).ToList();
        // Base 75 with depth 30 keeps the flicker between 45 and 75 percent, and it must still
        // move by more than 10 points over ten seconds.
        Assert.All(werte, v => Assert.InRange(v, 0.45, 0.75));
        Assert.True(werte.Max() - werte.Min() > 0.1);
    }

    [Fact]
    public void Hit_repeats_its_envelope_and_then_finishes_at_zero()
    {
        var hit = new DmxEffect
        {
            Kind = DmxEffectKind.Hit, Attack = 100, Hold = 200, Release = 300, Gap = 400, Repeats = 3, Peak = 80,
        };
        // One repeat is 0.1 + 0.2 + 0.3 s of envelope plus a 0.4 s gap. Three repeats without the
        // last gap give 3 × 0.6 + 2 × 0.4 = 2.6 s.
        Assert.Equal(2.6, EffectMath.HitLength(hit), 6);
        // Halfway through the 100 ms attack gives half of the 80 percent peak; 0.45 is likewise
        // halfway down the 0.3 s release.
        Assert.Equal(0.4, EffectMath.Value(hit, 0, 1, 1, 0.05), 6);   // attack
        Assert.Equal(0.8, EffectMath.Value(hit, 0, 1, 1, 0.2), 6);    // hold
        Assert.Equal(0.4, EffectMath.Value(hit, 0, 1, 1, 0.45), 6);   // release
        Assert.Equal(0.0, EffectMath.Value(hit, 0, 1, 1, 0.8), 6);    // gap
        Assert.Equal(0.4, EffectMath.Value(hit, 0, 1, 1, 1.05), 6);   // second repeat
        Assert.False(EffectMath.IsFinished(hit, 2.5));
        Assert.True(EffectMath.IsFinished(hit, 2.6));
        Assert.Equal(0.0, EffectMath.Value(hit, 0, 1, 1, 2.7));
        // Noise has no end, so it is never finished.
        Assert.False(EffectMath.IsFinished(new DmxEffect { Kind = DmxEffectKind.Noise }, 1000));
    }

    [Fact]
    public void Noise_stays_in_its_range_dips_to_the_dropout_level_and_syncs_shared_fixtures()
    {
        var noise = new DmxEffect
        {
            Kind = DmxEffectKind.Noise, Minimum = 20, Maximum = 60, Speed = 2, Detail = 4, Contrast = 5,
            DropoutsPerMinute = 300, DropoutMs = 100, DropoutLevel = 0, Sync = 0,
        };
        // Dropouts of 100 ms at five a second must yield some zero samples over 20 s at a 13 ms
        // step. Every other sample must lie between 20 and 60 percent and still cover more than 20
        // points of that range.
        var werte = Zeiten(20, 0.013).Select(t => EffectMath.Value(noise, 0, 2, 11, 99, t)).ToList();
        Assert.All(werte, v => Assert.True(v == 0 || v is >= 0.2 and <= 0.6, $"{v} is out of range"));
        Assert.Contains(0.0, werte);
        Assert.True(werte.Where(v => v > 0).Max() - werte.Where(v => v > 0).Min() > 0.2);

        // Sync 0: two fixtures differ; sync 1: they move as one.
        var zeiten = Zeiten(5, 0.1).ToList();
        // With sync 0, the differing arguments 11 and 12 give different curves; Locked makes the
        // two fixtures equal at every sample.
        Assert.Contains(zeiten, t => EffectMath.Value(noise, 0, 2, 11, 99, t) != EffectMath.Value(noise, 1, 2, 12, 99, t));
        noise.Sync = DmxNoiseSync.Locked;
        Assert.All(zeiten, t => Assert.Equal(EffectMath.Value(noise, 0, 2, 11, 99, t), EffectMath.Value(noise, 1, 2, 12, 99, t)));
    }
}
