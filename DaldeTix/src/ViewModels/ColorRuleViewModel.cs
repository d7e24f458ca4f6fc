using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>
/// The list of colour rules. Every change is passed on to the owner right away.
/// </summary>
public sealed class ColorRulesEditorViewModel : IBearbeitung
{
    private readonly List<ColorRule> _model;
    private readonly Action _onChanged;

    public ColorRulesEditorViewModel(List<ColorRule> model, Action onChanged)
    {
        _model = model;
        _onChanged = onChanged;
        // The view models wrap the caller's own rule objects, so every edit changes that list
        // directly.
        Rules = new ObservableCollection<ColorRuleViewModel>(model.Select(r => new ColorRuleViewModel(r, this)));

        AddRuleCommand = new RelayCommand(_ => AddRule());
        RemoveRuleCommand = new RelayCommand(p => RemoveRule(p as ColorRuleViewModel));
    }

    public ObservableCollection<ColorRuleViewModel> Rules { get; }

    public ICommand AddRuleCommand { get; }
    public ICommand RemoveRuleCommand { get; }

    /// <summary>Called by a rule or a condition - passes the change on to the owner.</summary>
    public void Changed() => _onChanged();

    private void AddRule()
    {
        var neu = new ColorRule();
        // A new rule starts with one condition, so it is never without one.
        neu.Conditions.Add(new VariableCondition());     // a new rule is complete right away
        _model.Add(neu);
        Rules.Add(new ColorRuleViewModel(neu, this));
        Changed();
    }

    private void RemoveRule(ColorRuleViewModel? regel)
    {
        if (regel == null) return;
        _model.Remove(regel.Model);
        Rules.Remove(regel);
        Changed();
    }
}

/// <summary>
/// One colour rule: a colour and its conditions.
/// </summary>
public sealed class ColorRuleViewModel : INotifyPropertyChanged, IBearbeitung
{
    private readonly ColorRulesEditorViewModel _liste;

    public ColorRuleViewModel(ColorRule model, ColorRulesEditorViewModel liste)
    {
        Model = model;
        _liste = liste;
        Conditions = new ObservableCollection<ColorConditionViewModel>(
            model.Conditions.Select(c => new ColorConditionViewModel(c, this)));

        AddConditionCommand = new RelayCommand(_ => AddCondition());
        RemoveConditionCommand = new RelayCommand(p => RemoveCondition(p as ColorConditionViewModel));
    }

    public ColorRule Model { get; }

    public ObservableCollection<ColorConditionViewModel> Conditions { get; }
    public ICommand AddConditionCommand { get; }
    public ICommand RemoveConditionCommand { get; }

    public IReadOnlyList<string> Colors => ColorRule.Colors;

    public string Color
    {
        get => Model.Color;
        // A null value or an unchanged value is ignored, so the owner is only told about real
        // changes.
        set { if (value != null && value != Model.Color) { Model.Color = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Color))); Changed(); } }
    }

    public void Changed() => _liste.Changed();

    /// <summary>
    /// Only the first condition reads "when", all others read "and when".
    /// </summary>
    internal bool IsFirst(ColorConditionViewModel bedingung)
        => Conditions.Count > 0 && ReferenceEquals(Conditions[0], bedingung);

    /// <summary>Swaps the model object of a condition (a new picker selection), keeps the view model.</summary>
    internal void Replace(ColorConditionViewModel bedingung, Condition alt)
    {
        // The condition is replaced at the same place in the model, so the order of conditions
        // stays the same. The view model in Conditions stays where it is.
        var position = Model.Conditions.IndexOf(alt);
        if (position >= 0) Model.Conditions[position] = bedingung.Model;
        Changed();
    }

    private void AddCondition()
    {
        var neu = new VariableCondition();
        Model.Conditions.Add(neu);
        Conditions.Add(new ColorConditionViewModel(neu, this));
        Changed();
    }

    private void RemoveCondition(ColorConditionViewModel? bedingung)
    {
        if (bedingung == null) return;
        Model.Conditions.Remove(bedingung.Model);
        Conditions.Remove(bedingung);
        // After a removal another condition may be first now, so every condition updates its
        // label.
        foreach (var b in Conditions) b.RefreshPosition();   // "when" on the first one, "and when" afterwards
        Changed();
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
