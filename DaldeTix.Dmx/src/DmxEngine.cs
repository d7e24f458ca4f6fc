using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DaldeTix.Core.Rules;

namespace DaldeTix.Dmx;

/// <summary>
/// The lighting engine: holds what the rules asked for (levels, channel values, running effects, the master
/// and the work light) and turns it into a frame 40 times a second, which goes to the sink the settings
/// pick. A fixture's brightness is its level, unless an effect runs on it; its intensity channel carries
/// the brightness, and a fixture without one has its other channels scaled by it.
/// </summary>
public sealed class DmxEngine : IDmxController, IDisposable
{
    /// <summary>Milliseconds between two frames.</summary>
    private const int Abstand = 25;

    private readonly object _sperre = new();
    private readonly RuleEngine? _regeln;
    private readonly Func<double> _jetzt;
    private readonly Func<DmxSettings, IDmxSink> _sinkBauen;
    private readonly Timer? _schleife;

    private IDmxSink _sink = new NullDmxSink();
    private string? _sinkSchluessel;
    private string? _sinkFehler;
    private string? _gemeldet;

    private readonly byte[] _bild = new byte[DmxUniverse.Channels];
    private readonly Dictionary<string, double> _helligkeit = new(StringComparer.OrdinalIgnoreCase);

    // What the rules asked for. Levels by fixture, values by fixture and channel name.
    private readonly Dictionary<string, Blende> _pegel = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Blende> _werte = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<Lauf> _laeufe = new();
    private readonly Blende _master = new(100);
    private bool _arbeitslicht;
    private bool _aus;

    /// <param name="rules">The rule engine that hears of <see cref="DmxHealthChanged"/>.</param>
    public DmxEngine(RuleEngine? rules = null) : this(rules, null, null, true) { }

    internal DmxEngine(RuleEngine? regeln, Func<double>? jetzt, Func<DmxSettings, IDmxSink>? sinkBauen, bool schleife)
    {
        _regeln = regeln;
        var uhr = Stopwatch.StartNew();
        _jetzt = jetzt ?? (() => uhr.Elapsed.TotalSeconds);
        _sinkBauen = sinkBauen ?? SinkFuer;
        if (schleife)
            _schleife = new Timer(_ => Takt(), null, Abstand, Abstand);
    }

    /// <summary>The settings last given to <see cref="Update"/>.</summary>
    public DmxSettings Settings { get; private set; } = new();

    /// <summary>Takes new settings; the output is opened again only when its own settings changed.</summary>
    public void Update(DmxSettings settings)
    {
        lock (_sperre)
        {
            Settings = settings;
            var schluessel = !settings.Enabled ? "" : string.Join("|", settings.Output, settings.UsbSerial,
                settings.ArtNetAddress, settings.ArtNetUniverse, settings.SacnAddress, settings.SacnUniverse, settings.NetworkInterface);
            if (schluessel == _sinkSchluessel)
                return;
            _sinkSchluessel = schluessel;
            _sink.Dispose();
            _sinkFehler = null;
            try
            {
                _sink = settings.Enabled ? _sinkBauen(settings) : new NullDmxSink();
            }
            catch (Exception fehler)
            {
                // The USB adapter missing, an address that is none: shown as the output's problem.
                _sink = new NullDmxSink();
                _sinkFehler = fehler.Message;
            }
        }
    }

    private static IDmxSink SinkFuer(DmxSettings s) => s.Output switch
    {
        DmxOutputKind.UsbPro => new UsbProSink(s.UsbSerial),
        DmxOutputKind.ArtNet => new ArtNetSink(s.ArtNetAddress, s.ArtNetUniverse, s.NetworkInterface),
        DmxOutputKind.Sacn => new SacnSink(s.SacnUniverse, s.SacnAddress, s.NetworkInterface),
        _ => new NullDmxSink()
    };

    // --- what the rules ask for ---

    public void PlayEffect(string target, string effect)
    {
        lock (_sperre)
        {
            if (Settings.FindEffect(effect) is not { } e)
                return;
            var lampen = Mitglieder(target);
            var jetzt = _jetzt();
            for (var i = 0; i < lampen.Count; i++)
            {
                // Played again, it starts from the beginning.
                _laeufe.RemoveAll(l => DmxSettings.Gleich(l.Lampe, lampen[i]) && DmxSettings.Gleich(l.Effekt, e.Name));
                _laeufe.Add(new Lauf(target, lampen[i], e.Name, i, lampen.Count, jetzt));
            }
        }
    }

    public void StopEffect(string target, string effect, double fadeSeconds)
    {
        lock (_sperre)
        {
            var lampen = Mitglieder(target);
            var jetzt = _jetzt();
            foreach (var lauf in _laeufe)
            {
                // An empty target stops it everywhere, an empty effect every effect.
                if ((string.IsNullOrWhiteSpace(target) || lampen.Contains(lauf.Lampe, StringComparer.OrdinalIgnoreCase))
                    && (string.IsNullOrWhiteSpace(effect) || DmxSettings.Gleich(lauf.Effekt, effect)))
                    lauf.Anhalten(jetzt, fadeSeconds);
            }
        }
    }

    public void SetValue(string target, string channel, double percent, double fadeSeconds)
    {
        lock (_sperre)
        {
            foreach (var lampe in Mitglieder(target).Select(Settings.FindFixture).OfType<DmxFixture>())
            {
                foreach (var kanal in lampe.Channels.Where(c => DmxSettings.Gleich(c.Name, channel)))
                {
                    // The intensity channel is the level.
                    var blende = kanal.Role == DmxChannelRole.Intensity ? Pegel(lampe.Name) : Wert(lampe, kanal);
                    blende.Ziel(percent, fadeSeconds, _jetzt());
                }
            }
        }
    }

    public void SetLevel(string target, double percent, double fadeSeconds)
    {
        lock (_sperre)
        {
            foreach (var name in Mitglieder(target))
                Pegel(name).Ziel(percent, fadeSeconds, _jetzt());
        }
    }

    public void AdjustValue(string target, double percent, double fadeSeconds)
    {
        lock (_sperre)
        {
            foreach (var name in Mitglieder(target))
            {
                var pegel = Pegel(name);
                pegel.Ziel(Math.Clamp(pegel.Nach + percent, 0, 100), fadeSeconds, _jetzt());
            }
        }
    }

    public void SetMaster(double percent, double fadeSeconds)
    {
        lock (_sperre)
            _master.Ziel(percent, fadeSeconds, _jetzt());
    }

    public void SetWorkLight(bool on)
    {
        lock (_sperre)
            _arbeitslicht = on;
    }

    public void ApplyScene(string scene)
    {
        lock (_sperre)
        {
            foreach (var eintrag in Settings.FindScene(scene)?.Entries ?? [])
                PlayEffect(eintrag.Fixture, eintrag.Effect);
        }
    }

    /// <summary>Back to the reset scene: every effect, level, value and the master forgotten, so each fixture
    /// sits at its reset value, and the reset scene's effect started.</summary>
    public void Reset()
    {
        lock (_sperre)
        {
            _laeufe.Clear();
            _pegel.Clear();
            _werte.Clear();
            _master.Ziel(100, 0, _jetzt());
            if (!string.IsNullOrWhiteSpace(Settings.Reset.StartEffect))
                PlayEffect(Settings.Reset.StartTarget, Settings.Reset.StartEffect);
        }
    }

    // --- what the app reads ---

    /// <summary>The brightness of a fixture in the last frame, in percent; of a group its brightest member.</summary>
    public double IntensityOf(string member)
    {
        lock (_sperre)
        {
            return Mitglieder(member).Select(n => _helligkeit.GetValueOrDefault(n)).DefaultIfEmpty(0).Max() * 100;
        }
    }

    /// <summary>A copy of the last frame, all 512 channels.</summary>
    public byte[] Frame
    {
        get { lock (_sperre) return (byte[])_bild.Clone(); }
    }

    // --- the frame ---

    /// <summary>Computes one frame, sends it and tells the rules when the output's problem comes or goes.</summary>
    internal void Takt()
    {
        string? problem;
        bool gewechselt;
        lock (_sperre)
        {
            // A frame still queued by the timer after Dispose.
            if (_aus)
                return;
            int genutzt;
            try
            {
                Berechnen(_jetzt());
                genutzt = Settings.Fixtures.Select(f => f.LastAddress).DefaultIfEmpty(0).Max();
            }
            catch (Exception fehler) when (fehler is InvalidOperationException or ArgumentOutOfRangeException)
            {
                // The settings page changed the show's lists while this frame read them (a throw here
                // would end the program): the next frame reads them anew.
                return;
            }
            var laenge = Math.Clamp(_sink.FrameLength(Math.Clamp(genutzt, 0, DmxUniverse.Channels)), 0, DmxUniverse.Channels);
            try
            {
                _sink.Send(_bild.AsSpan(0, laenge));
                problem = _sinkFehler ?? _sink.Problem;
            }
            catch (Exception fehler)
            {
                problem = fehler.Message;
            }
            gewechselt = (problem is null) != (_gemeldet is null);
            _gemeldet = problem;
        }
        // Raised outside the lock: a rule that answers it calls back in.
        if (gewechselt && _regeln != null)
            _ = _regeln.RaiseAsync(new DmxHealthChanged(problem is null, problem ?? string.Empty));
    }

    private void Berechnen(double jetzt)
    {
        Array.Clear(_bild);
        _helligkeit.Clear();
        _laeufe.RemoveAll(l => l.Vorbei(jetzt, Settings.FindEffect(l.Effekt)));
        var master = Math.Clamp(_master.Wert(jetzt) / 100, 0, 1);

        foreach (var lampe in Settings.Fixtures)
        {
            var hell = Helligkeit(lampe, jetzt) * master;
            _helligkeit[lampe.Name] = _arbeitslicht ? 1 : hell;
            var skala = lampe.HasIntensity ? 1 : hell;
            for (var k = 0; k < lampe.Channels.Count; k++)
            {
                var stelle = lampe.Address - 1 + k;
                if (stelle < 0 || stelle >= DmxUniverse.Channels)
                    continue;
                var kanal = lampe.Channels[k];
                double anteil;
                if (_arbeitslicht)
                    anteil = 1;
                else if (kanal.Role == DmxChannelRole.Intensity)
                    anteil = hell;
                else
                    anteil = Wert(lampe, kanal).Wert(jetzt) / 100 * skala;
                _bild[stelle] = (byte)Math.Round(Math.Clamp(anteil, 0, 1) * 255);
            }
        }
    }

    /// <summary>The level, with each running effect blended over it in the order they started.</summary>
    private double Helligkeit(DmxFixture lampe, double jetzt)
    {
        var hell = Math.Clamp(Pegel(lampe.Name).Wert(jetzt) / 100, 0, 1);
        foreach (var lauf in _laeufe.Where(l => DmxSettings.Gleich(l.Lampe, lampe.Name)))
        {
            var e = Settings.FindEffect(lauf.Effekt)!;
            var seed = e.Kind == DmxEffectKind.Flicker && e.Locked ? lauf.GeteiltSeed : lauf.EigenSeed;
            var wert = EffectMath.Value(e, lauf.Index, lauf.Anzahl, seed, lauf.GeteiltSeed, jetzt - lauf.Start);
            // A hit lands on top of the level, unless it ignores the level.
            var ziel = e.IsHit && !e.IgnoreLevel ? Math.Min(1, hell + wert) : wert;
            hell += (ziel - hell) * lauf.Gewicht(jetzt, e);
        }
        return hell;
    }

    /// <summary>The fixtures a target means: a group's members in order, or the one fixture.</summary>
    private List<string> Mitglieder(string ziel)
    {
        if (Settings.FindGroup(ziel) is { } gruppe)
            return gruppe.Fixtures.ToList();
        return Settings.FindFixture(ziel) is { } lampe ? [lampe.Name] : [];
    }

    /// <summary>A fixture's level; until a rule sets it, its value in the reset scene, else 0.</summary>
    private Blende Pegel(string lampe)
    {
        if (!_pegel.TryGetValue(lampe, out var blende))
            _pegel[lampe] = blende = new Blende(Settings.Reset.Values.GetValueOrDefault(lampe));
        return blende;
    }

    private Blende Wert(DmxFixture lampe, DmxChannel kanal)
    {
        var schluessel = lampe.Name + "\n" + kanal.Name;
        if (!_werte.TryGetValue(schluessel, out var blende))
            _werte[schluessel] = blende = new Blende(kanal.DefaultPercent);
        return blende;
    }

    public void Dispose()
    {
        _schleife?.Dispose();
        lock (_sperre)
        {
            _aus = true;
            _sink.Dispose();
        }
    }

    /// <summary>A value in percent on its way to another.</summary>
    private sealed class Blende(double wert)
    {
        private double _von = wert, _start, _dauer;
        public double Nach { get; private set; } = wert;

        public double Wert(double jetzt) => _dauer <= 0 || jetzt >= _start + _dauer
            ? Nach
            : _von + (Nach - _von) * Math.Max(0, jetzt - _start) / _dauer;

        public void Ziel(double nach, double dauer, double jetzt)
        {
            _von = Wert(jetzt);
            Nach = nach;
            _start = jetzt;
            _dauer = dauer;
        }
    }

    /// <summary>An effect running on one fixture: which member of how many, since when, and when it stops.</summary>
    private sealed class Lauf(string ziel, string lampe, string effekt, int index, int anzahl, double start)
    {
        public string Ziel { get; } = ziel;
        public string Lampe { get; } = lampe;
        public string Effekt { get; } = effekt;
        public int Index { get; } = index;
        public int Anzahl { get; } = anzahl;
        public double Start { get; } = start;
        /// <summary>The seeds of the fixture and of the target, fixed for the run.</summary>
        public int EigenSeed { get; } = EffectMath.SeedOf(lampe);
        public int GeteiltSeed { get; } = EffectMath.SeedOf(ziel);
        private double? _ende;
        private double _auslauf;

        public void Anhalten(double jetzt, double auslauf)
        {
            if (_ende is { } ende && ende + _auslauf <= jetzt + auslauf)
                return;
            _ende = jetzt;
            _auslauf = auslauf;
        }

        /// <summary>Gone from the settings, a hit played through, or faded out after its stop.</summary>
        public bool Vorbei(double jetzt, DmxEffect? e)
        {
            if (e is null || EffectMath.IsFinished(e, jetzt - Start))
                return true;
            if (_ende is null && e.StopAfter > 0 && jetzt - Start >= e.StopAfter)
                Anhalten(Start + e.StopAfter, e.FadeOut);
            return _ende is { } ende && jetzt >= ende + _auslauf;
        }

        /// <summary>How much of the effect shows: rising over its fade-in, falling over the stop's fade.</summary>
        public double Gewicht(double jetzt, DmxEffect e)
        {
            var gewicht = e.FadeIn > 0 ? Math.Clamp((jetzt - Start) / e.FadeIn, 0, 1) : 1;
            if (_ende is { } ende)
                gewicht *= _auslauf > 0 ? Math.Clamp(1 - (jetzt - ende) / _auslauf, 0, 1) : 0;
            return gewicht;
        }
    }
}
