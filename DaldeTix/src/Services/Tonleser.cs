using System.IO;
using NAudio.Dmo;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace DaldeTix.Services;

/// <summary>Öffnet Tondateien und bringt sie in das Format des Mischers.</summary>
internal static class Tonleser
{
    /// <summary>Der passende Leser zur Endung: OGG mehrkanalig selbst, WAV direkt, alles andere über Media Foundation.</summary>
    public static WaveStream Oeffnen(string pfad) => Path.GetExtension(pfad).ToLowerInvariant() switch
    {
        ".ogg" => new OggSurroundLeser(pfad),
        ".wav" => Einfach(new WaveFileReader(pfad)),
        _ => new MediaFoundationReader(pfad),
    };

    /// <summary>
    /// NAudio wandelt nur PCM und Float in Proben: eine WAV in WAVE_FORMAT_EXTENSIBLE mit solchen Proben wird
    /// im einfachen Format ihrer Proben gelesen und behält ihre Kanalmaske.
    /// </summary>
    private static WaveStream Einfach(WaveFileReader datei)
    {
        if (datei.WaveFormat is not WaveFormatExtraData { Encoding: WaveFormatEncoding.Extensible, ExtraSize: >= 22 } format) return datei;
        // Nach wValidBitsPerSample und dwChannelMask folgt das SubFormat der Proben.
        var art = new Guid(format.ExtraData.AsSpan(6, 16));
        if (art == AudioMediaSubtypes.MEDIASUBTYPE_PCM)
            return new WavMitMaske(datei, new WaveFormat(format.SampleRate, format.BitsPerSample, format.Channels));
        if (art == AudioMediaSubtypes.MEDIASUBTYPE_IEEE_FLOAT)
            return new WavMitMaske(datei, WaveFormat.CreateIeeeFloatWaveFormat(format.SampleRate, format.Channels));
        return datei;
    }

    /// <summary>Eine WAV im einfachen Format ihrer Proben, mit der Kanalmaske ihres WAVE_FORMAT_EXTENSIBLE.</summary>
    internal sealed class WavMitMaske(WaveFileReader datei, WaveFormat format) : WaveStream
    {
        public int? Maske { get; } = Tonausgang.Maske(datei.WaveFormat);
        public override WaveFormat WaveFormat => format;
        public override long Length => datei.Length;
        public override long Position { get => datei.Position; set => datei.Position = value; }
        public override int Read(byte[] buffer, int offset, int count) => datei.Read(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing) datei.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Die Quelle in Kanälen und Abtastrate von <paramref name="ziel"/>.</summary>
    /// <param name="maske">Die Lautsprecher der Quelle (Kanalmaske der Datei); ohne sie die übliche für ihre Kanalzahl.</param>
    public static ISampleProvider AufFormat(ISampleProvider quelle, WaveFormat ziel, int? maske = null)
    {
        // Umgerechnet wird bei den wenigeren Kanälen: vor dem Verteilen auf mehr, nach dem Mischen auf weniger.
        var mehr = quelle.WaveFormat.Channels < ziel.Channels;
        if (mehr) quelle = AufRate(quelle, ziel.SampleRate);
        if (quelle.WaveFormat.Channels != ziel.Channels)
            quelle = new Kanalwandler(quelle, ziel.Channels, maske ?? Tonausgang.Ueblich(quelle.WaveFormat.Channels));
        return mehr ? quelle : AufRate(quelle, ziel.SampleRate);
    }

    private static ISampleProvider AufRate(ISampleProvider quelle, int rate) =>
        quelle.WaveFormat.SampleRate == rate ? quelle : new WdlResamplingSampleProvider(quelle, rate);

    /// <summary>
    /// Verteilt die Kanäle auf eine andere Kanalzahl: Mono auf links und rechts, Mehrkanal nach
    /// Stereo je nach Lautsprecher der Maske heruntergemischt (Mitte auf beide, hinten und seitlich je
    /// 0,707, LFE nicht), sonst Kanal für Kanal, fehlende still.
    /// </summary>
    private sealed class Kanalwandler : ISampleProvider
    {
        private const float Halb = 0.7071f;
        private readonly ISampleProvider _quelle;
        private readonly float[,] _matrix;   // [Ziel, Quelle]
        private float[] _puffer = Array.Empty<float>();

        public Kanalwandler(ISampleProvider quelle, int kanaele, int maske)
        {
            _quelle = quelle;
            WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(quelle.WaveFormat.SampleRate, kanaele);
            var von = quelle.WaveFormat.Channels;
            _matrix = new float[kanaele, von];
            if (von == 1)
                for (var z = 0; z < Math.Min(kanaele, 2); z++) _matrix[z, 0] = 1;
            else if (kanaele == 2 && von > 2)
            {
                // Der q-te Kanal ist der Lautsprecher des q-ten gesetzten Bits der Maske.
                var bit = 1u;
                for (var q = 0; q < von; q++, bit <<= 1)
                {
                    while (bit != 0 && ((uint)maske & bit) == 0) bit <<= 1;
                    (_matrix[0, q], _matrix[1, q]) = Anteile(bit);
                }
            }
            else
                for (var k = 0; k < Math.Min(kanaele, von); k++) _matrix[k, k] = 1;
        }

        /// <summary>Links und rechts für einen Lautsprecher der WAVE-Maske: vorn voll, hinten und seitlich 0,707, die Mitte auf beide.</summary>
        private static (float, float) Anteile(uint lautsprecher) => lautsprecher switch
        {
            0x1 or 0x40 or 0x1000 => (1, 0),                            // FL, FLC, TFL
            0x2 or 0x80 or 0x4000 => (0, 1),                            // FR, FRC, TFR
            0x10 or 0x200 or 0x8000 => (Halb, 0),                       // BL, SL, TBL
            0x20 or 0x400 or 0x20000 => (0, Halb),                      // BR, SR, TBR
            0x4 or 0x100 or 0x800 or 0x2000 or 0x10000 => (Halb, Halb), // FC, BC, TC, TFC, TBC
            _ => (0, 0),                                                // LFE, oder kein Lautsprecher
        };

        public WaveFormat WaveFormat { get; }

        public int Read(float[] buffer, int offset, int count)
        {
            int von = _quelle.WaveFormat.Channels, nach = WaveFormat.Channels;
            var rahmen = count / nach;
            if (_puffer.Length < rahmen * von) _puffer = new float[rahmen * von];
            var gelesen = _quelle.Read(_puffer, 0, rahmen * von) / von;
            for (var r = 0; r < gelesen; r++)
                for (var z = 0; z < nach; z++)
                {
                    float summe = 0;
                    for (var q = 0; q < von; q++) summe += _matrix[z, q] * _puffer[r * von + q];
                    buffer[offset + r * nach + z] = summe;
                }
            return gelesen * nach;
        }
    }
}
