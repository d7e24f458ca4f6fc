/*
 * Test double that stands in for every controller the RuleEngine talks to. Each controller call
 * becomes one short text line in Calls, and log writes go to a separate Log, so tests can compare
 * exact call sequences without log noise. Both lists are guarded by locks and read back as copies.
 * Engine builds a RuleEngine wired to one Recorder, with an optional chapter order.
 */
using DaldeTix.Core.Rules;

namespace DaldeTix.Tests.Core;

/// <summary>
/// Test helper: records every call the engine makes to the controllers it is handed, in order.
/// </summary>
internal sealed class Recorder : IAudioPlayer, IOutputController, IMessageLog, IDmxController, IShellyController, IDisplayController
{
    /// <summary>
    /// Calls and log lines are kept apart so that call assertions list only controller actions.
    /// </summary>
    private readonly List<string> _calls = new();
    private readonly List<string> _log = new();

    /// <summary>
    /// Returns a copy taken under the lock, so enumerating it never runs against a concurrent Add.
    /// </summary>
    public IReadOnlyList<string> Calls { get { lock (_calls) return _calls.ToList(); } }
    public IReadOnlyList<string> Log { get { lock (_log) return _log.ToList(); } }

    private void Add(string call) { lock (_calls) _calls.Add(call); }

    /// <summary>
    /// Fade times are not recorded, so two plays that differ only in fade-in produce the same line.
    /// </summary>
    public void Play(string fileName, double volume = 1, bool loop = false, double fadeInSeconds = 0) => Add($"play {fileName} {volume} {loop}");
    public void Stop(string fileName, double fadeOutSeconds = 0) => Add($"stop {fileName}");
    public void StopAll(double fadeOutSeconds = 0) => Add("stop all");
    public void SetOutput(string channel, bool value) => Add($"out {channel} {value}");
    /// <summary>
    /// Output levels are recorded as "level", while the DMX SetLevel overload below is recorded as
    /// "dmx level", so the two never look alike.
    /// </summary>
    public void SetLevel(string channel, double percent) => Add($"level {channel} {percent}");
    public void Write(string message) { lock (_log) _log.Add(message); }
    public void PlayEffect(string target, string effect) => Add($"dmx effect {target} {effect}");
    public void StopEffect(string target, string effect, double fadeSeconds) => Add($"dmx stop {target} {effect}");
    public void SetValue(string target, string channel, double percent, double fadeSeconds) => Add($"dmx value {target} {channel} {percent}");
    public void SetLevel(string target, double percent, double fadeSeconds) => Add($"dmx level {target} {percent}");
    public void SetMaster(double percent, double fadeSeconds) => Add($"dmx master {percent}");
    public void SetWorkLight(bool on) => Add($"dmx worklight {on}");
    public void Send(ShellyCommand command) => Add($"shelly {command.Device} {command.Output} {command.Kind} {command.Percent}");
    /// <summary>
    /// File and Name are written back to back, and "=Value" is added only when Value is non-empty;
    /// for example Name "done" with Value "1" gives "done=1".
    /// </summary>
    public void Send(DisplayCommand command) => Add($"display {command.Display} {command.Kind} {command.File}{command.Name}{(command.Value.Length > 0 ? "=" + command.Value : "")} muted={command.Muted}");

    /// <summary>A RuleEngine wired as the app wires it: audio, outputs and log handed in, DMX, Shelly and displays set.</summary>
    public static (RuleEngine Engine, Recorder Rec) Engine(params string[] chapters)
    {
        var rec = new Recorder();
        // The constructor takes the audio, output and log controllers, here all the same Recorder;
        // DMX, Shelly and Display are set as properties.
        var engine = new RuleEngine(rec, rec, rec) { Dmx = rec, Shelly = rec, Display = rec };
        // The chapter order is used as given; tests put special names such as "Prolog" and
        // "Global" into it themselves.
        engine.State.ChapterOrder.AddRange(chapters);
        return (engine, rec);
    }
}
