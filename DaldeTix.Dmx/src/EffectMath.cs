namespace DaldeTix.Dmx;

/// <summary>The kinds of DMX effect.</summary>
public enum DmxEffectKind
{
    /// <summary>A candle or an old bulb: a noise that goes up and down per fixture, without any rhythm.</summary>
    Flicker,

    /// <summary>A light that runs along a row: one after another, each after the previous one.</summary>
    Chase,

    /// <summary>The whole row rises and falls together.</summary>
    Breathe,

    /// <summary>One value to another value, evenly and once.</summary>
    Ramp,

    /// <summary>Up to the peak and back to 0 — an envelope with attack, hold, release and repeats.</summary>
    Hit,

    /// <summary>Layered noise between a minimum and a maximum, with optional dropouts.</summary>
    Noise,

    /// <summary>On, then off — no fading at all, a hard cut.</summary>
    Strobe
}

/// <summary>The direction a chase runs in across the row.</summary>
public enum DmxChaseDirection { Forward, Backward, Bounce }

/// <summary>A DMX channel's job.</summary>
public enum DmxChannelRole { Intensity, Red, Green, Blue, White, Amber, Other }

/// <summary>
/// The value math around an effect — pure functions, no state: what one fixture comes out at at a given moment.
/// The result depends only on the effect, the fixture's position, the seed and the time, so it is the same
/// wherever it is computed.
/// </summary>
public static class EffectMath
{
    /// <summary>What one fixture is at <paramref name="t"/> after the effect's start (seconds), as a share
    /// clamped to <c>0–1</c>, with <paramref name="seed"/> used as the shared seed as well.</summary>
    public static double Value(DmxEffect e, int index, int count, int seed, double t)
        => Value(e, index, count, seed, seed, t);

    /// <summary>What one fixture is at <paramref name="t"/> after the effect's start (seconds), as a share
    /// clamped to <c>0–1</c>. Noise blends its own <paramref name="seed"/> with <paramref name="sharedSeed"/>
    /// by the effect's sync.</summary>
    public static double Value(DmxEffect e, int index, int count, int seed, int sharedSeed, double t)
    {
        var roh = e.Kind switch
        {
            DmxEffectKind.Flicker => Flicker(e, seed, t),
            DmxEffectKind.Chase => Chase(e, index, count, t),
            DmxEffectKind.Breathe => Breathe(e, index, count, t),
            DmxEffectKind.Ramp => Ramp(e, t),
            DmxEffectKind.Hit => Hit(e, t),
            DmxEffectKind.Noise => Noise(e, seed, sharedSeed, t),
            DmxEffectKind.Strobe => Strobe(e, t),
            _ => 0.0
        };
        // NaN becomes 0 and every result is clamped, so settings that push the level out of range
        // still give a valid share.
        return double.IsNaN(roh) ? 0 : Math.Clamp(roh, 0, 1);
    }

    /// <summary>Whether <paramref name="t"/> is past the last repetition of a hit — the envelope then
    /// stays at 0 for the rest. Every non-hit kind plays without an end — <c>false</c>.</summary>
    public static bool IsFinished(DmxEffect e, double t) => e.IsHit && t >= HitLength(e);

    /// <summary>A hit's whole length in seconds: its repetitions, attacks and holds, releases and pauses.</summary>
    public static double HitLength(DmxEffect e)
    {
        // Negative times count as 0. For example, attack 100, hold 200, release 300 and gap 400 ms
        // with 3 repeats give 3 × 0.6 + 2 × 0.4 = 2.6 s, with no gap after the last repeat.
        var stufe = (Math.Max(0, e.Attack) + Math.Max(0, e.Hold) + Math.Max(0, e.Release)) / 1000.0;
        var pause = Math.Max(0, e.Gap) / 1000.0;
        var n = Math.Max(1, e.Repeats);
        return n * stufe + (n - 1) * pause;
    }

    /// <summary>Random steps with a cosine fade between them, roughened by the effect's roughness.</summary>
    private static double Flicker(DmxEffect e, int seed, double t)
    {
        // The minimum speed keeps the step length finite, so a speed of 0 still moves.
        var tempo = Math.Max(0.05, e.Speed);
        var quelle = t * tempo;
        var schritt = (long)Math.Floor(quelle);
        var phase = quelle - schritt;
        var von = Streu(seed, schritt);
        var bis = Streu(seed, schritt + 1);
        var glatt = von + (bis - von) * (0.5 - 0.5 * Math.Cos(Math.PI * phase));
        var wild = Math.Clamp(e.Roughness / 100.0, 0, 1);
        // Roughness blends the smooth cosine fade toward the held step value; at 100 the level
        // jumps hard at each whole step.
        var stoss = glatt * (1 - wild) + von * wild;

        // now and then a step dips all the way down; the rougher the effect, the more often
        if (Streu(seed ^ 0x5BD1E995, schritt) < wild * 0.25)
            stoss = 1;
        // Stoss 1 is the deepest point: Base minus the full Depth, in percent.
        return (e.Base - e.Depth * stoss) / 100.0;
    }

    /// <summary>Layered noise between the effect's minimum and maximum, per fixture or shared by the effect's
    /// sync, with optional dropouts to the dropout level.</summary>
    private static double Noise(DmxEffect e, int seed, int sharedSeed, double t)
    {
        var quelle = t * Math.Max(0.01, e.Speed);
        var details = Math.Clamp(e.Detail, 1, 6);

        // 0 is the fixture's own noise, 1 the shared one
        var mischen = Math.Clamp(e.Sync, 0.0, 1.0);
        var eigen = Schichten(seed, quelle, details);
        // The XOR keeps the shared noise apart from the fixture's own noise even when seed and
        // sharedSeed are equal, as they are in the five-argument overload.
        var geteilt = Schichten(sharedSeed ^ 0x2F6B, quelle, details);
        var roh = eigen * (1 - mischen) + geteilt * mischen;

        var kurve = Math.Clamp(e.Contrast, 0.2, 5.0);
        // Contrast stretches the noise around the middle before clamping, so high contrast pushes
        // more time to the minimum or maximum.
        var pegel = Math.Clamp(0.5 + roh * kurve * 0.5, 0.0, 1.0);
        var stufe = (e.Minimum + (e.Maximum - e.Minimum) * pegel) / 100.0;

        // the dips: per fixture, or shared once the sync is at least half way
        if (e.DropoutsPerMinute > 0)
        {
            var dauer = Math.Max(10, e.DropoutMs) / 1000.0;
            var schritt = (long)Math.Floor(t / dauer);
            // Each window of length dauer is a separate trial. For example, 6 per minute with 200
            // ms windows gives a chance of 0.02 per window, so about 6 windows per minute dip.
            var wahrscheinlichkeit = e.DropoutsPerMinute / 60.0 * dauer;
            var gemeinsam = mischen >= 0.5;
            if (Streu((gemeinsam ? sharedSeed : seed) ^ 0x7D3A1, schritt) < wahrscheinlichkeit)
                stufe = e.DropoutLevel / 100.0;
        }
        return stufe;
    }

    /// <summary>Layers of noise in <c>-1..+1</c>, with the amplitude halving and the frequency doubling per level.</summary>
    private static double Schichten(int seed, double x, int detail)
    {
        double summe = 0, gewicht = 0, amp = 1, freq = 1;
        for (var o = 0; o < detail; o++)
        {
            // Each layer gets its own seed offset so the layers do not repeat each other.
            summe += Perlin(seed + o * 1013, x * freq) * amp;
            gewicht += amp;
            amp *= 0.5;
            freq *= 2;
        }
        // Dividing by the summed weights keeps the result in -1..+1 however many layers there are.
        return Math.Clamp(summe / gewicht, -1.0, 1.0);
    }

    /// <summary>As simple as possible: on for a share of the period, otherwise off.</summary>
    private static double Strobe(DmxEffect e, double t)
    {
        var rate = Math.Clamp(e.StrobeRate, 0.1, 30.0);
        var duty = Math.Clamp(e.StrobeDuty, 1, 99) / 100.0;
        var period = 1.0 / rate;
        // The phase comes from the remainder of t within one period. At 10 Hz with a duty of 25,
        // the light is on for the first 25 ms of every 100 ms.
        return t % period / period < duty ? e.Peak / 100.0 : 0;
    }

    /// <summary>1D Perlin noise, <c>-1..+1</c>: place-stable pseudo random at the whole numbers, smoothstep in between.</summary>
    internal static double Perlin(int seed, double x)
    {
        var i = (long)Math.Floor(x);
        var frac = x - i;
        var aL = Streu(seed, i) * 2 - 1;
        var aR = Streu(seed, i + 1) * 2 - 1;

        // gradient times distance, and the smoothstep to connect: no jumps
        var l = aL * frac;
        var r = aR * (frac - 1);
        // This is the quintic smoothstep 6u^5 - 15u^4 + 10u^3; its slope is zero at both whole
        // numbers, so the segments join without kinks.
        var u = frac * frac * frac * (frac * (frac * 6 - 15) + 10);
        // The gradient form alone stays near ±0.5, so it is doubled to fill more of the range;
        // Schichten clamps the result to -1..+1.
        return (l + (r - l) * u) * 2;
    }

    private static double Chase(DmxEffect e, int index, int count, double t)
    {
        count = Math.Max(1, count);
        var tempo = Math.Max(0.01, e.Speed);
        // A width covering the whole row lights every fixture fully, so there is nothing to chase.
        var width = Math.Clamp(e.Width, 1, count);
        if (width >= count)
            return 1;
        // The fade is kept above zero to avoid dividing by zero; a fade of 0 gives a near-hard
        // edge.
        var fade = Math.Max(0.001, Math.Clamp(e.Fade, 0, 100) / 100.0 * 1.5);

        double abstand;
        if (e.Direction == DmxChaseDirection.Bounce && count > 1)
        {
            var cycle = 2.0 * (count - 1);
            var r = t * tempo % cycle;
            // Bounce runs 0 to count-1 and back, so the ends are not repeated; with 5 fixtures one
            // cycle is 8 units.
            var hin = r <= count - 1 ? r : cycle - r;
            abstand = Math.Abs(index - hin);
        }
        else
        {
            var pos = t * tempo % count;
            if (e.Direction == DmxChaseDirection.Backward) pos = count - pos;
            var distance = Math.Abs(index - pos) % count;
            // Forward and backward wrap around, so the last fixture sits next to the first.
            abstand = Math.Min(distance, count - distance);
        }

        // level 1 inside the width, then a soft edge as wide as the fade
        var halb = width / 2.0;
        return 1 - Math.Clamp((abstand - halb) / fade + 0.5, 0, 1);
    }

    private static double Breathe(DmxEffect e, int index, int count, double t)
    {
        var dauer = Math.Max(0.05, e.Period);
        // Spread 100 shifts the fixtures across one full period; 0 makes them breathe together.
        var versatz = count > 1 ? Math.Clamp(e.Spread, 0, 100) / 100.0 * index / count : 0;
        var phase = t / dauer + versatz;
        var welle = 0.5 - 0.5 * Math.Cos(2 * Math.PI * phase);
        return (e.Minimum + (e.Maximum - e.Minimum) * welle) / 100.0;
    }

    private static double Ramp(DmxEffect e, double t)
    {
        // A zero or negative duration jumps straight to the end value.
        if (e.Duration <= 0) return e.To / 100.0;
        var an = Math.Clamp(t / e.Duration, 0, 1);
        return (e.From + (e.To - e.From) * an) / 100.0;
    }

    /// <summary>A hit: attack, hold, release, pause — the repetitions run back to back, and past the last one the
    /// level stays at 0 (<see cref="IsFinished"/> says so).</summary>
    private static double Hit(DmxEffect e, double t)
    {
        // This guard comes before the modulo so that no repeat runs past the last one, and
        // negative times give 0.
        if (t < 0 || t >= HitLength(e)) return 0;
        var attack = Math.Max(0, e.Attack) / 1000.0;
        var hold = Math.Max(0, e.Hold) / 1000.0;
        var release = Math.Max(0, e.Release) / 1000.0;
        var pause = Math.Max(0, e.Gap) / 1000.0;
        var zyklus = attack + hold + release + pause;
        var spitze = e.Peak / 100.0;
        var rest = zyklus > 0 ? t % zyklus : 0;
        // A zero attack starts at the peak instead of dividing by zero; a zero release likewise
        // drops straight to 0.
        if (rest < attack) return attack > 0 ? spitze * rest / attack : spitze;
        rest -= attack;
        if (rest < hold) return spitze;
        rest -= hold;
        if (rest < release) return release > 0 ? spitze * (1 - rest / release) : 0;
        return 0;
    }

    // --- the seed: a seed and a step hash to a repeatable number in 0..1 ---

    internal static double Streu(int seed, long schritt)
    {
        // the mixing runs in 64 bits and wraps around
        var h = seed * unchecked((long)0x9E3779B97F4A7C15UL) ^ schritt * unchecked((long)0xC2B2AE3D27D4EB4FUL);
        h = (h ^ (long)((ulong)h >> 33)) * unchecked((long)0xFF51AFD7ED558CCDUL);
        h = (h ^ (long)((ulong)h >> 33)) * unchecked((long)0xC4CEB9FE1A85EC53UL);
        h ^= (long)((ulong)h >> 33);
        // The top 53 bits divided by 2^53 give a uniform double in [0, 1), never exactly 1.
        return ((ulong)h >> 11) / (double)(1UL << 53);
    }

    /// <summary>FNV-1a over the upper-cased text's characters — how a name becomes a seed, so that case does not
    /// matter.</summary>
    public static int SeedOf(string? text)
    {
        unchecked
        {
            uint h = 2166136261;
            // Upper-casing first makes names that differ only in case give the same seed; null and
            // empty give the same result.
            var grossgeschrieben = (text ?? string.Empty).ToUpperInvariant();
            for (var i = 0; i < grossgeschrieben.Length; i++)
            {
                var zeichen = grossgeschrieben[i];
                h = (h ^ zeichen) * 0x0100_0193;
            }
            return (int)h;
        }
    }
}
