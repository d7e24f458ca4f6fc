/*
 * Holds one rule condition for editing, with a kind to pick and the field editors built from its
 * model. When a new kind is picked, a fresh condition of that kind replaces the model and the
 * fields are rebuilt. The owning ColorRuleViewModel is then asked to put the new model where the
 * old one stood. The owning rule decides whether this is the first condition and calls
 * RefreshPosition when the order changes.
 */
using System.ComponentModel;
using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>
/// One condition of a colour rule: its kind to pick and its fields. "when" on the first one,
/// "and when" on the others.
/// </summary>
public sealed class ColorConditionViewModel : INotifyPropertyChanged
{
    private readonly ColorRuleViewModel _regel;

    public ColorConditionViewModel(Condition model, ColorRuleViewModel regel)
    {
        Model = model;
        _regel = regel;
        Felder = ViewModels.Felder.Fuer(model, _ => { }, regel.Changed);
    }

    public Condition Model { get; private set; }

    public IReadOnlyList<object> Felder { get; private set; }

    public string Position => _regel.IsFirst(this) ? "when" : "and when";

    public IReadOnlyList<KindOption> Arten => RuleLabels.Conditions;

    public KindOption? Art
    {
        // This is null when no option in RuleLabels.Conditions has the model's kind.
        get => Arten.FirstOrDefault(o => o.Kind == Model.Kind);
        set
        {
            // Picking the current kind again keeps the condition and its entered values. A null
            // choice is also ignored.
            if (value == null || value.Kind == Model.Kind) return;
            var alt = Model;
            Model = IfAktionBearbeiter.NeueBedingung(value.Kind);
            Felder = ViewModels.Felder.Fuer(Model, _ => { }, _regel.Changed);
            // The old model is passed so the rule can find and swap it. The view model still holds
            // its new model only after this point.
            _regel.Replace(this, alt);
            Melde(nameof(Art)); Melde(nameof(Felder));
        }
    }

    public void RefreshPosition() => Melde(nameof(Position));

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
