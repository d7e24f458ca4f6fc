namespace DaldeTix.Core.Rules;

/// <summary>One step of a rule - one action.</summary>
public abstract class RuleAction
{
    /// <summary>The kind, as in the "kind" field of the config.</summary>
    public abstract string Kind { get; }

    /// <summary>Executes the action.</summary>
    public abstract Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken);

    /// <summary>A readable description for the UI.</summary>
    public abstract string Describe();
}

/// <summary>Plays a sound.</summary>
public sealed class PlayAudioAction : RuleAction
{
    public const string KindName = "audio-play";

    /// <summary>The file in the show folder's audio directory.</summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>The volume, 0–1.</summary>
    public double Volume { get; set; } = 1.0;

    /// <summary>Looping.</summary>
    public bool Loop { get; set; }

    /// <summary>Fade-in duration in seconds, 0 = starts at full volume.</summary>
    public double FadeInSeconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // A negative fade-in is passed as 0. For example, -2 s starts at full volume.
        context.Audio.Play(FileName, Volume, Loop, Math.Max(0, FadeInSeconds));
        return Task.CompletedTask;
    }

    public override string Describe() => (Loop ? $"play \"{FileName}\" looping" : $"play \"{FileName}\"")
                                         + (FadeInSeconds > 0 ? $" ({FadeInSeconds:0.#} s einblenden)" : "");
}

/// <summary>Stops a sound.</summary>
public sealed class StopAudioAction : RuleAction
{
    public const string KindName = "audio-stop";

    /// <summary>The file to stop. Empty = every sound.</summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>Fade-out duration in seconds, 0 = cut off immediately.</summary>
    public double FadeOutSeconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        var fade = Math.Max(0, FadeOutSeconds);
        // A name of only whitespace counts as empty. "  " stops every sound rather than a file of
        // that name.
        if (string.IsNullOrWhiteSpace(FileName)) context.Audio.StopAll(fade);
        else context.Audio.Stop(FileName, fade);
        return Task.CompletedTask;
    }

    public override string Describe() => (string.IsNullOrWhiteSpace(FileName)
        ? "stop all sounds" : $"stop \"{FileName}\"")
        + (FadeOutSeconds > 0 ? $" ({FadeOutSeconds:0.#} s ausblenden)" : "");
}

/// <summary>Waits.</summary>
public sealed class WaitAction : RuleAction
{
    public const string KindName = "wait";

    /// <summary>How long, in seconds.</summary>
    public double Seconds { get; set; } = 1.0;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Zero or negative durations return at once. A cancelled delay throws
        // OperationCanceledException out to the caller.
        if (Seconds > 0)
            await Task.Delay(TimeSpan.FromSeconds(Seconds), cancellationToken);
    }

    public override string Describe() => $"wait {Seconds:0.##} s";
}

/// <summary>Sets an output.</summary>
public sealed class SetOutputAction : RuleAction
{
    public const string KindName = "output-set";

    /// <summary>The output channel.</summary>
    public string Channel { get; set; } = string.Empty;

    /// <summary>The new state.</summary>
    public bool Value { get; set; } = true;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        context.SetOutput(Channel, Value);
        return Task.CompletedTask;
    }

    public override string Describe() => $"{Channel} to {(Value ? "ON" : "OFF")}";
}

/// <summary>Updates an analog output.</summary>
public sealed class UpdateAnalogOutputAction : RuleAction
{
    public const string KindName = "analog-set";

    /// <summary>The output channel.</summary>
    public string Channel { get; set; } = string.Empty;

    /// <summary>The value, 0–100 percent.</summary>
    public double Percent { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The value is clamped before it is written. For example, 150 becomes 100 and -5 becomes
        // 0. Describe still shows Percent as set.
        context.SetLevel(Channel, Math.Clamp(Percent, 0, 100));
        return Task.CompletedTask;
    }

    public override string Describe() => $"set \"{Channel}\" to {Percent:0.##}%";
}

/// <summary>Sets a game state marker.</summary>
public sealed class SetMarkerAction : RuleAction
{
    public const string KindName = "marker-set";

    /// <summary>The key.</summary>
    public string Marker { get; set; } = string.Empty;

    /// <summary>The value.</summary>
    public string Value { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // State is written before the event is raised, so handlers read the new value. The event
        // is raised even when the value did not change.
        context.State.SetMarker(Marker, Value);
        await context.Raise(new MarkerChanged(Marker, Value), cancellationToken);
    }

    public override string Describe() => $"Marker \"{Marker}\" to \"{Value}\"";
}

/// <summary>Starts a chapter - from then on it plays and listens.</summary>
public sealed class StartChapterAction : RuleAction
{
    public const string KindName = "section-start";

    /// <summary>The chapter name as it appears in the config.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The prologue has its own button in the Gamemaster and cannot be started by a rule.
        if (Game.Chapter.IsPrologName(ChapterName))
        {
            context.Log.Write("Start Chapter: the prologue cannot be started by a rule - use the Prologue button.");
            return Task.CompletedTask;
        }
        // The prologue check comes first, so the prologue message is logged even when the story is
        // not running.
        if (!context.NurInDerStory("Start Chapter")) return Task.CompletedTask;
        // Events raised by the chapter start carry this action's cancellation token.
        return ChapterFlow.StartChapterAsync(context.State, ChapterName, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => $"start chapter \"{ChapterName}\"";
}

/// <summary>Stops a chapter.</summary>
public sealed class StopChapterAction : RuleAction
{
    public const string KindName = "section-stop";

    /// <summary>The chapter name as it appears in the config.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (Game.Chapter.IsPrologName(ChapterName))
        {
            context.Log.Write("Stop Chapter: the prologue cannot be stopped by a rule - \"Start Story\" ends it.");
            return Task.CompletedTask;
        }
        // As with Start Chapter, the prologue note takes precedence over the not-running skip.
        if (!context.NurInDerStory("Stop Chapter")) return Task.CompletedTask;
        return ChapterFlow.StopChapterAsync(context.State, ChapterName, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => $"stop chapter \"{ChapterName}\"";
}

/// <summary>The story's start switch. It works out of the prologue; when neither the story nor the prologue runs, it is skipped.</summary>
public sealed class StartGameAction : RuleAction
{
    public const string KindName = "show-start";

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The start is allowed from the prologue or a running story. StartGameFlowAsync then logs
        // and returns itself when the story already runs.
        if (!context.State.IsRunning && !context.State.IsInProlog)
        {
            context.Log.Write("Start Story: skipped - it starts the story from the prologue only.");
            return Task.CompletedTask;
        }
        return ChapterFlow.StartGameFlowAsync(
            context.State, e => context.Raise(e, cancellationToken), context.Log);
    }

    public override string Describe() => "Start Story";
}

/// <summary>Skips to the next chapter - the current one is stopped, the next one starts. This is the "chapter solved, straight to the next" switch.</summary>
public sealed class NextChapterAction : RuleAction
{
    public const string KindName = "section-next";

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (!context.NurInDerStory("Next chapter")) return;
        // When the chosen chapter is not in the playable order, NextChapterAfter yields the first
        // playable chapter.
        var target = ChapterFlow.NextChapterAfter(context.State, VonWo(context));
        // This is also null when there are no playable chapters at all, and the same "last
        // chapter" note is logged then.
        if (target is null)
        {
            context.Log.Write("Next chapter: that is already the last chapter.");
            return;
        }
        await ChapterFlow.SwitchAsync(
            context.State, target, e => context.Raise(e, cancellationToken));
    }

    /// <summary>
    /// The chapter to advance from, in this order: the chapter of the running rule first
    /// (unless it is a fixed tile), then the finished chapter that triggered the rule, and
    /// only as a last resort the current one.
    /// </summary>
    private static string? VonWo(RuleContext context)
    {
        // A fixed tile is skipped here because it is never in the playable order. Advancing from
        // it would always land on the first chapter.
        var gesetzt = context.Rule?.ChapterName;
        if (!string.IsNullOrWhiteSpace(gesetzt) && !Game.Chapter.IsFixedName(gesetzt))
            return gesetzt;
        // A rule triggered by a finished chapter advances from that chapter, even if
        // CurrentChapter has already moved on.
        if (context.Event is ChapterFinished fertig) return fertig.ChapterName;
        return context.State.CurrentChapter;
    }

    public override string Describe() => "next chapter";
}

/// <summary>Runs another rule by name.</summary>
public sealed class RunRuleAction : RuleAction
{
    public const string KindName = "rule-run";

    /// <summary>The name of the rule to run, exactly as in the list or the config.</summary>
    public string RuleName { get; set; } = string.Empty;

    /// <summary>Optional: the chapter the rule lives in.</summary>
    public string ChapterName { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken) =>
        await context.Raise(new RuleInvoked(RuleName, ChapterName), cancellationToken);

    public override string Describe() =>
        string.IsNullOrWhiteSpace(ChapterName)
            ? $"run rule \"{RuleName}\""
            : $"run rule \"{RuleName}\" in \"{ChapterName}\"";
}

/// <summary>Writes a message into the game master's log.</summary>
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

/// <summary>Runs actions only when a condition is met.</summary>
public sealed class IfAction : RuleAction
{
    public const string KindName = "if";

    /// <summary>The condition.</summary>
    public Condition Condition { get; set; } = new AllCondition();

    /// <summary>What happens when the condition is met.</summary>
    public List<RuleAction> Then { get; set; } = [];

    /// <summary>What happens when it is not.</summary>
    public List<RuleAction> Otherwise { get; set; } = [];

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The condition is evaluated once, before any action. Actions that change state do not
        // switch branches partway through.
        var liste = Condition.IsMet(context.State) ? Then : Otherwise;
        // A copy, so an edit of the branch while it runs does not break the enumeration.
        foreach (var action in liste.ToArray())
        {
            // Checked between actions, so a cancelled rule stops before its next step even when an
            // action ignores the token.
            cancellationToken.ThrowIfCancellationRequested();
            await action.ExecuteAsync(context, cancellationToken);
        }
    }

    public override string Describe()
    {
        // For example, one Then action shows its own description. Three show as "3 actions".
        var then = Then.Count == 1 ? Then[0].Describe() : $"{Then.Count} actions";
        return Otherwise.Count == 0
            ? $"if {Condition.Describe()}: {then}"
            : $"if {Condition.Describe()}: {then}, else {Otherwise.Count} actions";
    }
}

/// <summary>Repeats actions - a set number of times or while a condition holds.</summary>
public sealed class LoopAction : RuleAction
{
    public const string KindName = "loop";

    /// <summary>No counted loop runs more than 1000 times.</summary>
    public const int MaxIterations = 1000;

    /// <summary>The minimum duration per pass in a condition loop - a pass that does not wait must not eat the CPU.</summary>
    public static readonly TimeSpan MinPass = TimeSpan.FromMilliseconds(50);

    /// <summary>The mode.</summary>
    public LoopMode Mode { get; set; }

    /// <summary>How often - Count mode.</summary>
    public int Count { get; set; } = 2;

    /// <summary>The condition - While mode.</summary>
    public Condition Condition { get; set; } = new AllCondition();

    /// <summary>What repeats.</summary>
    public List<RuleAction> Actions { get; set; } = [];

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (Mode == LoopMode.While)
        {
            // A null Condition falls back to a fresh AllCondition. The condition is re-evaluated
            // before every pass.
            while ((Condition ?? new AllCondition()).IsMet(context.State))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Stopwatch timestamps are monotonic, so clock changes do not distort the pass
                // length.
                var beginn = System.Diagnostics.Stopwatch.GetTimestamp();
                await EinDurchlauf(context, cancellationToken);
                // A pass that finished quicker than MinPass waits for the rest of it.
                var pause = MinPass - System.Diagnostics.Stopwatch.GetElapsedTime(beginn);
                // For example, a 20 ms pass waits another 30 ms, while an 80 ms pass goes straight
                // on. That caps the loop at 20 passes per second.
                if (pause > TimeSpan.Zero) await Task.Delay(pause, cancellationToken);
            }
            return;
        }

        // For example, a Count of -3 runs no passes and 5000 runs 1000. Counted passes get no
        // MinPass pause.
        var durchlaeufe = Math.Clamp(Count, 0, MaxIterations);
        for (var lauf = 0; lauf < durchlaeufe; lauf++)
            await EinDurchlauf(context, cancellationToken);
    }

    private async Task EinDurchlauf(RuleContext context, CancellationToken cancellationToken)
    {
        // A copy each pass: a change to the action list while it runs must not break the
        // enumeration.
        foreach (var action in Actions.ToArray())
        {
            cancellationToken.ThrowIfCancellationRequested();
            await action.ExecuteAsync(context, cancellationToken);
        }
    }

    public override string Describe() => Mode == LoopMode.While
        ? $"repeat while {Condition?.Describe()} ({Actions.Count} actions)"
        : $"repeat {Count}× ({Actions.Count} actions)";
}

/// <summary>Updates a variable.</summary>
public sealed class SetVariableAction : RuleAction, IMarkerRef, System.ComponentModel.INotifyPropertyChanged
{
    public const string KindName = "variable-update";

    private string _variable = string.Empty;
    private string _value = string.Empty;

    /// <summary>The variable.</summary>
    public string Variable
    {
        get => _variable;
        set
        {
            // Null is stored as empty. PropertyChanged fires only on an actual change.
            value ??= string.Empty;
            if (_variable == value) return;
            _variable = value;
            Melde(nameof(Variable));
        }
    }

    /// <summary>What it does.</summary>
    public VariableOperation Operation
    {
        get => _operation;
        set
        {
            if (_operation == value) return;
            _operation = value;
            Melde(nameof(Operation));
        }
    }
    private VariableOperation _operation;

    /// <summary>The value - target value or delta.</summary>
    public string Value
    {
        get => _value;
        set
        {
            // A null assignment is ignored and keeps the previous value, unlike Variable, which
            // maps null to empty.
            if (value is null || _value == value) return;
            _value = value;
            Melde(nameof(Value));
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

    public override string Kind => KindName;

    public override async Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        var store = context.State.Variables;
        bool geaendert;
        switch (Operation)
        {
            case VariableOperation.Increment:
                VariableDefinition.TryParseNumber(Value, out var plus);
                geaendert = store.Increment(Variable, plus);
                break;
            case VariableOperation.Subtract:
                VariableDefinition.TryParseNumber(Value, out var minus);
                // Subtract is an increment by the negated number. For example, Value "3"
                // increments by -3.
                geaendert = store.Increment(Variable, -minus);
                break;
            case VariableOperation.Reset:
                var definition = store.Find(Variable);
                // A variable without a definition is left as is, and no event follows.
                geaendert = definition is not null && store.Set(Variable, definition.DefaultValue);
                break;
            default:
                // Set, and any operation not listed above, stores Value as the raw string.
                geaendert = store.Set(Variable, Value);
                break;
        }

        // The event fires only when the store reports a change. It carries the stored value after
        // the operation, not the Value text.
        if (geaendert)
            await context.Raise(new VariableChanged(Variable, store.Get(Variable)), cancellationToken);
    }

    public override string Describe() => Operation switch
    {
        VariableOperation.Increment => $"add {Value} to marker \"{Variable}\"",
        VariableOperation.Subtract => $"subtract {Value} from marker \"{Variable}\"",
        VariableOperation.Reset => $"marker \"{Variable}\" to default value",
        _ => $"marker \"{Variable}\" to \"{Value}\"",
    };
}

/// <summary>Controls the game timer.</summary>
public sealed class TimerAction : RuleAction
{
    public const string KindName = "timer";

    /// <summary>What it does.</summary>
    public TimerOperation Operation { get; set; }

    /// <summary>Seconds for Set and Add (negative for Add subtracts).</summary>
    public double Seconds { get; set; }

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // Outside a running game or prologue the action is skipped with a note.
        if (!context.State.IsLive)
        {
            context.Log.Write("Timer: skipped - no game or prologue is running (" + Describe() + ").");
            return Task.CompletedTask;
        }
        var timer = context.State.Timer;
        // An operation not listed here does nothing.
        switch (Operation)
        {
            case TimerOperation.Start: timer.Start(); break;
            case TimerOperation.Stop: timer.Stop(); break;
            case TimerOperation.Set: timer.SetRemaining(TimeSpan.FromSeconds(Seconds)); break;
            // Seconds are passed with their sign. For example, Add with -30 takes 30 s off.
            case TimerOperation.Add: timer.AddTime(TimeSpan.FromSeconds(Seconds)); break;
            case TimerOperation.Reset: timer.Reset(); break;
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Add uses mm:ss, which drops whole hours. For example, 3700 s shows as "01:40". Set uses
    /// hh:mm:ss.
    /// </summary>
    public override string Describe() => Operation switch
    {
        TimerOperation.Start => "start timer",
        TimerOperation.Stop => "stop timer",
        TimerOperation.Set => $"set remaining to {TimeSpan.FromSeconds(Seconds):hh\\:mm\\:ss}",
        TimerOperation.Add => Seconds >= 0
            ? $"add {TimeSpan.FromSeconds(Seconds):mm\\:ss}"
            : $"subtract {TimeSpan.FromSeconds(-Seconds):mm\\:ss}",
        TimerOperation.Reset => "reset timer",
        _ => Operation.ToString(),
    };
}

/// <summary>Shows a hint to the whole group.</summary>
public sealed class SendHintAction : RuleAction
{
    public const string KindName = "hint";

    /// <summary>The hint text.</summary>
    public string Text { get; set; } = string.Empty;

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        // The hint goes to the message log and, as the message "hint", to every display.
        context.Log.Write($"Hinweis an die Gruppe: {Text}");
        context.Display.Send(new DisplayCommand(string.Empty, DisplayCommandKind.Message, Name: "hint", Value: Text));
        return Task.CompletedTask;
    }

    public override string Describe() => "hint: " + Text;
}

/// <summary>Ends the story.</summary>
public sealed class StopGameAction : RuleAction
{
    public const string KindName = "game-stop";

    public override string Kind => KindName;

    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        if (!context.NurInDerStory("Stop Story")) return Task.CompletedTask;
        // Events raised while stopping carry this action's cancellation token.
        return ChapterFlow.StopAsync(context.State, e => context.Raise(e, cancellationToken));
    }

    public override string Describe() => "Stop Story";
}
