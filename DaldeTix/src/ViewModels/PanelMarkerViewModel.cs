using System;
using System.Collections.Generic;
using System.Linq;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>A marker: a short printed instruction with a value you can change right there.</summary>
public sealed class PanelMarkerViewModel : PanelEntryViewModel
{
    private bool _isLive, _isOption, _isOnOff, _isFreeText;
    private IReadOnlyList<string> _options = Array.Empty<string>();

    /// <summary>Start with the marker freshly read from its variable.</summary>
    public PanelMarkerViewModel(PanelEntry entry) : base(entry) => Refresh(false);

    /// <summary>Whether the marker has real content, so the panel styles it as a live bit.</summary>
    public bool IsLive
    {
        get => _isLive;
        private set => Setze(ref _isLive, value);
    }

    /// <summary>True when the marker takes one of a fixed set of words — a bordered list.</summary>
    public bool IsOption
    {
        get => _isOption;
        private set => Setze(ref _isOption, value);
    }

    /// <summary>True when the marker is simply ON or OFF — shown as ticked, nothing to type.</summary>
    public bool IsOnOff
    {
        get => _isOnOff;
        private set => Setze(ref _isOnOff, value);
    }

    /// <summary>True when the marker takes any text — no options offered, nothing pre-filled.</summary>
    public bool IsFreeText
    {
        get => _isFreeText;
        private set => Setze(ref _isFreeText, value);
    }

    /// <summary>The pickable words, in the order the game defines them. Empty for free text.</summary>
    public IReadOnlyList<string> Options
    {
        get => _options;
        private set => Setze(ref _options, value);
    }

    /// <summary>The value the marker is set to. Options only ever take one of their list.</summary>
    public string Chosen
    {
        get => Value;
        set
        {
            if (IsOption && string.IsNullOrEmpty(value))
                return; // a bordered list always has a word in it — never empty
            Stelle(value);
        }
    }

    /// <summary>ON or OFF, the whole question on one tick.</summary>
    public bool IsOn
    {
        get => VariableDefinition.IsTruthy(Value);
        set => Stelle(value ? "ON" : "OFF");
    }

    private void Stelle(string wert)
    {
        var variables = GameService.Current.Variables;
        if (string.IsNullOrWhiteSpace(Item.Name) || variables.Find(Item.Name) is null)
            return; // nothing behind this marker to change

        // The announced value is read back from the variables, not taken from the argument.
        if (variables.Set(Item.Name, wert ?? string.Empty))
            GameService.Current.Raise(new VariableChanged(Item.Name, variables.Get(Item.Name)));

        // Re-read through Refresh so the marker shows what was actually stored, keeping the
        // current live state.
        Refresh(IsLive);
        // Refresh raises these only when Value changed. Raising them anyway makes the control
        // re-read a value that was rejected instead of keeping the typed text.
        Melde(nameof(Chosen));
        Melde(nameof(IsOn));
    }

    /// <inheritdoc />
    public override void Refresh(bool live)
    {
        var variables = GameService.Current.Variables;
        var definition = string.IsNullOrWhiteSpace(Item.Name) ? null : variables.Find(Item.Name);

        IsLive = live;
        Label = string.IsNullOrWhiteSpace(Item.LabelOrName) ? "(not set)" : PanelText.Wrap(Item.LabelOrName, PanelText.MaxLineLength);
        IsOption = definition?.Type == VariableType.Option;
        IsOnOff = definition?.Type == VariableType.OnOff;
        // A marker with no defined variable is none of the three kinds.
        IsFreeText = definition is not null && !IsOption && !IsOnOff;

        var options = definition?.Options ?? new List<string>();
        // Replace Options only when the words differ, so the list binding is not handed a new
        // collection on every refresh. ToArray keeps a copy that later edits to the definition's
        // list cannot touch.
        var optionsChanged = !_options.SequenceEqual(options);
        if (optionsChanged) Options = options.ToArray();

        var vorher = Value;
        Value = definition is not null ? variables.Get(Item.Name) : string.Empty;
        // Chosen and IsOn are both read from Value, so either kind of change must reach them.
        if (optionsChanged || vorher != Value)
        {
            Melde(nameof(Chosen));
            Melde(nameof(IsOn));
        }

        // Rule problems show only while not live.
        Problem = live ? string.Empty : string.Join("\n", RuleCheck.Find(Item, PickLists.Current.AsKnownNames()));
    }
}
