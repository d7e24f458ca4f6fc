using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>Editor for an If action: its condition, the actions when it holds and those
/// otherwise.</summary>
public sealed class IfAktionBearbeiter
{
    public IfAktionBearbeiter(IfAction model, RuleViewModel regel)
    {
        Model = model;
        Bedingung = new BedingungsPlatz(model.Condition, (_, neu) => model.Condition = neu,
            regel.VerschachteltMerken, regel.Changed);
        Dann = new AktionsZweig(regel, model.Then, "an If", () => new WaitAction { Seconds = 1 });
        Sonst = new AktionsZweig(regel, model.Otherwise, "the otherwise of an If", () => new WaitAction { Seconds = 1 });
    }

    public IfAction Model { get; }

    public BedingungsPlatz Bedingung { get; }

    /// <summary>Runs when the condition holds.</summary>
    public AktionsZweig Dann { get; }

    /// <summary>Runs when it does not.</summary>
    public AktionsZweig Sonst { get; }

    /// <summary>A fresh condition of a kind, as the pickers create it.</summary>
    internal static Condition NeueBedingung(string kind) => RuleJson.CreateCondition(kind);
}
