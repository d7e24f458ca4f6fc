using System.IO;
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
        ".wav" => new WaveFileReader(pfad),
        _ => new MediaFoundationReader(pfad),
    };

    /// <summary>Die Quelle in Kanälen und Abtastrate von <paramref name="ziel"/>.</summary>
    public static ISampleProvider AufFormat(ISampleProvider quelle, WaveFormat ziel)
    {
        if (quelle.WaveFormat.Channels != ziel.Channels)
            quelle = new Kanalwandler(quelle, ziel.Channels);
        if (quelle.WaveFormat.SampleRate != ziel.SampleRate)
            quelle = new WdlResamplingSampleProvider(quelle, ziel.SampleRate);
        return quelle;
    }

    /// <summary>
    /// Verteilt die Kanäle (WAVE-Folge FL FR FC LFE BL BR SL SR) auf eine andere Kanalzahl: Mono auf
    /// links und rechts, Mehrkanal nach Stereo heruntergemischt (Mitte und hinten je 0,707), sonst
    /// Kanal für Kanal, fehlende still.
    /// </summary>
    private sealed class Kanalwandler : ISampleProvider
    {
        private const float Halb = 0.7071f;
        private readonly ISampleProvider _quelle;
        private readonly float[,] _matrix;   // [Ziel, Quelle]
        private float[] _puffer = Array.Empty<float>();

        public Kanalwandler(ISampleProvider quelle, int kanaele)
        {
            _quelle = quelle;
            WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(quelle.WaveFormat.SampleRate, kanaele);
            var von = quelle.WaveFormat.Channels;
            _matrix = new float[kanaele, von];
            if (von == 1)
                for (var z = 0; z < Math.Min(kanaele, 2); z++) _matrix[z, 0] = 1;
            else if (kanaele == 2 && von > 2)
            {
                _matrix[0, 0] = 1; _matrix[1, 1] = 1;
                _matrix[0, 2] = Halb; _matrix[1, 2] = Halb;
                for (var q = 4; q < von; q++) _matrix[(q - 4) % 2, q] = Halb;
            }
            else
                for (var k = 0; k < Math.Min(kanaele, von); k++) _matrix[k, k] = 1;
        }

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
