namespace DaldeTix.Core.Rules;

/// <summary>The context a rule action runs in.</summary>
public sealed class RuleContext
{
    public RuleContext(
        GameState state,
        IAudioPlayer audio,
        IOutputController outputs,
        IMessageLog log,
        Func<GameEvent, CancellationToken, Task> raise,
        Action<string, bool>? setOutput = null,
        IDmxController? dmx = null,
        IShellyController? shelly = null,
        IDisplayController? display = null)
    {
        State = state;
        // Missing controllers fall back to null-object instances, so actions can call Dmx, Shelly
        // and Display without null checks.
        Dmx = dmx ?? NullDmxController.Instance;
        Shelly = shelly ?? NullShellyController.Instance;
        Display = display ?? NullDisplayController.Instance;
        Audio = audio;
        Outputs = outputs;
        Log = log;
        Raise = raise;
        _setOutput = setOutput;
    }

    private readonly Action<string, bool>? _setOutput;

    /// <summary>
    /// Sets an output to a boolean value (a relay toggle, an LED, the ambient background).
    /// When a setter was handed in, the call goes through it; otherwise it writes state and
    /// board directly.
    /// </summary>
    public void SetOutput(string channel, bool value)
    {
        // When a setter was handed in, this method writes neither State nor the board itself. Both
        // are left to that setter.
        if (_setOutput is not null) { _setOutput(channel, value); return; }
        State.SetOutput(channel, value);
        Outputs.SetOutput(channel, value);
    }

    /// <summary>Sets an analog output to a percentage.</summary>
    public void SetLevel(string channel, double percent)
    {
        // Analog levels have no setter hook. State is written first, then the board.
        State.SetLevel(channel, percent);
        Outputs.SetLevel(channel, percent);
    }

    /// <summary>The game state.</summary>
    public GameState State { get; }

    /// <summary>The rule currently running.</summary>
    public Rule? Rule { get; private init; }

    /// <summary>The event that triggered the rule.</summary>
    public GameEvent? Event { get; private init; }

    /// <summary>A copy of this context for a cascading rule - with its own trigger event.</summary>
    internal RuleContext Fuer(Rule rule, GameEvent ereignis) =>
        new(State, Audio, Outputs, Log, Raise, _setOutput, Dmx, Shelly, Display)
        { Rule = rule, Event = ereignis };

    /// <summary>
    /// The story has to be running: chapter actions and "Stop Story" work against a
    /// running story only. Writes the skip into the log when it is not.
    /// </summary>
    public bool NurInDerStory(string was)
    {
        // On false the skip is already logged, so callers only need to return.
        if (State.IsRunning) return true;
        Log.Write(was + ": skipped - the story is not running.");
        return false;
    }

    /// <summary>The audio engine.</summary>
    public IAudioPlayer Audio { get; }

    /// <summary>The direct relay board.</summary>
    public IOutputController Outputs { get; }

    /// <summary>The DMX lighting controller.</summary>
    public IDmxController Dmx { get; }

    /// <summary>The Shelly / network-relay controller.</summary>
    public IShellyController Shelly { get; }

    /// <summary>The external display controller.</summary>
    public IDisplayController Display { get; }

    /// <summary>The message log.</summary>
    public IMessageLog Log { get; }

    /// <summary>Re-raises events (used by a rule action that itself causes events).</summary>
    public Func<GameEvent, CancellationToken, Task> Raise { get; }
}
