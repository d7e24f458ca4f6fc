using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;
using StbVorbisSharp;

namespace DaldeTix.Services;

/// <summary>
/// OGG als WaveStream, mehrkanalfähig, dekodiert mit StbVorbisSharp.
///
/// Die Kanäle kommen in Vorbis-Folge (xiph.org Vorbis_I_spec.html, 4.3.9) und werden
/// als WAVE_FORMAT_IEEE_FLOAT-Rahmen in die WAVE-Folge umgestellt
/// (FL FR FC LFE, dann die hinteren und seitlichen Kanäle):
///
///   3 FL FC FR   5 FL FC FR RL RR (5.0)   6 FL FC FR RL RR LFE (5.1)
///   7 FL FC FR SL SR RC LFE (6.1)   8 FL FC FR SL SR RL RR LFE (7.1)
///
/// Alle anderen Kanalzahlen (Mono, Stereo, Quadro) bleiben in ihrer Folge.
/// </summary>
internal sealed class OggSurroundLeser : WaveStream
{
    private readonly Vorbis _vorbis;
    private GCHandle _griff;
    private readonly int _kanaele;
    private readonly int[] _herkunft;
    private readonly long _laenge;
    private int _stueckAb;
    private int _stueckAnzahl;
    private long _position;
    private float[] _stueck = Array.Empty<float>();

    public OggSurroundLeser(string pfad)
    {
        // Der Dekoder liest aus dem Array weiter - also bleibt es angepinnt,
        // solange der Leser lebt.
        var bytes = File.ReadAllBytes(pfad);
        // If the decoder rejects the bytes, the pin is released at once.
        _griff = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try { _vorbis = Vorbis.FromMemory(bytes); }
        catch (Exception) { _griff.Free(); throw; }

        _kanaele = _vorbis.Channels;
        _herkunft = Herkunft(_kanaele);
        WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(_vorbis.SampleRate, _kanaele);
        // Samples per channel times BlockAlign gives bytes. For 48000 samples in six channels that
        // is 48000 × 24 = 1,152,000.
        _laenge = StbVorbis.stb_vorbis_stream_length_in_samples(_vorbis.StbVorbis) * WaveFormat.BlockAlign;
    }

    /// <summary>Dekoder-Kanal je Ausgabekanal (von Vorbis- in WAVE-Kanalfolge).</summary>
    internal static int[] Herkunft(int kanaele) => kanaele switch
    {
        3 => new[] { 0, 2, 1 },
        5 => new[] { 0, 2, 1, 3, 4 },
        6 => new[] { 0, 2, 1, 5, 3, 4 },
        7 => new[] { 0, 2, 1, 6, 5, 3, 4 },
        8 => new[] { 0, 2, 1, 7, 5, 6, 3, 4 },
        _ => Geradeaus(kanaele),
    };

    private static int[] Geradeaus(int kanaele)
    {
        var geradeaus = new int[kanaele];
        for (var i = 0; i < kanaele; i++) geradeaus[i] = i;
        return geradeaus;
    }

    public override WaveFormat WaveFormat { get; }
    public override long Length => _laenge;

    public override long Position
    {
        get => _position;
        set
        {
            // Rounds down to a whole frame: 100 with BlockAlign 24 gives frame 4, position 96.
            var frame = Math.Max(0, value) / WaveFormat.BlockAlign;
            if (frame == 0) _vorbis.Restart();
            else StbVorbis.stb_vorbis_seek(_vorbis.StbVorbis, (uint)frame);
            // Decoded samples from before the seek are dropped so they do not play at the new
            // position.
            _stueckAb = 0;
            _stueckAnzahl = 0;
            _position = frame * WaveFormat.BlockAlign;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Only whole frames are handed out: a request of 100 bytes at BlockAlign 24 returns at
        // most 96.
        count -= count % WaveFormat.BlockAlign;

        var gelesen = 0;
        while (gelesen < count)
        {
            if (_stueckAnzahl == 0 && !Nachholen()) break;

            var schritt = Math.Min(_stueckAnzahl, (count - gelesen) / sizeof(float));
            Buffer.BlockCopy(_stueck, _stueckAb * sizeof(float), buffer, offset + gelesen, schritt * sizeof(float));
            _stueckAb += schritt;
            _stueckAnzahl -= schritt;
            gelesen += schritt * sizeof(float);
        }

        _position += gelesen;
        return gelesen;
    }

    private bool Nachholen()
    {
        _vorbis.SubmitBuffer();
        var rahmen = _vorbis.Decoded;
        if (rahmen <= 0) return false; // Dateiende

        var samples = rahmen * _kanaele;
        if (_stueck.Length < samples) _stueck = new float[samples];

        var roh = _vorbis.SongBuffer;
        for (var i = 0; i < rahmen; i++)
        {
            var von = i * _kanaele;
            for (var k = 0; k < _kanaele; k++)
                _stueck[von + k] = roh[von + _herkunft[k]] / 32768f;
        }

        _stueckAb = 0;
        _stueckAnzahl = samples;
        return true;
    }

    protected override void Dispose(bool disposing)
    {
        // The finalizer passes false and leaves the decoder alone. The pinned array is freed in
        // both cases.
        if (disposing) _vorbis.Dispose();
        if (_griff.IsAllocated) _griff.Free();
        base.Dispose(disposing);
    }

    // Tonspuren, die nie jemand freigibt, lösen den angepinnten Speicher im Finalisierer.
    ~OggSurroundLeser() => Dispose(false);
}
