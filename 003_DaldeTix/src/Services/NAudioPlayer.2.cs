using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using DaldeTix.Core.Rules;

namespace DaldeTix.Services;

/// <summary>
/// Spielt Audiodateien über NAudio (WaveOutEvent) ab.
/// Mehrere Stimmen gleichzeitig, Basis-Lautstärke, Loop-Flag und Ein-/Ausblenden
/// direkt aus den Regeln.
/// </summary>
public sealed class NAudioPlayer : IAudioPlayer, IDisposable
{
    private readonly IMessageLog _log;
    private readonly object _gate = new();
    private readonly List<Voice> _voices = [];
    private bool _disposed;

    /// <summary>
    /// Ein-/Ausblendstrecke in Sekunden – Mindestdauer gegen Knacken.
    /// Ein abrupt geschnittenes Audiosignal klickt;
    /// kurzes Ausblenden bis zur Stille macht Stopp weich.
    /// </summary>
    internal const double AntiKnackSekunden = 0.012;


    public NAudioPlayer(IMessageLog? log = null)
    {
        _log = log ?? NullMessageLog.Instance;
    }

    /// <param name="volume">Einzel-Lautstärke des Auftrags, 0.0–1.0.</param>
    /// <param name="fadeInSeconds">wie lange eingeblendet wird; 0 = harter Start.</param>
    public void Play(string fileName, double volume = 1.0, bool loop = false, double fadeInSeconds = 0)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            return;

        // File names are relative to the media folder, matching the relative paths the audio pick
        // list offers.
        var pfad = Path.Combine(AppPaths.MediaFolder, fileName);
        if (!File.Exists(pfad))
        {
            _log.Write($"Tondatei nicht gefunden: {fileName}");
            return;
        }

        WaveStream? quelle = null;
        WaveOutEvent? geraet = null;
        try
        {
            quelle = Tonleser.Oeffnen(pfad);

            // Looping is added on the byte stream before sample conversion, so the loop rewinds
            // the reader itself and the fade and volume chain stays the same.
            ISampleProvider sample = loop
                ? new LoopStream(quelle).ToSampleProvider()
                : quelle.ToSampleProvider();

            // Chain order: source, stereo, fixed cue volume, then fade. The fade starts at gain 0
            // and ramps to 1, so even a fade-in of 0 gets at least the anti-click ramp.
            FadeProvider blende = new(new VolumeSampleProvider(Tonleser.AlsStereo(sample))
            { Volume = (float)Math.Clamp(volume, 0.0, 1.0) }, 0f);
            blende.FadeTo(1f, Math.Max(fadeInSeconds, AntiKnackSekunden));

            geraet = new WaveOutEvent();
            geraet.Init(blende);

            var stimme = new Voice(fileName, geraet, quelle, blende);
            // When the device ends, whether at the end of the file, on Stop or on an error, the
            // voice removes itself from the list and releases its device and reader.
            geraet.PlaybackStopped += (_, e) =>
            {
                if (e.Exception != null)
                    _log.Write($"Wiedergabefehler bei {fileName}: {e.Exception.Message}");
                Remove(stimme);
            };

            lock (_gate)
            {
                // Dispose may run between building the voice and adding it; the voice is then
                // released here and never started.
                if (_disposed)
                {
                    stimme.Dispose();
                    return;
                }
                _voices.Add(stimme);
            }
            // Play starts outside the lock so a slow device start cannot block Stop, StopAll or
            // IsAnythingPlaying.
            geraet.Play();
        }
        catch (Exception ex)
        {
            _log.Write($"{fileName} konnte nicht abgespielt werden: {ex.Message}");
            geraet?.Dispose();
            quelle?.Dispose();
        }
    }

    public void Stop(string fileName, double fadeOutSeconds = 0)
    {
        List<Voice> treffer;
        // The matches are copied under the lock and stopped outside it, because stopping can lead
        // to Remove, which takes the same lock.
        lock (_gate)
            treffer = _voices.Where(v => string.Equals(v.FileName, fileName, StringComparison.OrdinalIgnoreCase)).ToList();

        foreach (var stimme in treffer)
            stimme.Stop(fadeOutSeconds);
    }

    public void StopAll(double fadeOutSeconds = 0)
    {
        List<Voice> alle;
        lock (_gate)
            alle = [.. _voices];

        foreach (var stimme in alle)
            stimme.Stop(fadeOutSeconds);
    }

    public bool IsAnythingPlaying
    {
        get
        {
            lock (_gate)
                return _voices.Count > 0;
        }
    }

    private void Remove(Voice voice)
    {
        lock (_gate)
            _voices.Remove(voice);
        voice.Dispose();
    }

    public void Dispose()
    {
        List<Voice> restliche;
        // Setting _disposed under the lock makes a second Dispose return at once and stops later
        // Play calls from adding voices.
        lock (_gate)
        {
            if (_disposed) return;
            _disposed = true;
            restliche = [.. _voices];
            _voices.Clear();
        }
        foreach (var stimme in restliche)
        {
            // StopQuietly ends at once with no fade, since the player is going away.
            stimme.StopQuietly();
            stimme.Dispose();
        }
    }

    /// <summary>Eine einzelne Wiedergabe-Stimme.</summary>
    private sealed class Voice : IDisposable
    {
        private int _disposed;

        public Voice(string fileName, WaveOutEvent device, WaveStream reader, FadeProvider blende)
        {
            FileName = fileName;
            Device = device;
            Reader = reader;
            Blende = blende;
        }

        public FadeProvider Blende { get; }

        /// <summary>
        /// Beendet die Stimme mit dem geforderten Mindest-Ausblenden (Anti-Knack).
        /// Die Wirkung wird aus dem Provider gelesen – WaveOutEvent meldet kein
        /// Ende, wenn der Strom von selbst ausblendet.
        /// </summary>
        public void Stop(double fadeOutSeconds)
        {
            // A fade of 0 still ramps for AntiKnackSekunden, so Stop never cuts the signal hard.
            fadeOutSeconds = Math.Max(fadeOutSeconds, AntiKnackSekunden);
            Blende.FadeTo(0f, fadeOutSeconds);
            // The device is stopped only after the ramp plus 120 ms. IsSilent is checked first, so
            // a fade-in started in the meantime keeps the voice running.
            Task.Delay(TimeSpan.FromSeconds(fadeOutSeconds) + TimeSpan.FromMilliseconds(120))
                .ContinueWith(_ =>
                {
                    if (Blende.IsSilent)
                        StopQuietly();
                }, TaskScheduler.Default);
        }

        public string FileName { get; }
        public WaveOutEvent Device { get; }
        public WaveStream Reader { get; }

        public void StopQuietly()
        {
            try { Device.Stop(); } catch { }
        }

        public void Dispose()
        {
            // Dispose can be reached from Remove and from the player's Dispose; the exchange lets
            // only the first call release the device and reader.
            if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
            try { Device.Dispose(); } catch { }
            try { Reader.Dispose(); } catch { }
        }
    }

    /// <summary>
    /// Lautstärken-Blende mit linearer Rampe über die Zeit –
    /// genutzt für Ein- und Ausblenden. Die volle Lautstärke liegt VOR der Blende.
    /// </summary>
    internal sealed class FadeProvider : ISampleProvider
    {
        private readonly ISampleProvider _source;
        private readonly object _gate = new();
        private float _gain;
        private float _target;
        private float _stepPerFrame;

        public FadeProvider(ISampleProvider source, float startGain)
        {
            _source = source;
            _gain = startGain;
            _target = startGain;
        }

        public WaveFormat WaveFormat => _source.WaveFormat;

        public float Gain
        {
            get { lock (_gate) return _gain; }
        }

        public bool IsSilent
        {
            get { lock (_gate) return _target <= 0f && _gain <= 0f; }
        }

        /// <summary>Blendet bis <paramref name="target"/> in den übergebenen Sekunden.</summary>
        public void FadeTo(float target, double seconds)
        {
            lock (_gate)
            {
                _target = target;
                // One step per frame, so at 44100 Hz a 0.012 s fade is about 529 frames. Under one
                // frame, the gain jumps straight to the target.
                double frames = seconds * WaveFormat.SampleRate;
                if (frames < 1)
                {
                    _gain = target;
                    _stepPerFrame = 0f;
                    return;
                }
                // The step comes from the current gain, so a new FadeTo during a running ramp goes
                // on smoothly from where the gain is now.
                _stepPerFrame = (float)((target - _gain) / frames);
            }
        }

        public int Read(float[] buffer, int offset, int count)
        {
            int read = _source.Read(buffer, offset, count);
            int channels = WaveFormat.Channels;

            lock (_gate)
            {
                // The gain is held constant across all channels of a frame and changes only
                // between frames, so the channels stay in balance.
                for (int frame = 0; frame < read; frame += channels)
                {
                    for (int c = 0; c < channels && frame + c < read; c++)
                        buffer[offset + frame + c] *= _gain;

                    if (_stepPerFrame != 0f)
                    {
                        _gain += _stepPerFrame;
                        // The gain is clamped at the target so that float steps never overshoot
                        // it, which would give negative gain on fade-out or gain over 1 on
                        // fade-in.
                        if ((_stepPerFrame > 0f && _gain >= _target) ||
                            (_stepPerFrame < 0f && _gain <= _target))
                        {
                            _gain = _target;
                            _stepPerFrame = 0f;
                        }
                    }
                }
            }

            return read;
        }
    }

    /// <summary>
    /// Spielt ein <see cref="WaveStream"/> in einer Endlosschleife.
    /// </summary>
    private sealed class LoopStream : WaveStream
    {
        private readonly WaveStream _source;

        public LoopStream(WaveStream source)
        {
            _source = source;
        }

        public override WaveFormat WaveFormat => _source.WaveFormat;
        public override long Length => _source.Length;

        public override long Position
        {
            get => _source.Position;
            set => _source.Position = value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int bisher = 0;
            while (bisher < count)
            {
                int gelesen = _source.Read(buffer, offset + bisher, count - bisher);
                // At the end of the source it rewinds to the start and reads again, so the buffer
                // is filled completely across the wrap.
                if (gelesen == 0)
                {
                    // End of file at position 0 means there is nothing to read; breaking here
                    // avoids an endless loop.
                    if (_source.Position == 0)
                        break; // leere Datei – nichts zu spielen
                    _source.Position = 0;
                }
                bisher += gelesen;
            }
            return bisher;
        }
    }
}
