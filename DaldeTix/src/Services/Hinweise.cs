namespace DaldeTix.Services;

/// <summary>
/// Die Hinweise auf Probleme im Aufbau, etwa ein fehlendes Tongerät. Ein neuer Hinweis geht
/// einmal ins Protokoll; erst wenn er verschwand und wiederkommt, wieder.
/// </summary>
public sealed class Hinweise
{
    public static Hinweise Current { get; } = new();

    private string _zuletzt = string.Empty;

    /// <summary>Die Hinweise neu ermitteln, etwa nach einer geänderten Einstellung.</summary>
    public void Auffrischen()
    {
        var lage = Tonwahl.WirdGeprueft ? Tonwahl.AktuelleLage : null;
        var hinweis = lage is { InOrdnung: false } ? "Audio: " + lage.Meldung : string.Empty;
        if (hinweis == _zuletzt) return;
        _zuletzt = hinweis;
        if (hinweis.Length > 0) GameService.Current.WriteLog(hinweis);
    }
}
