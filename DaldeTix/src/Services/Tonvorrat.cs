using NAudio.Wave;

namespace DaldeTix.Services;

/// <summary>Vorrat hinter dem Datei-Reader: ein eigener Thread liest vor und füllt einen Ring, der Wiedergabethread schöpft daraus; die Wiedergabe trifft so auf Speicher, nicht auf die Platte.</summary>
/// <remarks>
/// Der Reader wird am Ende <b>freigegeben</b> – Dateisperre, Puffer.
/// </remarks>
internal sealed class Tonvorrat : ISampleProvider
{
    /// <summary>
    /// _stand moves Ruht ↔ Liest around each read. Versiegen moves it to Aus, or to AusBeimLesen
    /// during a read. Both are final, and everything ≥ 2 counts as sealed.
    /// </summary>
    private const int Ruht = 0;      // niemand liest gerade
    private const int Liest = 1;     // genau ein Lesezug am Reader
    private const int Aus = 2;       // Reader geschlossen
    // dem Schließen versprochen – der laufende Lesezug gibt den Reader nach seinem Ende frei
    private const int AusBeimLesen = 3;
    private const int GeduldMs = 250;

    private readonly int Vorlauf;
    private readonly int Block;
    private readonly int _kanaele;
    // Länge der Abblendung am Dateiende, in Frames
    private const int Auslauf = 529;

    /// <summary>
    /// Shared by all instances, so they count across every voice.
    /// </summary>
    private static long _aussetzer;
    private static long _laengsterLesezug;

    private readonly ISampleProvider _innen;
    private readonly float[] _ring;

    private System.IDisposable? _leser;

    private int _stand;
    private int _lesePos;
    private int _schreibPos;
    private int _fuell;                                // Samples im Ring, unter _sperre
    private bool _zuEnde;
    private volatile Exception? _fehler;

    private readonly object _sperre = new();           // Ring, Fuell, zuEnde
    private readonly object _wach = new();             // Wecksignal Wiedergabe ↔ Vorlauf-Thread

    public Tonvorrat(ISampleProvider innen, System.IDisposable leser)
    {
        _innen = innen;
        _leser = leser;
        // At least one channel, so the frame rounding and the end fade never divide by zero.
        _kanaele = Math.Max(1, innen.WaveFormat.Channels);
        // Sizes are in samples and scale with the channel count. At 2 channels Vorlauf is 8820,
        // Block 4096 and the ring 20000 samples; at 44.1 kHz that is 100 ms of prefill and about
        // 227 ms of ring.
        Vorlauf = 4410 * _kanaele;
        Block = 2048 * _kanaele;
        _ring = new float[10000 * _kanaele];
    }

    public WaveFormat WaveFormat => _innen.WaveFormat;

    /// <summary>Ein Fehler im Lesepfad – der Vorrat versiegt, die Stimme endet still.</summary>
    public Exception? Fehler => _fehler;

    /// <summary>Der Reader ist geschlossen oder dem Schließen versprochen.</summary>
    public bool Versiegt => Volatile.Read(ref _stand) >= Aus;

    /// <summary>Wie oft ein Abruf mehr angefordert hat, als der Vorrat hielt.</summary>
    public static long Aussetzer => Interlocked.Read(ref _aussetzer);

    /// <summary>Wie lange ein Lesezug am längsten dauerte (Millisekunden).</summary>
    public static double LaengsterLesezugMs => System.Diagnostics.Stopwatch.GetElapsedTime(0, Interlocked.Read(ref _laengsterLesezug)).TotalMilliseconds;

    /// <summary>Startet den Vorlauf-Thread.</summary>
    public void Anlaufen()
    {
        if (Versiegt) return;
        // A background thread does not keep the process alive.
        new Thread(Lauf, 256 * 1024) { IsBackground = true, Name = "Tonvorrat", Priority = ThreadPriority.AboveNormal }.Start();
    }

    private void Lauf()
    {
        float[] block = new float[Block];              // nur dieser Thread füllt
        while (!Versiegt)
        {
            if (!Nachfuellen(block))
            {
                // With nothing to refill, wait up to 50 ms or until Read or Versiegen pulses.
                // Versiegt is checked under the lock because Versiegen sets the state before it
                // pulses, so that pulse is not missed.
                lock (_wach)
                    if (!Versiegt)
                        Monitor.Wait(_wach, 50);
            }
        }
    }

    /// <summary>Füllt den Ring vor dem Start bis zum Vorlauf.</summary>
    public void Vorlegen()
    {
        void Fuellen()
        {
            float[] block = new float[Block];
            // Stops once Vorlauf samples are held or a refill declines: too little room, a read
            // already running, or the end reached.
            do { } while (_fuell < Vorlauf && Nachfuellen(block));
        }
        // On an STA thread the filling runs on the thread pool and is awaited at most 2 s. If it
        // takes longer, the constructor returns and filling goes on in the background.
        if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            Fuellen();
        else
            Task.Run(() => Fuellen()).Wait(TimeSpan.FromSeconds(2));
    }

    /// <summary>Einen Block nachholen – Zuteilung per CAS, nur ein Lesezug zugleich.</summary>
    private bool Nachfuellen(float[] block)
    {
        // Fails while another read runs or once sealed; the reader is then left untouched. The
        // slot is held until the block is in the ring, so a second filler (a prefill still running
        // beside the thread) neither overtakes this block nor fills the room it counted on.
        if (Interlocked.CompareExchange(ref _stand, Liest, Ruht) != Ruht) return false;

        int gelesen = 0;
        long t0 = System.Diagnostics.Stopwatch.GetTimestamp();
        try
        {
            int frei;
            lock (_sperre) frei = _ring.Length - _fuell;
            int zu = Math.Min(frei, block.Length);
            // Only whole frames, so the ring stays frame-aligned, which the end fade in Read relies
            // on.
            zu -= zu % _kanaele;                               // nur ganze Frames
            // With fewer than 128 free frames, skip rather than make tiny reads.
            if (zu < 128 * _kanaele) return false;
            gelesen = _innen.Read(block, 0, zu);
            lock (_sperre)
            {
                // Copy with wrap-around: ring 20000, _schreibPos 19000, 4096 read → 1000 at the back,
                // 3096 at the front, new position 3096.
                int hinten = Math.Min(gelesen, _ring.Length - _schreibPos);
                Array.Copy(block, 0, _ring, _schreibPos, hinten);
                Array.Copy(block, hinten, _ring, 0, gelesen - hinten);
                _schreibPos = (_schreibPos + gelesen) % _ring.Length;
                _fuell += gelesen;
            }
        }
        catch (Exception ex)
        {
            // gelesen stays 0, so the store seals below and the voice ends with this error.
            _fehler = ex;
        }
        finally
        {
            long dauer = System.Diagnostics.Stopwatch.GetTimestamp() - t0;
            if (dauer > Interlocked.Read(ref _laengsterLesezug))
                Interlocked.Exchange(ref _laengsterLesezug, dauer);
            // Fails only if Versiegen switched to AusBeimLesen during the read. This thread then
            // disposes the reader.
            if (Interlocked.CompareExchange(ref _stand, Ruht, Liest) != Liest)
                LeserFreigeben();   // Versiegen wartete auf diesen Zug
        }
        if (gelesen <= 0) { Versiegen(); return false; }
        return true;
    }

    /// <summary>Datei schließen, der Rest läuft aus. Darf beliebig oft aufgerufen werden; läuft gerade ein Lesezug, wird erst nach ihm geschlossen.</summary>
    public void Versiegen()
    {
        int stand;
        do
        {
            // Ruht → Aus disposes here, and Liest → AusBeimLesen leaves it to the running read. A
            // lost race retries.
            stand = Volatile.Read(ref _stand);
            if (stand >= Aus) break;
            if (stand == Ruht && Interlocked.CompareExchange(ref _stand, Aus, Ruht) == Ruht) { LeserFreigeben(); break; }
        } while (stand != Liest || Interlocked.CompareExchange(ref _stand, AusBeimLesen, Liest) != Liest);
        // From now on Read returns short counts, which marks the end downstream.
        lock (_sperre) _zuEnde = true;
        lock (_wach) Monitor.Pulse(_wach);
        // höchstens GeduldMs auf das Ende eines laufenden Lesezugs warten
        SpinWait.SpinUntil(() => Volatile.Read(ref _leser) is null, GeduldMs);
    }

    public int Read(float[] buffer, int offset, int count)
    {
        int gelesen;
        bool zuEnde, platzFuerBlock;
        lock (_sperre)
        {
            gelesen = Math.Min(count, _fuell);
            int hinten = Math.Min(gelesen, _ring.Length - _lesePos);
            Array.Copy(_ring, _lesePos, buffer, offset, hinten);
            Array.Copy(_ring, 0, buffer, offset + hinten, gelesen - hinten);
            _lesePos = (_lesePos + gelesen) % _ring.Length;
            _fuell -= gelesen;
            zuEnde = _zuEnde;
            platzFuerBlock = _ring.Length - _fuell >= Block;
            // Each of the last Auslauf frames is scaled by the frames still following it divided
            // by Auslauf, and the ramp continues across later calls. E.g. 0 left after 512 frames
            // read: the first gets 511/529, the last 0.
            if (zuEnde && _fuell / _kanaele < Auslauf)
            {
                // die letzten Frames der Datei linear auf null abblenden
                int verbleibt = _fuell / _kanaele, frames = gelesen / _kanaele;
                for (int i = Math.Max(0, frames - (Auslauf - verbleibt)); i < frames; i++)
                {
                    float f = (verbleibt + frames - 1 - i) / (float)Auslauf;
                    for (int kanal = 0; kanal < _kanaele; kanal++) buffer[offset + _kanaele * i + kanal] *= f;
                }
            }
        }
        // At the end the real count is returned, so a short read tells downstream the file has
        // ended. Before that, gaps are filled with silence and counted as dropouts.
        if (zuEnde) return gelesen;
        if (platzFuerBlock) lock (_wach) Monitor.Pulse(_wach);
        if (gelesen < count) { Array.Clear(buffer, offset + gelesen, count - gelesen); Interlocked.Increment(ref _aussetzer); }
        return count;                    // bis zum Ende lückenlos, fehlende Samples als Stille
    }

    /// <summary>Reader freigeben – nur einmal, auch wenn beide Seiten es versuchen.</summary>
    private void LeserFreigeben()
    {
        // Exchange hands the reader to one caller only, so it is disposed once.
        try { Interlocked.Exchange(ref _leser, null)?.Dispose(); }
        catch (Exception) { /* schon geschlossen */ }
    }
}
