using DaldeTix.Core.Rules;

namespace DaldeTix.Shelly;

/// <summary>
/// Keeps the Shellies at what the running rules ask for.
///
/// A Shelly that cannot be reached is not an error. It is asked again now
/// and then, its desired state waits, and once it is back it is brought up
/// to date.
/// </summary>
public sealed class ShellyEngine : IShellyController, IDisposable
{
    private readonly IMessageLog _log;
    private readonly IShellyTransport _netz;

    /// <summary>
    /// Without a transport the engine makes its own HTTP one. Either way, Dispose disposes it.
    /// </summary>
    public ShellyEngine(IMessageLog log, IShellyTransport? transport = null)
    {
        _log = log;
        _netz = transport ?? new HttpShellyTransport();
    }

    /// <summary>The transport the engine talks through; probing shares it.</summary>
    public IShellyTransport Transport => _netz;

    /// <summary>
    /// Fires, on a worker thread, when a device has become reachable or
    /// unreachable. Routine status polling stays quiet.
    /// </summary>
    public event EventHandler<string>? StatusChanged;

    /// <summary>
    /// The interval at which every Shelly is asked what it is doing; the
    /// query is a single small GET.
    /// </summary>
    public static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(4);

    /// <summary>
    /// The pause between two tries at a device that is not answering.
    /// </summary>
    public static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(3);

    /// <summary>
    /// What one Shelly should be like, as the rules ask for it. Wishes do not
    /// run out - the last one stays, and a new one simply replaces it.
    /// </summary>
    private sealed class Wunsch
    {
        public ShellyState Stand { get; set; } = ShellyState.Off;

        public int Version { get; set; }

        /// <summary>
        /// True from when a wish is set until a request for that same version has succeeded.
        /// </summary>
        public bool Offen { get; set; }

        /// <summary>Switched off again once this moment has passed.</summary>
        public DateTime? AusUm { get; set; }
    }

    /// <summary>
    /// Everything the engine knows about one Shelly: that it can be reached at
    /// all, what it was last asked to be like, and what it was last heard to
    /// be like.
    /// </summary>
    private sealed class Zustand
    {
        /// <summary>
        /// Whether the Shelly is reachable; <c>null</c> while it has not been
        /// asked yet.
        /// </summary>
        public bool? Erreichbar;

        /// <summary>
        /// MinValue by default, so a new device is polled on the first pass.
        /// </summary>
        public DateTime NaechsteAbfrage;
        /// <summary>
        /// MinValue means no retry pause is running.
        /// </summary>
        public DateTime NaechsterVersuch;

        /// <summary>What it is to be like, keyed by output.</summary>
        public readonly Dictionary<string, Wunsch> Soll =
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>What it was last seen to be like, keyed by output.</summary>
        public readonly Dictionary<string, bool> Ist =
            new(StringComparer.OrdinalIgnoreCase);
    }

    private readonly object _sperre = new();
    /// <summary>
    /// Starts at zero and serves only as a wake-up signal for the loop.
    /// </summary>
    private readonly SemaphoreSlim _wecker = new(0);
    private bool _an;
    private CancellationTokenSource? _lauf;

    private Dictionary<string, ShellyDevice> _geraete =
        new(StringComparer.OrdinalIgnoreCase);

    private readonly Dictionary<string, Zustand> _zustand =
        new(StringComparer.OrdinalIgnoreCase);

    private readonly HashSet<string> _beschaeftigt =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The clock timers are measured against; tests replace it.</summary>
    internal Func<DateTime> Uhr { get; set; } = () => DateTime.UtcNow;

    public void Update(ShellySettings settings)
    {
        // Copied by value: the engine keeps what IT holds even though the same
        // object lands in the app settings.
        var kopie = RuleJson.Deserialize<ShellySettings>(RuleJson.Serialize(settings))
            ?? new ShellySettings();

        lock (_sperre)
        {
            // While disabled, nothing is polled, sent or expired, and Send and Reset leave the
            // wishes alone.
            _an = kopie.Enabled;

            // Blank names are dropped. Of several devices with the same name, ignoring case, only
            // the first is kept.
            _geraete = kopie.Devices
                .Where(d => !string.IsNullOrWhiteSpace(d.Name))
                .GroupBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            // A device that has left is forgotten: what it was last heard to
            // be like has no meaning any more.
            foreach (var verschwunden in _zustand.Keys.Where(k => !_geraete.ContainsKey(k)).ToList())
                _zustand.Remove(verschwunden);

            // So is a wish for an output its device no longer lists: it could never be sent, and
            // while it waits the device would be due on every pass.
            foreach (var (name, z) in _zustand)
                foreach (var key in z.Soll.Keys.Where(k => _geraete[name].FindOutput(k) is null).ToList())
                    z.Soll.Remove(key);
        }

        // Wakes the loop so a changed device list applies without waiting out the pause.
        _wecker.Release();
    }

    /// <summary>
    /// Whether a Shelly can be reached at this moment; <c>null</c> while
    /// nobody knows, and for names that are not devices at all.
    /// </summary>
    public bool? IsOnline(string device)
    {
        // Unknown names give null, the same as a device not yet asked.
        lock (_sperre)
            return _zustand.TryGetValue(device, out var zustand) ? zustand.Erreichbar : null;
    }

    /// <summary>
    /// Whether an output is on as far as anyone has been told - <c>null</c>
    /// while that is not known.
    /// </summary>
    public bool? IsOn(string device, string output)
    {
        lock (_sperre)
            return _zustand.TryGetValue(device, out var zustand)
                ? Aktuell(zustand, output)
                : null;
    }

    public void Send(ShellyCommand command)
    {
        lock (_sperre)
        {
            if (!_an)
            {
                _log.Write($"Shelly \"{command.Device}\": skipped - Shelly is switched off under Settings.");
                return;
            }

            if (!_geraete.TryGetValue(command.Device ?? string.Empty, out var geraet))
            {
                _log.Write($"Shelly \"{command.Device}\" does not exist.");
                return;
            }

            var ausgang = geraet.FindOutput(command.Output ?? string.Empty);
            if (ausgang is null || !ausgang.IsSupported)
            {
                _log.Write($"Shelly \"{geraet.Name}\" has no {ShellyAction.OutputLabel(command.Output ?? string.Empty)}.");
                return;
            }

            var zustand = ZustandVon(geraet.Name);

            // What the output is now, for a toggle.
            var jetzt = Aktuell(zustand, ausgang.Key) ?? false;

            // A colour is resolved here, where the rule is running: a name
            // the list does not know, or a number that is not one, stops the
            // cue rather than the engine.
            ShellyRgbw? farbe = null;
            if (command.Kind == ShellyCommandKind.Color)
            {
                if (!ShellyColors.TryParse(command.Color, out var rgbw))
                {
                    _log.Write($"Shelly \"{geraet.Name}\": \"{command.Color}\" is not a colour. Use a name from the list or #RRGGBB.");
                    return;
                }

                farbe = rgbw;
            }

            // Anything but a plain switch takes a brightness.
            var licht = ausgang.Kind != ShellyOutputKind.Switch;

            // The guarded Brightness and Color arms must stay above the unguarded ones. A toggle
            // flips the state the output will have once waiting wishes are sent, so two toggles
            // before delivery end where they began.
            var soll = command.Kind switch
            {
                ShellyCommandKind.On => new ShellyState(true),
                ShellyCommandKind.Off => ShellyState.Off,
                ShellyCommandKind.Toggle => new ShellyState(!jetzt),
                // A light comes on at the brightness asked for.
                ShellyCommandKind.Brightness when licht =>
                    new ShellyState(On: true, Brightness: command.Percent),
                // A colour output comes on in the colour and brightness asked for.
                ShellyCommandKind.Color when ausgang.Kind == ShellyOutputKind.Color =>
                    new ShellyState(On: true, Brightness: command.Percent, Color: farbe),
                // Anything else only switches on.
                ShellyCommandKind.Brightness => new ShellyState(true),
                ShellyCommandKind.Color => new ShellyState(true),
                // Switched on now, off again in so many seconds, but for at
                // least a tenth of a second.
                ShellyCommandKind.OnFor => new ShellyState(true, TimerSeconds: Math.Max(0.1, command.Seconds)),
                _ => new ShellyState(true),
            };

            var wunsch = Wuenschen(zustand, ausgang.Key, soll);
            // Any command other than OnFor clears a pending switch-off, so a later On is not cut
            // short by an earlier timer. OnFor 5 s at t=0 gives AusUm t+5 s, and 0 s is raised to
            // 0.1 s.
            wunsch.AusUm = command.Kind == ShellyCommandKind.OnFor
                ? Uhr() + TimeSpan.FromSeconds(soll.TimerSeconds)
                : null;
        }

        _wecker.Release();
    }

    /// <summary>
    /// Puts every Shelly back to what its outputs are set to once the run is
    /// over.
    /// </summary>
    public void Reset()
    {
        lock (_sperre)
        {
            if (!_an) return;

            // Pending timers on reset outputs are cleared, so a show timer cannot switch an output
            // reset to On back off. Keep outputs keep their timers.
            foreach (var geraet in _geraete.Values)
            {
                var zustand = ZustandVon(geraet.Name);

                // Outputs set to keep are left as the show had them.
                foreach (var ausgang in geraet.Outputs.Where(o =>
                             o.IsSupported && o.OnReset != ShellyResetState.Keep))
                    Wuenschen(zustand, ausgang.Key, ausgang.OnReset == ShellyResetState.On
                        ? new ShellyState(true)
                        : ShellyState.Off).AusUm = null;
            }
        }

        _wecker.Release();
    }

    /// <summary>
    /// Creates the state on first use. Like Wuenschen, it is only called while _sperre is held.
    /// </summary>
    private Zustand ZustandVon(string name)
    {
        if (!_zustand.TryGetValue(name, out var zustand))
        {
            zustand = new Zustand();
            _zustand[name] = zustand;
        }

        return zustand;
    }

    /// <summary>
    /// Marks the wish waiting and bumps its version every time, even for an unchanged state, so a
    /// repeated command is sent again.
    /// </summary>
    private static Wunsch Wuenschen(Zustand z, string key, ShellyState soll)
    {
        if (!z.Soll.TryGetValue(key, out var wunsch))
        {
            wunsch = new Wunsch();
            z.Soll[key] = wunsch;
        }

        wunsch.Stand = soll;
        // The version lets a reply tell whether its wish was replaced while the request was on its
        // way. Only a matching version is marked delivered.
        wunsch.Version++;
        wunsch.Offen = true;
        // A new wish cuts short any retry pause, so it is tried on the next pass even at a device
        // that has just failed.
        z.NaechsterVersuch = DateTime.MinValue;
        return wunsch;
    }

    /// <summary>
    /// What an output is to all intents and purposes like: what it was last
    /// asked to be where it is still being fetched, what it was last heard to
    /// be where it is not.
    /// </summary>
    private static bool? Aktuell(Zustand z, string key)
    {
        // An unsent wish beats what was observed. A delivered wish is used only when nothing was
        // ever observed.
        if (z.Soll.TryGetValue(key, out var wunsch) && wunsch.Offen) return wunsch.Stand.On;
        if (z.Ist.TryGetValue(key, out var ist)) return ist;
        return z.Soll.TryGetValue(key, out var s) ? s.Stand.On : null;
    }

    public void Start()
    {
        CancellationToken token;
        lock (_sperre)
        {
            // A second Start while running does nothing. After Stop, a fresh token and loop are
            // made.
            if (_lauf is not null) return;
            _lauf = new CancellationTokenSource();
            token = _lauf.Token;
            _ = Task.Run(() => SchleifeAsync(token));
        }
    }

    public void Stop()
    {
        lock (_sperre)
        {
            // Cancels the loop and any request in flight, which share this token. Wishes are kept
            // and go out after the next Start.
            _lauf?.Cancel();
            _lauf = null;
        }
    }

    public void Dispose()
    {
        // The transport is disposed even when it was passed in, so probing through Transport ends
        // as well.
        Stop();
        (_netz as IDisposable)?.Dispose();
    }

    private async Task SchleifeAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            // Each device is handled on its own, so a Shelly that is away
            // does not hold up the ones that are there.
            foreach (var name in Faellig())
            {
                // The finally also wakes the loop, so the device can be scheduled again without
                // waiting out the 250 ms.
                _ = Task.Run(async () =>
                {
                    try { await AbgleichAsync(name, token).ConfigureAwait(false); }
                    finally
                    {
                        lock (_sperre) _beschaeftigt.Remove(name);
                        _wecker.Release();
                    }
                });
            }

            // Wakes after 250 ms at the latest, or earlier on any Release. Several Releases just
            // give several quick passes.
            try { await _wecker.WaitAsync(TimeSpan.FromMilliseconds(250), token).ConfigureAwait(false); }
            catch (OperationCanceledException) { break; }
        }
    }

    /// <summary>
    /// Who is to be talked to now: anyone with a desired state waiting, and
    /// everyone once in a while - because someone may have switched a lamp on
    /// at the wall, and what was last observed is not what the Shelly IS.
    /// </summary>
    private List<string> Faellig()
    {
        lock (_sperre)
        {
            // Expired timers wait here until the engine is enabled again.
            if (!_an) return [];

            // Timers that have run out are switched off before anything is
            // fetched.
            Ablaufen();

            var jetzt = Uhr();
            var fallig = new List<string>();
            foreach (var name in _geraete.Keys)
            {
                // At most one pass per device runs at a time. The mark is cleared in the task's
                // finally, also when the pass throws.
                if (_beschaeftigt.Contains(name)) continue;

                var z = ZustandVon(name);
                // && binds tighter than ||, so a device is due when a wish is waiting and the
                // retry pause is over, or when its poll time has come.
                if (z.Soll.Values.Any(w => w.Offen) && jetzt >= z.NaechsterVersuch
                    || jetzt >= z.NaechsteAbfrage)
                {
                    _beschaeftigt.Add(name);
                    fallig.Add(name);
                }
            }

            return fallig;
        }
    }

    /// <summary>Switches off whatever a "for N seconds" asked to be switched off again.</summary>
    internal void Ablaufen()
    {
        lock (_sperre)
        {
            var jetzt = Uhr();
            foreach (var z in _zustand.Values)
                foreach (var (key, wunsch) in z.Soll.ToList())
                    if (wunsch.AusUm is { } bis && jetzt >= bis)
                    {
                        wunsch.AusUm = null;
                        // The switch-off goes through Wuenschen, so it is sent like any other
                        // wish.
                        Wuenschen(z, key, ShellyState.Off);
                    }
        }
    }

    /// <summary>
    /// Brings one Shelly into line with what the engine knows, over HTTP. A
    /// device that cannot be reached is worth mentioning once, not once a
    /// second for as long as it stays away.
    /// </summary>
    internal async Task AbgleichAsync(string name, CancellationToken token = default)
    {
        // Read under the lock and sent outside it: the device and the wishes
        // may change while a request is on its way. The answers are
        // re-checked on the way back in for the same reason.
        ShellyDevice geraet;
        List<(ShellyOutput Ausgang, ShellyState Stand, int Version)> offen;
        lock (_sperre)
        {
            // A device removed since it was scheduled is skipped. Its busy mark is still cleared
            // by the caller.
            if (!_geraete.TryGetValue(name, out geraet!)) return;

            // Wishes for keys the device no longer lists are not sent.
            offen = ZustandVon(name).Soll
                .Where(p => p.Value.Offen)
                .Select(p => (Ausgang: geraet.FindOutput(p.Key), p.Value.Stand, p.Value.Version))
                .Where(x => x.Ausgang is not null)
                .ToList()!;
        }

        try
        {
            // While any wish is waiting, no status is read in this pass. The device is only polled
            // once everything has been delivered.
            if (offen.Count > 0)
            {
                // Each waiting wish is sent as a request of its own.
                foreach (var (ausgang, stand, version) in offen)
                {
                    // The first request that fails ends the pass. Wishes already sent stay
                    // delivered, and the rest stay waiting for the retry.
                    await _netz.GetAsync(geraet.Host, ShellyProtocol.SetPath(geraet.Generation, ausgang, stand), token)
                        .ConfigureAwait(false);

                    lock (_sperre)
                    {
                        var z = ZustandVon(name);
                        // The observed state is taken from the request that succeeded, not read
                        // back from the device.
                        z.Ist[ausgang.Key] = stand.On;

                        // A wish only counts as delivered while it is still
                        // the one that was sent.
                        if (z.Soll.TryGetValue(ausgang.Key, out var w) && w.Version == version)
                            w.Offen = false;
                    }
                }
            }
            else
            {
                var koerper = await _netz.GetAsync(geraet.Host, ShellyProtocol.StatusPath(geraet.Generation), token)
                    .ConfigureAwait(false);
                var stand = ShellyProtocol.ParseStatus(geraet.Generation, koerper, geraet.Outputs);

                lock (_sperre)
                {
                    var z = ZustandVon(name);
                    foreach (var (key, an) in stand)
                    {
                        // A wish that arrived while the request was on its way
                        // is newer than what the device answered: it is not
                        // overwritten.
                        if (!z.Soll.TryGetValue(key, out var w) || !w.Offen)
                            z.Ist[key] = an;
                    }
                }
            }

            // Any successful exchange, send or poll, counts as reachable and puts the next poll 4
            // s out.
            Melden(name, erreichbar: true, null);
        }
        catch (OperationCanceledException) when (token.IsCancellationRequested)
        {
            // Shutting down, not the Shelly's fault.
        }
        catch (Exception ex)
        {
            // A TaskCanceledException that is not the shutdown token is the HttpClient timeout,
            // hence "no answer".
            Melden(name, erreichbar: false, ex is TaskCanceledException ? "no answer" : ex.Message);
        }
    }

    /// <summary>
    /// Records whether a Shelly can be reached, schedules the next look at it
    /// and reports a change.
    /// </summary>
    private void Melden(string name, bool erreichbar, string? grund)
    {
        bool? davor;
        lock (_sperre)
        {
            var z = ZustandVon(name);
            davor = z.Erreichbar;
            z.Erreichbar = erreichbar;
            // After a failure, a waiting wish is retried 3 s later and a poll comes 4 s later. A
            // failure at t=10 s gives a retry at 13 s and a poll at 14 s. After a success, a new
            // wish goes out at once.
            z.NaechsteAbfrage = Uhr() + PollInterval;
            z.NaechsterVersuch = erreichbar ? DateTime.MinValue : Uhr() + RetryInterval;
        }

        // Only changes are reported. The first answer ever (null to true) fires the event without
        // a log line, while a first failure is logged.
        if (davor == erreichbar) return;
        if (!erreichbar)
            _log.Write($"Shelly \"{name}\" is not reachable ({grund}). The show carries on; it gets its state once it is back.");
        else if (davor == false)
            _log.Write($"Shelly \"{name}\" is reachable again.");
        // Raised outside the lock, on the worker thread that did the request.
        StatusChanged?.Invoke(this, name);
    }
}
