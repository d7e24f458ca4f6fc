using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace DaldeTix.Services;

/// <summary>
/// Die eine gemeinsame Tonausgabe: ein offener Ausgang auf dem gewählten Gerät (WASAPI), in den
/// jede Stimme gemischt wird. Er läuft durchgehend - ohne Stimmen spielt er Stille -, damit ein
/// Ton ohne Anlauf des Geräts kommt. Gespielt wird in der Aufstellung des Geräts (bis 7.1), sonst
/// in Stereo.
/// </summary>
public sealed class Tonmischer
{
    private static readonly object Sperre = new();
    private static Tonmischer? _gemeinsam;

    private MixingSampleProvider? _mischung;
    private readonly WasapiOut? _ausgang;
    private readonly HashSet<Tonstimme> _stimmen = new();

    /// <summary>Der gemeinsame Mischer; der erste Zugriff öffnet das Gerät.</summary>
    public static Tonmischer Gemeinsam { get { lock (Sperre) return _gemeinsam ??= new Tonmischer(); } }

    /// <summary>Was das Tongerät meldet, etwa dass es abgezogen wurde.</summary>
    public static event Action<string>? Meldung;

    /// <summary>Öffnet den Ausgang schon beim Start, damit der erste Ton nicht darauf wartet.</summary>
    public static void Vorbereiten() => _ = Gemeinsam;

    /// <summary>
    /// Schließt den Ausgang und öffnet ihn nach der jetzigen Einstellung neu. Was gerade spielt, endet.
    /// </summary>
    public static void NeuOeffnen()
    {
        Tonmischer? alt;
        lock (Sperre) { alt = _gemeinsam; _gemeinsam = null; }
        alt?.Schliessen();
        _ = Gemeinsam;
    }

    private Tonmischer()
    {
        var einstellung = Tonwahl.Einstellung;
        var wahl = Tonwahl.Gewaehlt(einstellung, Tonwahl.Geraete());
        var gewollt = Tonwahl.Spielkanaele(wahl);
        Tonwahl.Uebernommen = (einstellung.DeviceId ?? string.Empty, gewollt);

        WaveFormat format = WaveFormat.CreateIeeeFloatWaveFormat(48000, 2);
        try
        {
            (_ausgang, format) = Oeffnen(wahl, gewollt);
        }
        catch (Exception ex) when (gewollt > 2)
        {
            try
            {
                (_ausgang, format) = Oeffnen(wahl, 2);
                NurStereoAngenommen = true;
                Zustand = $"Audio: the device did not accept {Tonwahl.Aufstellung(gewollt)} ({ex.Message}) - playing in stereo.";
            }
            catch (Exception ex2) { Zustand = "No audio output: " + ex2.Message; }
        }
        catch (Exception ex) { Zustand = "No audio output: " + ex.Message; }

        Format = format;
        // Ohne Ausgang wird still gemischt.
        _mischung ??= new MixingSampleProvider(Format) { ReadFully = true };
        Tonwahl.LaeuftMit = Kanaele;
        if (_ausgang is null) return;
        _ausgang.PlaybackStopped += (_, e) =>
        {
            if (e.Exception != null) Meldung?.Invoke("Audio output stopped: " + e.Exception.Message);
        };
        _ausgang.Play();
    }

    /// <summary>Das Format jeder Stimme: Fließkomma, Abtastrate und Kanäle des Ausgangs.</summary>
    public WaveFormat Format { get; }

    public int Kanaele => Format.Channels;

    /// <summary>Das Gerät hat mehr Kanäle, nahm aber nur Stereo an.</summary>
    public bool NurStereoAngenommen { get; }

    /// <summary>Was beim Öffnen nicht wie gewollt ging; null, wenn alles lief.</summary>
    public string? Zustand { get; }

    private (WasapiOut Ausgang, WaveFormat Format) Oeffnen(Tongeraet? wahl, int kanaele)
    {
        using var geraete = new MMDeviceEnumerator();
        var geraet = wahl is null
            ? geraete.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia)
            : geraete.GetDevice(wahl.Id);
        var misch = geraet.AudioClient.MixFormat;
        // In der Aufstellung des Geräts gilt sein eigenes Format samt Kanalmaske.
        var ausgabe = misch.Channels == kanaele ? misch : new WaveFormatExtensible(misch.SampleRate, 32, kanaele);
        var format = WaveFormat.CreateIeeeFloatWaveFormat(misch.SampleRate, kanaele);
        var mischung = new MixingSampleProvider(format) { ReadFully = true };
        var ausgang = new WasapiOut(geraet, AudioClientShareMode.Shared, true, 50);
        // Erst Init sagt, ob das Gerät das Format annimmt; sonst versucht es der Aufrufer in Stereo.
        try { ausgang.Init(new Ausgabe(new SampleToWaveProvider(mischung), ausgabe)); }
        catch { ausgang.Dispose(); throw; }
        _mischung = mischung;
        return (ausgang, format);
    }

    internal void Anmelden(Tonstimme stimme) { lock (_stimmen) _stimmen.Add(stimme); }

    internal void Abmelden(Tonstimme stimme) { lock (_stimmen) _stimmen.Remove(stimme); }

    /// <summary>Eine Quelle im Format <see cref="Format"/> in die Mischung; sie fällt heraus, wenn sie endet.</summary>
    internal void Zumischen(ISampleProvider quelle) => _mischung!.AddMixerInput(quelle);

    private void Schliessen()
    {
        List<Tonstimme> alle;
        lock (_stimmen) alle = _stimmen.ToList();
        foreach (var stimme in alle) stimme.Beenden();
        _mischung!.RemoveAllMixerInputs();
        _ausgang?.Stop();
        _ausgang?.Dispose();
    }

    /// <summary>Die Mischung, dem Gerät in seinem eigenen Format gereicht (gleiche Bytes).</summary>
    private sealed class Ausgabe(IWaveProvider innen, WaveFormat format) : IWaveProvider
    {
        public WaveFormat WaveFormat => format;
        public int Read(byte[] buffer, int offset, int count) => innen.Read(buffer, offset, count);
    }
}
