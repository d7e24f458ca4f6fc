using DaldeTix.Core.Rules;

namespace DaldeTix.Services;

/// <summary>Was der Gamemaster am Spiel auslöst.</summary>
public sealed partial class GameService
{
    /// <summary>Ein Schritt an der Regelmaschine (Start, Stopp, Kapitel); Fehler landen im Protokoll.</summary>
    public void Run(string was, Func<RuleEngine, Task> schritt) => _ = RunAsync(was, schritt);

    private async Task RunAsync(string was, Func<RuleEngine, Task> schritt)
    {
        try { await schritt(Engine); }
        catch (Exception ex) { WriteLog($"{was}: {ex.Message}"); }
        ZustandGeaendert();
    }

    /// <summary>Der Reset: Licht, Shelly und Anzeigen auf ihren Reset-Stand, dann die Regelmaschine.</summary>
    public void ResetGame() => Run("Reset", regeln =>
    {
        Dmx.Engine.Reset();
        Shelly.Engine.Reset();
        Display.Engine.Reset();
        return regeln.ResetAsync();
    });
}
