using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace DaldeTix.Services;

/// <summary>Ton aus einer Datei: Reader → <see cref="Tonvorrat"/> → <see cref="NAudioPlayer.FadeProvider"/> → Mischer.</summary>
/// <remarks>
/// Einmal eingereiht, läuft die Stimme selbständig zu Ende: sie blendet aus oder endet an ihrer Datei. Der Reader wird freigegeben, wenn der Vorrat versiegt.
/// </remarks>
internal sealed class Tonstimme
{
    private readonly Tonmischer _mischer;
    private readonly Tonvorrat _vorrat;
    private readonly NAudioPlayer.FadeProvider _blende;
    private readonly Endstueck _ende;
    private int _gestartet;
    private int _beendet;
    private int _gemeldet;
    private long _ausgeblendetAb;

    /// <summary>
    /// The fade starts at zero and always ramps in over at least 0.012 s, so even a zero fade-in
    /// does not start with a hard edge. The ring is filled before Play, so the first mixer read
    /// finds samples.
    /// </summary>
    public Tonstimme(Tonmischer mischer, ISampleProvider quelle, IDisposable leser, double lautstaerke = 1, double einblendenSekunden = 0)
    {
        _mischer = mischer;
        _vorrat = new Tonvorrat(Tonleser.AufFormat(quelle, mischer.Format, leser is Tonleser.WavMitMaske wav ? wav.Maske : null), leser);
        ISampleProvider dateiton = _vorrat;
        // Only a volume below 1 is wrapped. Negative values are clamped to 0, and 1 or more plays
        // unchanged.
        if (lautstaerke < 1)
            dateiton = new VolumeSampleProvider(dateiton) { Volume = (float)Math.Max(0, lautstaerke) };
        _blende = new NAudioPlayer.FadeProvider(dateiton, 0);
        _blende.FadeTo(1, Math.Max(einblendenSekunden, NAudioPlayer.AntiKnackSekunden));
        _ende = new Endstueck(this);
        _vorrat.Vorlegen();
    }

    /// <summary>Meldet das Ende: die Datei ist zu Ende oder verstummt – ausgeblendet, aufgebraucht oder entnommen.</summary>
    public event Action<Exception?>? Beendet;

    internal NAudioPlayer.FadeProvider Blende => _blende;

    public void Play()
    {
        // After the end Play does nothing, and it starts at most once, even when called from
        // several threads.
        if (Volatile.Read(ref _beendet) != 0 || Interlocked.Exchange(ref _gestartet, 1) != 0) return;
        _vorrat.Anlaufen();
        _mischer.Anmelden(this);
        // If adding to the mixer fails, the registration is undone before the exception is passed
        // on.
        try { _mischer.Zumischen(_ende); }
        catch (Exception)
        {
            _mischer.Abmelden(this);
            throw;
        }
    }

    /// <summary>Blendet aus und nimmt die Stimme hinterher vom Mischer.</summary>
    public void Ausblenden(double sekunden)
    {
        sekunden = Math.Max(sekunden, NAudioPlayer.AntiKnackSekunden);
        _blende.FadeTo(0, sekunden);
        // The voice ends one second after the fade, e.g. a 2 s fade ends it after 3 s. The delay
        // runs 20 ms longer so the deadline check below has passed when it fires.
        TimeSpan warten = TimeSpan.FromSeconds(sekunden) + TimeSpan.FromSeconds(1);
        Volatile.Write(ref _ausgeblendetAb, System.Diagnostics.Stopwatch.GetTimestamp() + (long)(warten.TotalSeconds * System.Diagnostics.Stopwatch.Frequency));
        Task.Delay(warten + TimeSpan.FromMilliseconds(20)).ContinueWith(_ =>
        {
            // gegen die Uhr der letzten Ausblendung: eine spätere Ausblendung verschiebt das Ende
            if (System.Diagnostics.Stopwatch.GetTimestamp() >= Volatile.Read(ref _ausgeblendetAb)) Beenden();
        }, TaskScheduler.Default);
    }

    /// <summary>Bricht ab – Mischer-Abmeldung, Datei schließen.</summary>
    public void Beenden() => Schluss(fehler: null);

    /// <summary>
    /// Reached from Beenden, from a fade-out's delay and from the end piece, possibly more than
    /// once. Every call repeats the shutdown, but Beendet fires only once, with the first caller's
    /// error.
    /// </summary>
    private void Schluss(Exception? fehler)
    {
        // Set first, so a later Play does nothing.
        Volatile.Write(ref _beendet, 1);
        _mischer.Abmelden(this);
        _vorrat.Versiegen();
        _blende.FadeTo(0, NAudioPlayer.AntiKnackSekunden);
        if (Interlocked.Exchange(ref _gemeldet, 1) != 0) return;
        try { Beendet?.Invoke(fehler); }
        catch (Exception) { /* ein Fehler beim Zuhörer darf den Thread nicht sprengen */ }
    }

    private sealed class Endstueck(Tonstimme stimme) : ISampleProvider
    {
        private readonly Tonstimme _stimme = stimme;
        private bool _aus;

        public WaveFormat WaveFormat => _stimme._mischer.Format;

        /// <summary>
        /// After the first short or silent read this returns 0 for good. A short read means the
        /// store has reached the end of the file, because before that it always fills the whole
        /// buffer.
        /// </summary>
        public int Read(float[] buffer, int offset, int count)
        {
            if (_aus) return 0;
            int gelesen = _stimme._blende.Read(buffer, offset, count);
            if (gelesen < count || _stimme._blende.IsSilent)
            {
                _aus = true;
                // nicht im Wiedergabethread abschließen, sondern auf dem Threadpool
                ThreadPool.UnsafeQueueUserWorkItem(s => s.Schluss(s._vorrat.Fehler), _stimme, false);
            }
            return gelesen;
        }
    }
}
