using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>Der Kontext, in dem eine Regel ausgeführt wird — Zustand, Audio, Ausgänge und Log.</summary>
public sealed class RuleContext
{
    private readonly Action<string, bool>? _setOutput;

    public RuleContext(
        GameState state,
        IAudioPlayer audio,
        IOutputController outputs,
        IMessageLog log,
        Func<GameEvent, CancellationToken, Task> raise,
        Action<string, bool>? setOutput = null,
        IDmxController? dmx = null,
        IShellyController? shelly = null)
    {
        State = state;
        // Ohne Datei bleibt der Write wirkungslos — die Nullversion, damit der Aufruf-
        // Pfad identisch zu dem mit Datei ist und nur die Ausführung etwas tut.
        Dmx = dmx ?? NullDmxController.Instance;
        Shelly = shelly ?? NullShellyController.Instance;
        Audio = audio;
        Outputs = outputs;
        Log = log;
        Raise = raise;
        _setOutput = setOutput;
    }

    /// <summary>
    /// Steuert einen Kanal. Ist ein eigener Setter übergeben, geht der Schreibzugriff darüber —
    /// anderenfalls unmittelbar an Zustand und Ausgänge.
    /// </summary>
    public void SetOutput(string channel, bool value)
    {
        // A custom setter replaces both writes below, so State and Outputs are then only updated
        // if that delegate does it itself.
        if (_setOutput is not null)
        {
            _setOutput(channel, value);
        }
        else
        {
            // State first, then the device: anything reading State sees the new value before the
            // physical output switches.
            State.SetOutput(channel, value);
            Outputs.SetOutput(channel, value);
        }
    }

    /// <summary>Wie <see cref="SetOutput"/>, für einen analogen Kanal (0–100 %).</summary>
    public void SetLevel(string channel, double percent)
    {
        // Unlike SetOutput, levels always bypass the custom setter and go straight to State and
        // Outputs.
        State.SetLevel(channel, percent);
        Outputs.SetLevel(channel, percent);
    }

    public GameState State { get; }
    public Rule? Rule { get; private init; }

    /// <summary>Das auslösende Ereignis — Bedingungen lesen es aus (z. B. ein geändertes Script+Variable).</summary>
    public GameEvent? Event { get; private init; }

    /// <summary>Der Kontext für eine konkrete Regel (Bedingungen und Actions lesen deren Eigenschaften).</summary>
    internal RuleContext Fuer(Rule rule, GameEvent? ereignis) =>
        new(State, Audio, Outputs, Log, Raise, _setOutput, Dmx, Shelly) { Rule = rule, Event = ereignis };

    /// <summary>
    /// Szenen-Changes sind Storytelling-Sache: außerhalb der laufenden Story wirken
    /// sie nicht (mit Hinweis im Log), Audio und Kanäle bleiben davon unberührt — Durchstechen
    /// im Prolog soll funktionieren.
    /// </summary>
    public bool NurInDerStory(string was)
    {
        // Returning false means the caller must skip its scene change; the log line names the
        // skipped action via the given text.
        if (State.IsRunning)
        {
            return true;
        }

        Log.Write($"{was}: skipped - the story is not running.");
        return false;
    }

    public IAudioPlayer Audio { get; }
    public IOutputController Outputs { get; }
    /// <summary>Die DMX-Steuerung – <see cref="NullDmxController.Instance"/>, wenn keine Datei angebunden ist.</summary>
    public IDmxController Dmx { get; }
    /// <summary>Die Shelly-Steuerung – <see cref="NullShellyController.Instance"/>, wenn kein Gerät angebunden ist.</summary>
    public IShellyController Shelly { get; }
    public IMessageLog Log { get; }
    public Func<GameEvent, CancellationToken, Task> Raise { get; }
}

/// <summary>Eine einzelne Sache, die eine Regel tut.</summary>
public abstract class RuleAction
{
    public abstract string Kind { get; }

    public abstract Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken);

    /// <summary>Kurzform für die Liste.</summary>
    public abstract string Describe();
}

/// <summary>Spielt eine Datei aus dem Media-Ordner ab.</summary>
public sealed class PlayAudioAction : RuleAction
{
    public const string KindName = "audio-play";

    /// <summary>Dateiname relativ zum Media-Ordner.</summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>Lautstärke, von 0 bis 1.</summary>
    public double Volume { get; set; } = 1d;

    /// <summary>Spielt in Schleife, bis der Ton wieder gestoppt wird (Loop-Schalter im UI).</summary>
    public bool Loop { get; set; }

    /// <summary>Blendet von hinten ein (nur ohne Intro-Bereich wirksam).</summary>
    public double FadeInSeconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Negative fade values are floored to zero before they reach the player.
        context.Audio.Play(FileName, Volume, Loop, Math.Max(0, FadeInSeconds));
        return Task.CompletedTask;
    }

    public override string Describe() =>
        (Loop ? $"play \"{FileName}\" looping" : $"play \"{FileName}\"")
        + (FadeInSeconds > 0 ? $" ({FadeInSeconds:0.#} s einblenden)" : "");
}

/// <summary>
/// Stoppt einen Sound – oder alle, wenn kein Dateiname angegeben ist. Stumm, wenn nichts läuft.
/// <see cref="FadeOutSeconds"/> blendet statt hart abzubrechen (Loop-Endauslauf).
/// </summary>
public sealed class StopAudioAction : RuleAction
{
    public const string KindName = "audio-stop";

    /// <summary>Dateiname; leer = alle Sounds stoppen.</summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>Ausblenden vor dem Stopp (Lautstärke-Rampe → Stopp → Lautstärke zurück).</summary>
    public double FadeOutSeconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Negative fades count as an immediate stop.
        double fade = Math.Max(0, FadeOutSeconds);
        // Blank or whitespace-only names stop every sound, matching the Describe text.
        if (string.IsNullOrWhiteSpace(FileName))
        {
            context.Audio.StopAll(fade);
        }
        else
        {
            context.Audio.Stop(FileName, fade);
        }

        return Task.CompletedTask;
    }

    public override string Describe() =>
        (string.IsNullOrWhiteSpace(FileName) ? "stop all sounds" : $"stop \"{FileName}\"")
        + (FadeOutSeconds > 0 ? $" ({FadeOutSeconds:0.#} s ausblenden)" : "");
}

/// <summary>Eine feste Zeit warten.</summary>
public sealed class WaitAction : RuleAction
{
    public const string KindName = "wait";

    public double Seconds { get; set; } = 1d;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Zero or negative waits return at once without yielding; a cancelled token ends the delay
        // with an OperationCanceledException.
        if (Seconds > 0)
        {
            await Task.Delay(TimeSpan.FromSeconds(Seconds), cancellationToken);
        }
    }

    public override string Describe() => $"wait {Seconds:0.##} s";
}

/// <summary>Schaltet einen Ausgangskanal ein oder aus.</summary>
public sealed class SetOutputAction : RuleAction
{
    public const string KindName = "output-set";

    public string Channel { get; set; } = string.Empty;
    public bool Value { get; set; } = true;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.SetOutput(Channel, Value);
        return Task.CompletedTask;
    }

    public override string Describe() => $"{Channel} to {(Value ? "ON" : "OFF")}";
}

/// <summary>Stellt einen analogen Ausgangskanal auf einen Prozentwert (0–100).</summary>
public sealed class UpdateAnalogOutputAction : RuleAction
{
    public const string KindName = "analog-set";

    public string Channel { get; set; } = string.Empty;

    /// <summary>Zielwert in Prozent; wird immer auf 0–100 geklemmt.</summary>
    public double Percent { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The stored Percent keeps its raw value, so Describe can show e.g. 150% while 100 is
        // written.
        context.SetLevel(Channel, Math.Clamp(Percent, 0, 100));
        return Task.CompletedTask;
    }

    public override string Describe() => $"set \"{Channel}\" to {Percent:0.##}%";
}

/// <summary>Setzt einen Spielzustand (Schalter/Reiter) und meldet die Änderung.</summary>
public sealed class SetMarkerAction : RuleAction
{
    public const string KindName = "marker-set";

    public string Marker { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The state is updated before the event is raised, so handlers of MarkerChanged already
        // read the new value.
        context.State.SetMarker(Marker, Value);
        await context.Raise(new MarkerChanged(Marker, Value), cancellationToken);
    }

    public override string Describe() => $"Marker \"{Marker}\" to \"{Value}\"";
}

/// <summary>Startet einen Chapter (nie den Prolog).</summary>
public sealed class StartChapterAction : RuleAction
{
    public const string KindName = "section-start";

    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Checked before the story test, so a prologue name is always rejected with its own
        // message, even outside the story.
        if (Core.Game.Chapter.IsPrologName(ChapterName))
        {
            context.Log.Write("Start Chapter: the prologue cannot be started by a rule - use the Prologue button.");
            return Task.CompletedTask;
        }

        if (!context.NurInDerStory("Start Chapter"))
        {
            return Task.CompletedTask;
        }

        // The cancellation token is captured here because ChapterFlow's raise delegate takes only
        // the event.
        return ChapterFlow.StartChapterAsync(context.State, ChapterName, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => $"start chapter \"{ChapterName}\"";
}

/// <summary>Beendet einen eigenständigen Chapter.</summary>
public sealed class StopChapterAction : RuleAction
{
    public const string KindName = "section-stop";

    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (Core.Game.Chapter.IsPrologName(ChapterName))
        {
            context.Log.Write("Stop Chapter: the prologue cannot be stopped by a rule - \"Start Story\" ends it.");
            return Task.CompletedTask;
        }

        if (!context.NurInDerStory("Stop Chapter"))
        {
            return Task.CompletedTask;
        }

        return ChapterFlow.StopChapterAsync(context.State, ChapterName, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => $"stop chapter \"{ChapterName}\"";
}

/// <summary>Startet die Story (aus dem Prolog heraus) – Gegenstück des Gate-Buttons.</summary>
public sealed class StartGameAction : RuleAction
{
    public const string KindName = "show-start";

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Passes while running or in the prologue; StartGameFlowAsync then logs and returns if the
        // story is already running.
        if (!context.State.IsRunning && !context.State.IsInProlog)
        {
            context.Log.Write("Start Story: skipped - it starts the story from the prologue only.");
            return Task.CompletedTask;
        }

        return ChapterFlow.StartGameFlowAsync(context.State, e => context.Raise(e, cancellationToken), context.Log);
    }

    public override string Describe() => "Start Story";
}

/// <summary>Wechselt zum nächsten Chapter in der Reihe.</summary>
public sealed class NextChapterAction : RuleAction
{
    public const string KindName = "section-next";

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (!context.NurInDerStory("Next chapter"))
        {
            return;
        }

        // A null result covers both the last chapter and an origin not found in the order; with
        // index -1 the first playable chapter would be returned instead.
        string? next = ChapterFlow.NextChapterAfter(context.State, VonWo(context));
        if (next is null)
        {
            context.Log.Write("Next chapter: that is already the last chapter.");
            return;
        }

        await ChapterFlow.SwitchAsync(
            context.State, next, e => context.Raise(e, cancellationToken));
    }

    /// <summary>
    /// Von wo aus weitergezählt wird: der Chapter der auslösenden Regel, sonst der gerade beendete,
    /// sonst der aktuelle.
    /// </summary>
    private static string? VonWo(RuleContext context)
    {
        string? voreinstellung = context.Rule?.ChapterName;
        // Fixed chapter names such as the prologue are never a counting origin; the event or
        // current chapter is used instead.
        if (!string.IsNullOrWhiteSpace(voreinstellung) && !Core.Game.Chapter.IsFixedName(voreinstellung))
        {
            return voreinstellung;
        }

        // When a ChapterFinished event triggered the rule, the chapter that just ended is the
        // origin, which may already differ from CurrentChapter.
        return context.Event is ChapterFinished beendet ? beendet.ChapterName : context.State.CurrentChapter;
    }

    public override string Describe() => "next chapter";
}

/// <summary>Startet eine andere Regel direkt – ohne deren Auslöser.</summary>
public sealed class RunRuleAction : RuleAction
{
    public const string KindName = "rule-run";

    /// <summary>Name der Regel, die laufen soll (nach Name aufgelöst, wenn es sie gibt).</summary>
    public string RuleName { get; set; } = string.Empty;

    /// <summary>Chapter auf der Buehne – die Regel ist dann bei ihr geparkt. Leer: global.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Nur melden – die Suche nach der Regel ist Sache der Runtime (sie kennt die Geparkten).
        await context.Raise(new RuleInvoked(RuleName, ChapterName), cancellationToken);
    }

    public override string Describe() =>
        !string.IsNullOrWhiteSpace(ChapterName)
            ? $"run rule \"{RuleName}\" in \"{ChapterName}\""
            : $"run rule \"{RuleName}\"";
}

/// <summary>Schreibt eine Zeile ins Nachrichten-Log der Gamemaster-Oberfläche.</summary>
public sealed class LogAction : RuleAction
{
    public const string KindName = "log";

    public string Message { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Log.Write(Message);
        return Task.CompletedTask;
    }

    public override string Describe() => $"log: {Message}";
}

/// <summary>
/// Bedingter Aktionsblock: ist die gemeinsame Bedingung erfüllt, laufen die <see cref="Then"/>-
/// Aktionen in Reihenfolge, anderenfalls die <see cref="Otherwise"/>-Aktionen (falls angegeben).
/// </summary>
public sealed class IfAction : RuleAction
{
    public const string KindName = "if";

    /// <summary>Bedingung (&amp;/&amp;&amp; wie bei Auslösern; NOT für den negierten Fall).</summary>
    public Condition Condition { get; set; } = new AllCondition();

    /// <summary>Aktionen, wenn die Bedingung erfüllt ist.</summary>
    public List<RuleAction> Then { get; set; } = [];

    /// <summary>Aktionen, wenn sie es nicht ist (optional).</summary>
    public List<RuleAction> Otherwise { get; set; } = [];

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The condition is evaluated once against State only; actions in the taken branch cannot
        // switch to the other branch.
        List<RuleAction> branch = Condition.IsMet(context.State) ? Then : Otherwise;
        foreach (RuleAction action in branch)
        {
            // Checked before every action, so a cancelled rule stops between steps, not only
            // inside waits.
            cancellationToken.ThrowIfCancellationRequested();
            // Context läuft unverändert durch.
            await action.ExecuteAsync(context, cancellationToken);
        }
    }

    public override string Describe()
    {
        string dann = Then.Count == 1 ? Then[0].Describe() : $"{Then.Count} actions";
        return Otherwise.Count == 0
            ? $"if {Condition.Describe()}: {dann}"
            : $"if {Condition.Describe()}: {dann}, else {Otherwise.Count} actions";
    }
}

/// <summary>
/// Wiederholt eine Aktionsfolge n-mal hintereinander. Die Zahl klemmt die Runtime auf
/// <see cref="MaxIterations"/> – ein Tippfehler darf keine Endlosschleife werden.
/// </summary>
public sealed class LoopAction : RuleAction
{
    public const string KindName = "loop";

    /// <summary>Obergrenze der Wiederholungen (Sicherung gegen Tippfehler).</summary>
    public const int MaxIterations = 1000;

    /// <summary>Wie oft die Aktionen laufen (klammert auf 0–<see cref="MaxIterations"/>).</summary>
    public int Count { get; set; } = 2;

    /// <summary>Die zu wiederholenden Aktionen.</summary>
    public List<RuleAction> Actions { get; set; } = [];

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Negative counts run zero times; e.g. 5000 runs 1000 times. Describe still shows the
        // unclamped Count.
        int durchlaeufe = Math.Clamp(Count, 0, MaxIterations);
        for (int i = 0; i < durchlaeufe; i++)
        {
            foreach (RuleAction action in Actions)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await action.ExecuteAsync(context, cancellationToken);
            }
        }
    }

    public override string Describe() => $"repeat {Count}× ({Actions.Count} actions)";
}

/// <summary>Ändert ein Script+Variable (als Aktion in Regelketten).</summary>
public sealed class SetVariableAction : RuleAction
{
    public const string KindName = "variable-update";

    /// <summary>Name des Scripts+Variable.</summary>
    public string Variable { get; set; } = string.Empty;

    public VariableOperation Operation { get; set; }

    /// <summary>Wert beim Setzen, Delta beim Erhöhen; beim Zurücksetzen ohne Bedeutung.</summary>
    public string Value { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        VariableStore store = context.State.Variables;
        bool veraendert;
        switch (Operation)
        {
            case VariableOperation.Increment:
                // An unparsable delta leaves delta at its default of zero, so the increment adds
                // nothing.
                VariableDefinition.TryParseNumber(Value, out double delta);
                veraendert = store.Increment(Variable, delta);
                break;
            case VariableOperation.Reset:
                VariableDefinition? definition = store.Find(Variable);
                // An unknown variable is not reset and raises no event.
                veraendert = definition is not null && store.Set(Variable, definition.DefaultValue);
                break;
            default:
                veraendert = store.Set(Variable, Value);
                break;
        }

        // The event is raised only when the store reports a change, so setting the current value
        // again triggers no rules.
        if (veraendert)
        {
            // The value is read back from the store, so the event carries the stored form, not the
            // raw Value text.
            await context.Raise(new VariableChanged(Variable, store.Get(Variable)), cancellationToken);
        }
    }

    public override string Describe() => Operation switch
    {
        VariableOperation.Increment => $"change marker \"{Variable}\" by {Value}",
        VariableOperation.Reset => $"reset marker \"{Variable}\"",
        _ => $"marker \"{Variable}\" to \"{Value}\"",
    };
}

/// <summary>Steuert den Story-Timer – Start, Stopp, Setzen, Zuschlag, Zurücksetzen.</summary>
public sealed class TimerAction : RuleAction
{
    public const string KindName = "timer";

    public TimerOperation Operation { get; set; }

    /// <summary>Die dazugehörige Zeit in Sekunden (für Set und Add).</summary>
    public double Seconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Nur, wenn ein Spiel oder der Prolog läuft.
        if (!context.State.IsLive)
        {
            context.Log.Write($"Timer: skipped - no game or prologue is running ({Describe()}).");
            return Task.CompletedTask;
        }

        GameTimer timer = context.State.Timer;
        switch (Operation)
        {
            case TimerOperation.Start:
                timer.Start();
                break;
            case TimerOperation.Stop:
                timer.Stop();
                break;
            case TimerOperation.Set:
                // Seconds is passed unclamped; for Add, a negative value subtracts time, as
                // Describe shows.
                timer.SetRemaining(TimeSpan.FromSeconds(Seconds));
                break;
            case TimerOperation.Add:
                timer.AddTime(TimeSpan.FromSeconds(Seconds));
                break;
            case TimerOperation.Reset:
                timer.Reset();
                break;
        }

        return Task.CompletedTask;
    }

    public override string Describe() => Operation switch
    {
        TimerOperation.Start => "start timer",
        TimerOperation.Stop => "stop timer",
        TimerOperation.Set => $"set remaining to {TimeSpan.FromSeconds(Seconds):hh\\:mm\\:ss}",
        TimerOperation.Add => Seconds >= 0
            ? $"add {TimeSpan.FromSeconds(Seconds):mm\\:ss}"
            : $"subtract {TimeSpan.FromSeconds(-Seconds):mm\\:ss}",
        TimerOperation.Reset => "reset timer",
        _ => Operation.ToString()
    };
}

/// <summary>Vorbereitete Hinweis-Nachricht an die Gruppe.</summary>
public sealed class SendHintAction : RuleAction
{
    public const string KindName = "hint";

    /// <summary>Hinweis-Text, der an die Spieler geschickt wird.</summary>
    public string Text { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.Log.Write("Hinweis an die Gruppe: " + Text);
        return Task.CompletedTask;
    }

    public override string Describe() => "hint: " + Text;
}

/// <summary>Beendet die Story (Regel-Aktion — Gegenstück des Gate-Buttons).</summary>
public sealed class StopGameAction : RuleAction
{
    public const string KindName = "game-stop";

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (!context.NurInDerStory("Stop Story"))
        {
            return Task.CompletedTask;
        }

        // Cancellation reaches only the raised events; StopAsync itself stops the timer and sets
        // its flags regardless.
        return ChapterFlow.StopAsync(context.State, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => "Stop Story";
}
