using System.Runtime.CompilerServices;
using DaldeTix.Core.Game;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Holds all rules, listens to <see cref="GameEvent"/>s and runs the rules
/// that match. Framework-free - the thread marshalling is supplied by the host.
/// </summary>
public sealed class RuleEngine
{
    /// <summary>
    /// Nesting limit for rules raising further events; a raise at this depth is logged and dropped.
    /// </summary>
    public const int MaxDepth = 16;

    private readonly IAudioPlayer _audio;
    private readonly IOutputController _outputs;
    private readonly IMessageLog _log;

    public List<Rule> Rules { get; } = new();

    /// <summary>
    /// The show's reset list (<see cref="PanelSet.ResetList"/>), handed in by the host: every reset
    /// runs its actions once. It is no rule of <see cref="Rules"/>.
    /// </summary>
    public Rule? ResetList { get; set; }

    public GameState State { get; } = new();

    /// <summary>
    /// Replaced on every reset. Each run links its token to this one, so a
    /// reset cancels whatever is still running from the previous pass.
    /// </summary>
    private CancellationTokenSource _durchlauf = new();

    /// <summary>
    /// Links the caller's token with the token of the current pass. The caller disposes the link
    /// when its run ends, so the caller's token does not keep it.
    /// </summary>
    private CancellationTokenSource ImDurchlauf(CancellationToken cancellationToken)
        => CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _durchlauf.Token);

    public IDmxController Dmx { get; set; } = NullDmxController.Instance;

    /// <summary>
    /// The Shelly relays - the Null controller until the host sets a real one.
    /// </summary>
    public IShellyController Shelly { get; set; } = NullShellyController.Instance;

    /// <summary>The displays - the Null controller until the host sets a real one.</summary>
    public IDisplayController Display { get; set; } = NullDisplayController.Instance;

    public RuleEngine(IAudioPlayer audio, IOutputController outputs, IMessageLog? log = null)
    {
        _audio = audio;
        _outputs = outputs;
        _log = log ?? NullMessageLog.Instance;
    }

    /// <summary>
    /// Marshals a continuation onto the engine's own thread, if the host has
    /// one. Null means everything runs inline on the caller's thread.
    /// </summary>
    public System.Action<System.Action>? Post { get; set; }

    /// <summary>
    /// Tells whether the caller is already on the engine's thread - then no
    /// hop through <see cref="Post"/> is needed.
    /// </summary>
    public Func<bool>? IsOnThread { get; set; }

    private FadenWechsel ImFaden()
        => new FadenWechsel(Post, IsOnThread);

    public async Task RaiseAsync(GameEvent gameEvent, CancellationToken cancellationToken = default)
    {
        // One event = one atomic step. The state is mutated below AND the
        // rules build context snapshots from it - two concurrent events
        // would otherwise mix state.
        await ImFaden();
        // Depth starts at 0 for outside events; nested raises from the rule context add one each.
        using var lauf = ImDurchlauf(cancellationToken);
        await RaiseAsync(gameEvent, depth: 0, lauf.Token);
    }

    /// <summary>
    /// <paramref name="depth"/> catches rules calling each other in a loop.
    /// </summary>
    private async Task RaiseAsync(GameEvent gameEvent, int depth, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
            return;

        if (depth >= MaxDepth)
        {
            _log.Write("Stopped: rules call each other too deeply (" + gameEvent.Describe() + ").");
            return;
        }

        // The state is updated before rules are picked, so conditions and IsActive see the chapter
        // that was just started or finished.
        UpdateState(gameEvent);

        // An invocation is explicit (test, run button) - the rule runs even
        // when it is not active in the current chapter.
        var ausdruecklich = gameEvent is RuleInvoked;

        // While the rules are picked, the state knows which chapter is finishing.
        State.FinishingChapter = (gameEvent as ChapterFinished)?.ChapterName;

        List<Rule> matching;
        try
        {
            // Filter order: enabled, active (or explicit, or a Global button), triggered, then
            // conditions - so the log about unmet conditions only appears for rules that were
            // actually triggered.
            matching = Rules
                .Where(static r => r.IsEnabled)
                .Where(r => ausdruecklich || r.IsActive(State)
                    || (gameEvent is ButtonPressed && IstImmerDrueckbar(r)))
                .Where(r => IsTriggered(r, gameEvent))
                .Where(r => ConditionsMet(r, ausdruecklich))
                .ToList();
        }
        finally
        {
            State.FinishingChapter = null;
        }

        if (matching.Count == 0)
            return;

        // The context is built only when something matches; nested raises run at depth + 1 with
        // the token each action passes.
        var context = Kontext(depth);

        // The matching rules run concurrently; each rule's own actions still run one after
        // another.
        await Task.WhenAll(matching.Select(r => RunAsync(r, context.Fuer(r, gameEvent), cancellationToken)).ToList());
    }

    private RuleContext Kontext(int depth) =>
        new(State, _audio, _outputs, _log, async (e, ct) => await RaiseAsync(e, depth + 1, ct), SetOutput, Dmx, Shelly, Display);

    /// <summary>
    /// An invoked rule is picked by object if the event carries one, otherwise
    /// by name (and, if given, chapter). A pressed button runs only its own rule.
    /// </summary>
    private bool IsTriggered(Rule rule, GameEvent gameEvent)
    {
        if (gameEvent is RuleInvoked invoked)
        {
            if (invoked.Rule is not null)
                return ReferenceEquals(rule, invoked.Rule);

            // By name - optionally only within the named chapter.
            return string.Equals(rule.Name, invoked.RuleName, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrWhiteSpace(invoked.ChapterName)
                    || string.Equals(rule.ChapterName, invoked.ChapterName, StringComparison.OrdinalIgnoreCase));
        }

        // Each button carries its own rule - even if another rule in the same
        // chapter uses the same button type.
        if (gameEvent is ButtonPressed pressed)
            return ReferenceEquals(rule, pressed.Rule) && rule.Trigger is PanelButtonTrigger;

        // Without a chapter in the trigger, the rule listens to its own
        // chapter (or, if it has none, to every chapter).
        if (rule.Trigger is ChapterStartedTrigger startedTrigger && string.IsNullOrWhiteSpace(startedTrigger.ChapterName))
            return gameEvent is ChapterStarted started && IsOwnChapter(rule, started.ChapterName);

        if (rule.Trigger is ChapterFinishedTrigger finishedTrigger && string.IsNullOrWhiteSpace(finishedTrigger.ChapterName))
            return gameEvent is ChapterFinished finished && IsOwnChapter(rule, finished.ChapterName);

        // A named chapter in the trigger, and every other trigger type, goes to the trigger's own
        // matching.
        return rule.Trigger.Matches(gameEvent, State);
    }

    /// <summary>
    /// A rule whose conditions do not hold is not run. For an explicit run
    /// the log names the conditions that were not met.
    /// </summary>
    private bool ConditionsMet(Rule rule, bool ausdruecklich)
    {
        if (rule.ConditionsMet(State))
            return true;

        if (ausdruecklich)
        {
            // Only the top-level conditions that fail are named, for example "a, b" when two of
            // three fail.
            var nicht = string.Join(", ", rule.Conditions.Where(c => !c.IsMet(State)).Select(static c => c.Describe()));
            _log.Write("Rule \"" + rule.Name + "\" not run - condition not met: " + nicht);
        }

        return false;
    }

    /// <summary>
    /// Comparison ignores case, so "Intro" and "intro" are the same chapter.
    /// </summary>
    private static bool IsOwnChapter(Rule rule, string chapterName)
        => string.IsNullOrEmpty(rule.ChapterName)
           || string.Equals(rule.ChapterName, chapterName, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Is this a button rule the user may press right now - it is enabled and
    /// it is either global or active in the current state?
    /// </summary>
    public bool CanPress(Rule rule)
        => rule.Trigger is PanelButtonTrigger && rule.IsEnabled
           && (IstImmerDrueckbar(rule) || rule.IsActive(State));

    /// <summary>
    /// A button rule in the "Global" chapter can always be pressed.
    /// </summary>
    private static bool IstImmerDrueckbar(Rule rule)
        => rule.Trigger is PanelButtonTrigger && string.Equals(rule.ChapterName, "Global", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Opens the prologue.
    /// </summary>
    public async Task StartPrologAsync(CancellationToken cancellationToken = default)
    {
        await ImFaden();
        // The token is taken after the thread hop, so a reset queued before this call is not seen
        // as cancelling it.
        using var lauf = ImDurchlauf(cancellationToken);

        await ChapterFlow.SwitchAsync(State, "Prolog", e => RaiseAsync(e, 0, lauf.Token));
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public async Task StartGameAsync(CancellationToken cancellationToken = default)
    {
        await ImFaden();
        using var lauf = ImDurchlauf(cancellationToken);

        await ChapterFlow.StartGameFlowAsync(State, e => RaiseAsync(e, 0, lauf.Token), _log);
    }

    /// <summary>Ends the game.</summary>
    public async Task StopGameAsync(CancellationToken cancellationToken = default)
    {
        await ImFaden();
        using var lauf = ImDurchlauf(cancellationToken);

        await ChapterFlow.StopAsync(State, e => RaiseAsync(e, 0, lauf.Token));
    }

    /// <summary>
    /// Switches to the named chapter.
    /// </summary>
    public async Task GoToChapterAsync(string chapterName, CancellationToken cancellationToken = default)
    {
        await ImFaden();
        using var lauf = ImDurchlauf(cancellationToken);

        await ChapterFlow.SwitchAsync(State, chapterName, e => RaiseAsync(e, 0, lauf.Token));
    }

    /// <summary>Plays on to the next chapter in order; false on the last
    /// one.</summary>
    public async Task<bool> NextChapterAsync(CancellationToken cancellationToken = default)
    {
        await ImFaden();
        // The next chapter is read on the engine thread; between this read and the switch another
        // caller could still change the chapter.
        var naechstes = ChapterFlow.NextChapter(State);

        if (naechstes is null)
        {
            _log.Write("That is already the last chapter.");
            return false;
        }

        await GoToChapterAsync(naechstes, cancellationToken);
        return true;
    }

    private async Task RunAsync(Rule rule, RuleContext context, CancellationToken cancellationToken)
    {
        _log.Write("Rule \"" + rule.Name + "\" fired.");

        // A copy, so an edit of the rule while it runs does not break the enumeration.
        foreach (var action in rule.Actions.ToArray())
        {
            // Checked before each action, so a reset stops a rule between actions even if the
            // current action ignored the token.
            if (cancellationToken.IsCancellationRequested)
                return;

            try
            {
                // A command may take actual time and is awaited before the
                // next command of this rule.
                await action.ExecuteAsync(context, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancelled - not the action's problem; quietly end.
                return;
            }
            catch (Exception ex)
            {
                _log.Write($"Error in rule \"{rule.Name}\" at \"{action.Describe()}\": {ex.Message}");
            }
        }
    }

    private void UpdateState(GameEvent gameEvent)
    {
        switch (gameEvent)
        {
            case GameStarted:
                State.IsRunning = true;

                if (State.Timer.StartWithGame)
                    State.Timer.Start();
                break;

            case GameStopped:
                State.IsRunning = false;
                State.Timer.Stop();
                break;

            case InputChanged inputChanged:
                State.SetInput(inputChanged.Channel, inputChanged.Value);
                break;

            case ChapterStarted chapterStarted:
                // A duplicate raise must neither log nor matter.
                if (State.AddActiveChapter(chapterStarted.ChapterName))
                    _log.Write("Chapter \"" + chapterStarted.ChapterName + "\" started.");
                break;

            case ChapterFinished chapterFinished:
                if (State.RemoveActiveChapter(chapterFinished.ChapterName))
                    _log.Write("Chapter \"" + chapterFinished.ChapterName + "\" finished.");
                break;
        }
    }

    /// <summary>
    /// Sets a digital output. If its setting restores automatically and the
    /// new value differs from the default, the restore countdown starts.
    /// </summary>
    public void SetOutput(string channel, bool value)
    {
        State.SetOutput(channel, value);
        _outputs.SetOutput(channel, value);

        var item = State.OutputSettings.Find(channel);

        // Setting a value back to the default, or a channel without settings, removes any pending
        // restore.
        if (item is not null && item.RestoreAutomatically && value != item.DefaultValue)
        {
            // Only a value away from the default starts the countdown.
            _restoreTimers[channel] = item.RestoreAfter;
        }
        else
        {
            _restoreTimers.Remove(channel);
        }
    }

    /// <summary>
    /// Sets every configured output to its default value and clears all
    /// pending restores.
    /// </summary>
    public void ApplyOutputDefaults()
    {
        // Cleared first, so a restore that is due can never overwrite a default set here.
        _restoreTimers.Clear();

        foreach (var ausgang in State.OutputSettings.Settings)
        {
            if (ausgang.IsAnalog)
            {
                State.SetLevel(ausgang.Name, ausgang.DefaultPercent);
                _outputs.SetLevel(ausgang.Name, ausgang.DefaultPercent);
            }
            else
            {
                State.SetOutput(ausgang.Name, ausgang.DefaultValue);
                _outputs.SetOutput(ausgang.Name, ausgang.DefaultValue);
            }
        }
    }

    public void SetLevel(string channel, double percent)
    {
        State.SetLevel(channel, percent);
        _outputs.SetLevel(channel, percent);
    }

    /// <summary>Outputs waiting to return to their default, mapped to the
    /// time left until they do.</summary>
    private readonly Dictionary<string, TimeSpan> _restoreTimers = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Counts every held output down by the time that just passed and
    /// advances the game timer.
    /// </summary>
    public async Task TickAsync(TimeSpan delta, CancellationToken cancellationToken = default)
    {
        await ImFaden();

        AdvanceRestores(delta);

        // Only a tick the timer reports is raised as an event.
        if (!State.Timer.Advance(delta)) return;

        await RaiseAsync(new TimerTicked(State.Timer.Remaining), cancellationToken);
    }

    private void AdvanceRestores(TimeSpan delta)
    {
        if (_restoreTimers.Count == 0)
            return;

        List<string>? due = null;

        // Keys are copied because the loop writes to the dictionary. For example, 2 s left minus a
        // 0.5 s tick leaves 1.5 s; anything at or below zero is due.
        foreach (var channel in _restoreTimers.Keys.ToList())
        {
            var remaining = _restoreTimers[channel] - delta;

            if (remaining > TimeSpan.Zero)
            {
                _restoreTimers[channel] = remaining;
            }
            else
            {
                (due ??= new List<string>()).Add(channel);
            }
        }

        if (due is null)
            return;

        // Due outputs are restored after the loop, so the dictionary is never changed while it is
        // being read.
        foreach (var channel in due)
        {
            _restoreTimers.Remove(channel);

            // The restored value is the configured default, written to both the state and the
            // hardware, like SetOutput but without restarting a countdown.
            var value = State.OutputSettings.DefaultOf(channel);
            State.SetOutput(channel, value);
            _outputs.SetOutput(channel, value);
            _log.Write(channel + " back to " + (value ? "ON" : "OFF") + " (automatic)");
        }
    }

    /// <summary>
    /// RESET: cancels the running pass, switches off every output that has no
    /// setting, resets the state, applies the output defaults, rearms every
    /// trigger, runs the <see cref="ResetList"/> and then raises <see cref="GameReset"/>.
    /// </summary>
    public async Task ResetAsync(CancellationToken cancellationToken = default)
    {
        await ImFaden();

        // Cancel whatever is still running from the old pass.
        var alt = _durchlauf;
        // The new source is set before the old one is cancelled, so work that reacts to the cancel
        // and raises again already links to the new pass.
        _durchlauf = new CancellationTokenSource();
        alt.Cancel();

        // Outputs without a setting would keep their value through the defaults below, so any that
        // are on are switched off here. The list is copied before State.Reset changes the outputs.
        foreach (var channel in State.Outputs.Where(static o => o.Value).Select(static o => o.Key).ToList())
        {
            if (State.OutputSettings.Find(channel) is null)
                _outputs.SetOutput(channel, false);
        }

        State.Reset();
        ApplyOutputDefaults();

        // Triggers are rearmed only after the state is reset, so they pick up the fresh state.
        foreach (var rule in Rules)
            rule.Trigger.Rearm(State);

        _log.Write("Reset done - ready for the next group.");

        // The flag is set only during the GameReset raise and is cleared in the finally block even
        // if a rule throws.
        State.IsResetting = true;
        try
        {
            using var lauf = ImDurchlauf(cancellationToken);
            var reset = new GameReset();
            // The reset list puts the room back on top of the defaults, before the rules hear of the reset.
            if (ResetList is { } liste)
                await RunAsync(liste, Kontext(0).Fuer(liste, reset), lauf.Token);
            await RaiseAsync(reset, 0, lauf.Token);
        }
        finally
        {
            State.IsResetting = false;
        }
    }

    /// <summary>
    /// Awaitable that continues on the engine's thread via <see cref="Post"/>,
    /// unless there is nothing to post to or the caller is already there.
    /// </summary>
    private readonly struct FadenWechsel : INotifyCompletion
    {
        private readonly System.Action<System.Action>? _post;
        private readonly Func<bool>? _dort;

        public FadenWechsel(System.Action<System.Action>? post, Func<bool>? dort)
        {
            _post = post;
            _dort = dort;
        }

        public FadenWechsel GetAwaiter() => this;

        /// <summary>
        /// Runs inline when there is no Post, when IsOnThread is not set, or when the caller is
        /// already on the engine thread.
        /// </summary>
        public bool IsCompleted => _post is null || _dort is null || _dort();

        /// <summary>
        /// Only called when IsCompleted is false, which requires a non-null _post.
        /// </summary>
        public void OnCompleted(System.Action weiter) => _post!(weiter);

        public void GetResult() { }
    }
}
