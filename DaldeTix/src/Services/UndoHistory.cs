using DaldeTix.Core.Rules;

namespace DaldeTix.Services;

/// <summary>
/// Rückgängig und Wiederholen für die ganze Show. Vor jeder Änderung hält <see cref="Remember"/>
/// den Stand aller Teile fest (jeder Teil als Text, über sein ToJson); ein Schritt zurück setzt
/// die Teile, deren Text sich unterscheidet, über ihr Replace wieder ein.
/// </summary>
public sealed class UndoHistory
{
    /// <summary>So viele Schritte werden gehalten; ältere fallen weg.</summary>
    public const int Tiefe = 100;

    private readonly IMessageLog _log;
    private readonly List<(Func<string> Lesen, Action<string> Setzen)> _teile = new();
    private readonly List<Schritt> _zurueck = new();
    private readonly List<Schritt> _vor = new();
    private string? _letzterSchluessel;

    public UndoHistory(IMessageLog log) => _log = log;

    /// <summary>Die Historie hat sich geändert.</summary>
    public event EventHandler? Changed;

    /// <summary>Ein Stand wurde wieder eingesetzt (Rückgängig oder Wiederholen): Ansichten neu laden.</summary>
    public event EventHandler? Restored;

    public bool CanUndo => _zurueck.Count > 0;
    public bool CanRedo => _vor.Count > 0;

    /// <summary>Was Rückgängig zurücknähme; null, wenn nichts.</summary>
    public string? NextDescription => _zurueck.Count > 0 ? _zurueck[^1].Was : null;

    /// <summary>Was Wiederholen wieder ausführte; null, wenn nichts.</summary>
    public string? NextRedoDescription => _vor.Count > 0 ? _vor[^1].Was : null;

    /// <summary>Ein Teil der Show: wie er als Text gelesen und wieder eingesetzt wird.</summary>
    internal void Add(Func<string> lesen, Action<string> setzen) => _teile.Add((lesen, setzen));

    /// <summary>
    /// Vor einer Änderung: den jetzigen Stand merken. Folgen Änderungen mit demselben
    /// <paramref name="key"/> aufeinander (etwa Tippen in ein Feld), bleibt es ein Schritt.
    /// </summary>
    public void Remember(string what, string? key = null)
    {
        if (key != null && key == _letzterSchluessel && _zurueck.Count > 0) return;
        _letzterSchluessel = key;
        _zurueck.Add(new Schritt(what, Stand()));
        if (_zurueck.Count > Tiefe) _zurueck.RemoveAt(0);
        _vor.Clear();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <returns>Was zurückgenommen wurde; null, wenn nichts da war.</returns>
    public string? Undo() => Gehen(_zurueck, _vor);

    /// <returns>Was wieder ausgeführt wurde; null, wenn nichts da war.</returns>
    public string? Redo() => Gehen(_vor, _zurueck);

    private string? Gehen(List<Schritt> von, List<Schritt> nach)
    {
        if (von.Count == 0) return null;
        var schritt = von[^1];
        von.RemoveAt(von.Count - 1);
        var jetzt = Stand();
        nach.Add(schritt with { Teile = jetzt });
        _letzterSchluessel = null;
        Einsetzen(jetzt, schritt.Teile);
        Restored?.Invoke(this, EventArgs.Empty);
        Changed?.Invoke(this, EventArgs.Empty);
        return schritt.Was;
    }

    private string[] Stand() => _teile.Select(t => t.Lesen()).ToArray();

    /// <summary>Setzt jeden Teil, der sich vom jetzigen Stand unterscheidet.</summary>
    private void Einsetzen(string[] jetzt, string[] teile)
    {
        for (var i = 0; i < _teile.Count; i++)
        {
            if (jetzt[i] == teile[i]) continue;
            try { _teile[i].Setzen(teile[i]); }
            catch (Exception ex) { _log.Write("Undo: a part could not be restored: " + ex.Message); }
        }
    }

    private sealed record Schritt(string Was, string[] Teile);
}
