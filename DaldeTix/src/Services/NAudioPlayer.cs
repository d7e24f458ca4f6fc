using System.IO;
using DaldeTix.Core.Rules;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace DaldeTix.Services;

/// <summary>
/// Plays the show's sound effects. Any number can run at once; each has its
/// own volume and can fade in and out.
///
/// Every sound goes through the one shared Tonmischer, which brings it to the
/// output the computer has - stereo, or surround where the computer has more channels.
/// </summary>
public sealed class NAudioPlayer : IAudioPlayer
{
    // Jeglicher Ton geht durch den einen Tonmischer - siehe Tonmischer.Gemeinsam.
    private static Tonmischer _mischer => Tonmischer.Gemeinsam;

    /// <summary>
    /// Receives device messages from the static Tonmischer.Meldung event, so Dispose must
    /// unsubscribe or the static event keeps this player alive.
    /// </summary>
    private readonly IMessageLog _log;
    private readonly object _gate = new();
    /// <summary>
    /// Holds only voices that have not reported Beendet yet. Every access goes through _gate,
    /// because end handlers call Remove from another thread.
    /// </summary>
    private readonly List<Voice> _voices = new();
    private bool _disposed;

    /// <summary>
    /// Kürzestes Austönen beim Abschalten, gegen das Knacken eines abgeschnittenen Tons.
    /// </summary>
    internal const double AntiKnackSekunden = 0.012;

    public NAudioPlayer(IMessageLog? log = null)
    {
        _log = log ?? NullMessageLog.Instance;
        // Unsubscribed in Dispose.
        Tonmischer.Meldung += GeraetGemeldet;

        if (_mischer.Kanaele > 2)
            _log.Write($"Audio output: {_mischer.Kanaele} channels (surround).");

        // Wird die Tonwahl geprüft, meldet das Programm beim Start, wenn der gewählte
        // Ausgang nicht zu dem passt, was der Mischer hört.
        if (Tonwahl.WirdGeprueft)
        {
            try
            {
                var lage = Tonwahl.Lage(Tonwahl.Einstellung, Tonwahl.Geraete(), _mischer.Kanaele);
                if (!lage.InOrdnung)
                    _log.Write("Audio: " + lage.Meldung);
            }
            catch (Exception)
            {
                // Die Diagnose darf den Start nie verhindern.
            }
        }

        var zustand = _mischer.Zustand;
        if (zustand != null) _log.Write(zustand);
    }

    private void GeraetGemeldet(string meldung) => _log.Write(meldung);

    /// <summary>
    /// Einmal stumm anspielen, damit das Ausgabegerät wach ist, bevor der erste Cue kommt.
    ///
    /// Danach wird aus dem Medienordner je eine Datei jeder Tonendung (mp3, wav, ogg)
    /// stumm angespielt, damit auch die Leser dafür schon einmal gelaufen sind.
    /// </summary>
    internal static Task Vorwaermen()
    {
        return Task.Run(() =>
        {
            try
            {
                // Half a second of silence: 22050 zero bytes at 16-bit mono are 11025 samples at
                // 22050 Hz.
                StummAnspielen(new RawSourceWaveStream(new MemoryStream(new byte[22050]), new WaveFormat(22050, 16, 1)));
                if (!Directory.Exists(AppPaths.MediaFolder)) return;

                // Endung klein vergleichen - "sound.WAV" ist genauso eine Tonspur
                // wie "sound.wav".
                var dateien = Directory.EnumerateFiles(AppPaths.MediaFolder, "*", SearchOption.AllDirectories)
                    .GroupBy(d => Path.GetExtension(d).ToLowerInvariant())
                    .Where(g => g.Key is ".mp3" or ".wav" or ".ogg")
                    .Select(g => g.First())
                    .ToList();

                foreach (var datei in dateien)
                    StummAnspielen(Tonleser.Oeffnen(datei));
            }
            catch (Exception)
            {
                // Vorwärmen ist nie Pflicht.
            }
        });
    }

    private static void StummAnspielen(WaveStream leser)
    {
        Tonstimme? stimme = null;
        try
        {
            // Volume 0 and no fade-in, as in Play's arguments. Looping keeps a short file from
            // ending before the two 60 ms waits are over.
            stimme = new Tonstimme(_mischer, new LoopStream(leser).ToSampleProvider(), leser, 0, 0);
            stimme.Play();
            Thread.Sleep(60);
            stimme.Ausblenden(0);
            Thread.Sleep(60); // Gerätepuffer auslaufen lassen
        }
        catch (Exception)
        {
            // Der Leser gehörte der Stimme, sobald sie stand; stand sie nie, gehört er uns.
            if (stimme == null) leser.Dispose();
        }
        finally { stimme?.Beenden(); }
    }

    public void Play(string fileName, double volume = 1.0, bool loop = false, double fadeInSeconds = 0)
        => Play(fileName, volume, loop, fadeInSeconds, null);

    /// <summary>Eine Stimmliste anlegen, in die Play() die gestarteten und verklungenen Stimmen einträgt.</summary>
    public Tonmitschrift Mitschreiben() => new(this);

    internal void Play(string fileName, double volume, bool loop, double fadeInSeconds, Tonmitschrift? mitschrift)
    {
        if (string.IsNullOrWhiteSpace(fileName)) return;

        var path = Path.Combine(AppPaths.MediaFolder, fileName);
        if (!File.Exists(path))
        {
            // The file may have been removed after the show was made. Don't crash over it.
            _log.Write("Sound file not found: " + fileName);
            return;
        }

        WaveStream? reader = null;
        Tonstimme? stimme = null;
        try
        {
            // Erst aufmachen, dann die Stimme: kommt der Leser nicht auf, steht keine Stimme.
            reader = Tonleser.Oeffnen(path);
            // Volume is clamped to 0..1, so 1.5 plays at 1 and -0.2 plays at 0.
            stimme = new Tonstimme(_mischer, loop ? new LoopStream(reader).ToSampleProvider() : reader.ToSampleProvider(),
                reader, Math.Max(0, Math.Min(1, volume)), fadeInSeconds);

            // Deklariert, damit der Beendet-Handler seine eigene Stimme wieder lösen kann.
            var voice = new Voice(fileName, stimme);
            // Wired before Play, so a voice that fails at once still leaves the list and the
            // Tonmitschrift.
            stimme.Beendet += fehler =>
            {
                if (fehler != null)
                    _log.Write("Playback error in " + fileName + ": " + fehler.Message);
                Remove(voice);
                mitschrift?.Verklungen(stimme);
            };

            lock (_gate)
            {
                // Dispose may have run while the file was opening. The voice then ends here
                // instead of landing in the cleared list, where nothing would stop it.
                if (_disposed) { stimme.Beenden(); return; }
                _voices.Add(voice);
            }

            // Recorded before Play, so the start is logged before playback can end.
            mitschrift?.Gestartet(stimme);
            stimme.Play();
        }
        catch (Exception ex)
        {
            _log.Write($"{fileName} could not be played: {ex.Message}");
            // Once the voice exists it owns the reader and releases it in Beenden.
            if (stimme != null) stimme.Beenden();
            else reader?.Dispose(); // Stimme nie entstanden: der Leser gehört immer noch uns
        }
    }

    public void Stop(string fileName, double fadeOutSeconds = 0)
    {
        List<Voice> hits;
        // The match ignores case, so every running copy of the file fades. A snapshot is taken so
        // the lock is not held while voices fade and their end handlers call Remove.
        lock (_gate)
            hits = _voices.Where(v => string.Equals(v.FileName, fileName, StringComparison.OrdinalIgnoreCase)).ToList();

        foreach (var voice in hits)
            voice.Stop(fadeOutSeconds);
    }

    public void StopAll(double fadeOutSeconds = 0)
    {
        List<Voice> hits;
        lock (_gate) { hits = _voices.ToList(); }
        foreach (var voice in hits) voice.Stop(fadeOutSeconds);
    }

    public bool IsAnythingPlaying
    {
        // A voice that is still fading out counts until it reports Beendet.
        get { lock (_gate) { return _voices.Count > 0; } }
    }

    private void Remove(Voice voice)
    {
        lock (_gate) { _voices.Remove(voice); }
    }

    public void Dispose()
    {
        List<Voice> all;
        lock (_gate)
        {
            // A second Dispose does nothing.
            if (_disposed) return;
            _disposed = true;
            all = _voices.ToList();
            _voices.Clear();
        }

        Tonmischer.Meldung -= GeraetGemeldet;
        // Each voice is stopped on its own, so one that throws does not leave the rest playing.
        foreach (var voice in all) voice.StopQuietly();
    }

    private sealed class Voice
    {
        public Voice(string fileName, Tonstimme stimme)
        {
            FileName = fileName;
            Stimme = stimme;
        }

        public string FileName { get; }
        public Tonstimme Stimme { get; }

        public void Stop(double fadeOutSeconds) => Stimme.Ausblenden(fadeOutSeconds);

        public void StopQuietly()
        {
            try
            {
                Stimme.Beenden();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Per-voice gain ramp. FadeTo runs on the control thread while Read runs on the audio thread,
    /// hence the lock around both.
    /// </summary>
    internal sealed class FadeProvider : ISampleProvider
    {
        private readonly ISampleProvider _source;
        private readonly object _gate = new();

        private float _gain;
        private float _target;
        private float _stepPerFrame;   // per frame, not per sample - see Read()

        public FadeProvider(ISampleProvider source, float startGain)
        {
            _source = source;
            _gain = startGain;
            _target = startGain;
        }

        public WaveFormat WaveFormat => _source.WaveFormat;

        public float Gain { get { lock (_gate) return _gain; } }

        /// <summary>True once this voice has faded fully out.</summary>
        public bool IsSilent { get { lock (_gate) return _target <= 0f && _gain <= 0f; } }

        public void FadeTo(float target, double seconds)
        {
            lock (_gate)
            {
                _target = target;

                var frames = seconds * WaveFormat.SampleRate;
                // Under one frame there is nothing to ramp, so the gain jumps. With 0 seconds the
                // change takes effect at the next Read.
                if (frames < 1)
                {
                    _gain = target;
                    _stepPerFrame = 0;
                    return;
                }

                // From gain 1 to 0 over 0.5 s at 48000 Hz is 24000 frames, so the step is -1/24000
                // per frame.
                _stepPerFrame = (float)((target - _gain) / frames);
            }
        }

        public int Read(float[] buffer, int offset, int count)
        {
            var read = _source.Read(buffer, offset, count);
            var channels = WaveFormat.Channels;

            lock (_gate)
            {
                for (var i = 0; i < read; i += channels)
                {
                    // One gain value per frame: every channel of a frame must carry the
                    // same gain, or a stereo fade pulls the sound off to one side.
                    for (var c = 0; c < channels && i + c < read; c++)
                        buffer[offset + i + c] *= _gain;

                    if (_stepPerFrame == 0) continue;

                    _gain += _stepPerFrame;
                    // Clamp to the target so float rounding neither overshoots it nor keeps
                    // creeping past it.
                    if ((_stepPerFrame > 0 && _gain >= _target) || (_stepPerFrame < 0 && _gain <= _target))
                    {
                        _gain = _target;
                        _stepPerFrame = 0;
                    }
                }
            }

            return read;
        }
    }

    private sealed class LoopStream : WaveStream
    {
        private readonly WaveStream _source;

        public LoopStream(WaveStream source) { _source = source; }

        public override WaveFormat WaveFormat => _source.WaveFormat;

        /// <summary>
        /// Length of one pass. Looping does not change it.
        /// </summary>
        public override long Length => _source.Length;

        public override long Position
        {
            get => _source.Position;
            set => _source.Position = value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var totalRead = 0;

            while (totalRead < count)
            {
                // Fills the whole request across the wrap, so the loop point leaves no short read
                // and no gap.
                var read = _source.Read(buffer, offset + totalRead, count - totalRead);
                if (read == 0)
                {
                    // Position 0 with nothing read means the file is empty.
                    if (_source.Position == 0) break; // empty file - don't spin forever
                    _source.Position = 0;
                }

                totalRead += read;
            }

            return totalRead;
        }
    }
}
