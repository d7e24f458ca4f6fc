using System.ComponentModel;
using System.Runtime.CompilerServices;
using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>Editor for a Loop action: repeat a fixed number of times or while a
/// condition holds, running its indented actions each time round.</summary>
public sealed class LoopAktionBearbeiter : INotifyPropertyChanged
{
    public static IReadOnlyList<DisplayChoice<LoopMode>> Modes { get; } =
        new DisplayChoice<LoopMode>[] { new(LoopMode.Times, "repeat"), new(LoopMode.While, "repeat while") };

    public LoopAktionBearbeiter(LoopAction model, RuleViewModel regel)
    {
        Model = model;
        Regel = regel;
        Body = new AktionsZweig(regel, model.Actions, "a Loop",
            () => new WaitAction { Seconds = 1 });
    }

    public LoopAction Model { get; }

    public RuleViewModel Regel { get; }

    /// <summary>The actions inside the loop, indented beneath it.</summary>
    public AktionsZweig Body { get; }

    public IReadOnlyList<DisplayChoice<LoopMode>> ModeChoices => Modes;

    public DisplayChoice<LoopMode> SelectedMode
    {
        // Modes lists only Times and While; any other Model.Mode makes First throw.
        get => Modes.First(m => m.Value == Model.Mode);
        set
        {
            // Null from the binding, or reselecting the current mode, does nothing, so no change
            // is recorded.
            if (value == null || value.Value == Model.Mode) return;
            Regel.VerschachteltMerken("Changed how a Loop repeats");
            Model.Mode = value.Value;
            // While needs a condition; seed one the first time.
            if (Model.Mode == LoopMode.While && Model.Condition is null or AllCondition { Conditions.Count: 0 })
                Model.Condition = IfAktionBearbeiter.NeueBedingung(VariableCondition.KindName);
            // Bedingung and GewaehlteBedingung are raised too, since switching to While may have
            // seeded a condition.
            Melde(nameof(SelectedMode)); Melde(nameof(IsTimes)); Melde(nameof(IsWhile));
            Melde(nameof(Bedingung)); Melde(nameof(GewaehlteBedingung));
            Regel.Changed();
        }
    }

    public bool IsTimes => Model.Mode == LoopMode.Times;
    public bool IsWhile => Model.Mode == LoopMode.While;

    /// <summary>How many times the body runs for a count loop. Clamped to a sane
    /// absolute range.</summary>
    public int Count
    {
        get => Model.Count;
        set
        {
            // For example, 0 becomes 1 and 5000 becomes 1000.
            var c = Math.Clamp(value, 1, LoopAction.MaxIterations);
            if (c != Model.Count)
            {
                Regel.VerschachteltMerken("Changed how often a Loop repeats");
                Model.Count = c;
                Regel.Changed();
            }
            // Raised even when the value is unchanged, so a clamped entry makes the bound control
            // show the stored count again.
            Melde();
        }
    }

    /// <summary>The while-loop's condition, shown only for While mode. Reuses the
    /// same condition factory as If.</summary>
    public Condition? Bedingung => Model.Condition;

    public IReadOnlyList<KindOption> BedingungsArten => RuleLabels.Conditions;

    public KindOption? GewaehlteBedingung
    {
        get => RuleLabels.Conditions.FirstOrDefault(o => o.Kind == Model.Condition?.Kind);
        set
        {
            // Reselecting the current kind returns early, so the existing condition keeps its
            // settings.
            if (value == null || value.Kind == Model.Condition?.Kind) return;
            Regel.VerschachteltMerken("Changed the condition of a Loop");
            // A kind change replaces the whole condition with a fresh one, and its earlier
            // settings are lost.
            Model.Condition = IfAktionBearbeiter.NeueBedingung(value.Kind);
            Melde(nameof(Bedingung)); Melde(nameof(GewaehlteBedingung));
            Regel.Changed();
        }
    }

    /// <summary>A fresh Loop: toggle the output a few times with a pause between -
    /// an immediately useful pattern the author can then retune.</summary>
    internal static LoopAction NeueAktion() => new()
    {
        Mode = LoopMode.Times,
        Count = 5,
        Actions = { new SetOutputAction { Value = true }, new WaitAction { Seconds = 1 },
                    new SetOutputAction { Value = false }, new WaitAction { Seconds = 1 } },
    };

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
