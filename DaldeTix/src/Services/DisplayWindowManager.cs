namespace DaldeTix.Services;

/// <summary>
/// Verwaltet die für die Anzeigeausgabe geöffneten Vollbildfenster (je Ausgabe ein Anzeigefenster) abgleichend: Ziel-Soll
/// (Ausgabe → Bildschirm + Adresse) mit dem Ist der offenen Fenster abgeglichen — fehlende öffnen,
/// verschwundene/geänderte schließen/verschieben. Das Fenster selbst liefert eine Fabrik.
/// </summary>
public sealed class DisplayWindowManager
{
    private readonly Func<string, MonitorInfo, IDisplayWindow> _create;
    private readonly Func<IReadOnlyList<MonitorInfo>> _monitors;
    private readonly Dictionary<string, Open> _open = new(StringComparer.Ordinal);

    public DisplayWindowManager(Func<string, MonitorInfo, IDisplayWindow> create, Func<IReadOnlyList<MonitorInfo>>? monitors = null)
    {
        _create = create;
        _monitors = monitors ?? Monitors.List;
    }

    /// <summary>Schlüssel der gerade geöffneten Fenster.</summary>
    public IReadOnlyCollection<string> OpenKeys => _open.Where(p => p.Value.Window.IsOpen).Select(p => p.Key).ToList();

    /// <summary>Anzahl der insgesamt von diesem Verwalter geöffneten Fenster.</summary>
    public int OpenedCount { get; private set; }

    /// <summary>
    /// Gleicht die Öffnungen an: Ausgabe mit gültigem Bildschirm ⇒ Anzeigefenster auf diesem Bildschirm
    /// (bei geänderter Adresse neu geöffnet, bei geändertem Bildschirm verschoben) ⇒ sonst Fenster zu/nicht öffnen.
    /// </summary>
    public void Reconcile(IEnumerable<WantedDisplayWindow> wanted)
    {
        var monitore = _monitors();
        var soll = new Dictionary<string, (WantedDisplayWindow W, MonitorInfo M)>(StringComparer.Ordinal);
        foreach (var w in wanted.Where(w => !string.IsNullOrWhiteSpace(w.Monitor)))
        {
            // Screen names match ignoring case. A name not in the current list leaves the output
            // unopened.
            var m = monitore.FirstOrDefault(m => string.Equals(m.DeviceName, w.Monitor, StringComparison.OrdinalIgnoreCase));
            // Zwei Anzeigeausgaben auf demselben Bildschirm geht nicht gleichzeitig — die zweite bleibt zu.
            if (m is not null && soll.Values.All(s => s.M.DeviceName != m.DeviceName)) soll[w.Key] = (w, m);
        }

        // Copied to a list because closing removes entries from the dictionary. Outputs with a
        // blank, unknown or already taken screen are closed here too.
        foreach (var key in _open.Keys.Where(k => !soll.ContainsKey(k)).ToList()) Schliessen(key);
        foreach (var (key, (w, m)) in soll)
        {
            if (_open.TryGetValue(key, out var open))
            {
                // A window closed from outside, or given a new address, is dropped and then opened
                // again below.
                if (!open.Window.IsOpen || open.Url != w.Url) { Schliessen(key); /* unten neu öffnen */ }
                else
                {
                    // If only the screen changed, the same window is moved rather than reopened.
                    if (!string.Equals(open.Monitor, m.DeviceName, StringComparison.OrdinalIgnoreCase)) { open.Window.MoveTo(m); open.Monitor = m.DeviceName; }
                    continue;
                }
            }
            // Reopenings count too, so OpenedCount only ever grows.
            _open[key] = new Open { Window = _create(w.Url, m), Url = w.Url, Monitor = m.DeviceName };
            OpenedCount++;
        }
    }

    public void CloseAll()
    {
        foreach (var key in _open.Keys.ToList()) Schliessen(key);
    }

    private void Schliessen(string key)
    {
        // The entry is removed before Close, so it is gone even when Close throws.
        if (!_open.Remove(key, out var open)) return;
        try { open.Window.Close(); } catch (InvalidOperationException) { }
    }

    private sealed class Open
    {
        public required IDisplayWindow Window;
        public required string Url;
        public required string Monitor;
    }
}
