using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// One rule on the Game logic page: its name, whether it is on, its trigger, conditions and
/// actions, and what RuleCheck finds in it. Every change is noted for Undo first, then saved.
/// </summary>
public sealed class RuleViewModel : INotifyPropertyChanged, IBearbeitung
{
    private readonly GamelogicViewModel _seite;
    /// <summary>The rule as last saved or rewritten by a rename elsewhere: the undo step for an
    /// editor that reports only afterwards.</summary>
    private string _stand;

    public RuleViewModel(Rule model, GamelogicViewModel seite)
    {
        Model = model;
        _seite = seite;
        _stand = RuleJson.Serialize(model);
        Bedingungen = new BedingungsListe(model.Conditions, VerschachteltMerken, Changed);
        Aktionen = new AktionsZweig(this, model.Actions, "the rule", () => new WaitAction { Seconds = 1 });
        AusloeserFelder = Felder.Fuer(model.Trigger, VerschachteltMerken, AusloeserGeaendert, Nachtragen);
        TestCommand = new RelayCommand(_ => seite.Testen(Model));
    }

    public Rule Model { get; }

    /// <summary>The panels' reset list: only its actions are edited, and it is saved with the panels.</summary>
    public bool IsResetList => Model == _seite.Panels.ResetList;

    public bool IsRule => !IsResetList;

    /// <summary>Renamed: every call of the rule follows (RuleRenamer).</summary>
    public string Name
    {
        get => Model.Name;
        set
        {
            var neu = (value ?? string.Empty).Trim();
            var alt = Model.Name;
            if (neu.Length == 0 || neu == alt) { Melde(nameof(Name)); return; }
            VerschachteltMerken("Renamed the rule");
            Model.Name = neu;
            RuleRenamer.Rename(_seite.AlleRegeln, Model, alt, neu);
            Changed();
            _seite.RegelnNeuGeprueft();
            _seite.PanelNeu();
            Melde(nameof(Name));
        }
    }

    public bool IsEnabled
    {
        get => Model.IsEnabled;
        set
        {
            if (value == Model.IsEnabled) return;
            VerschachteltMerken(value ? "Switched the rule on" : "Switched the rule off");
            Model.IsEnabled = value;
            Changed();
        }
    }

    /// <summary>Only for Global rules: also runs between games.</summary>
    public bool BetweenGames
    {
        get => Model.BetweenGames;
        set
        {
            if (value == Model.BetweenGames) return;
            VerschachteltMerken("Changed whether the rule runs between games");
            Model.BetweenGames = value;
            Changed();
        }
    }

    public IReadOnlyList<KindOption> AusloeserArten => RuleLabels.Triggers;

    /// <summary>Another kind replaces the trigger with a fresh one.</summary>
    public KindOption? Ausloeser
    {
        get => AusloeserArten.FirstOrDefault(o => o.Kind == Model.Trigger.Kind);
        set
        {
            if (value == null || value.Kind == Model.Trigger.Kind) return;
            VerschachteltMerken("Changed the trigger");
            Model.Trigger = RuleJson.CreateTrigger(value.Kind);
            AusloeserFelder = Felder.Fuer(Model.Trigger, VerschachteltMerken, AusloeserGeaendert, Nachtragen);
            Changed();
            _seite.PanelNeu();
            Melde(nameof(Ausloeser)); Melde(nameof(AusloeserFelder));
        }
    }

    public IReadOnlyList<object> AusloeserFelder { get; private set; }

    /// <summary>A button's label shows on the chapter's panel.</summary>
    private void AusloeserGeaendert()
    {
        Changed();
        _seite.PanelNeu();
    }

    public BedingungsListe Bedingungen { get; }

    public AktionsZweig Aktionen { get; }

    public string Summary => Model.Summary;

    /// <summary>What RuleCheck finds, one finding a line; empty when the rule is fine.</summary>
    public string Problems => string.Join("\n", RuleCheck.Find(Model, PickLists.Current.AsKnownNames()));

    public ICommand TestCommand { get; }

    /// <summary>Notes the undo step before a change inside the rule.</summary>
    public void VerschachteltMerken(string was) => _seite.Merken(was + " (rule \"" + Model.Name + "\")");

    /// <summary>After a change: saved, summary and findings refreshed.</summary>
    public void Changed()
    {
        Model.NotifyChanged();
        if (IsResetList) _seite.PanelsSpeichern();
        else _seite.RegelnSpeichern();
        Auffrischen();
    }

    /// <summary>For editors that wrote into the rule already (colour rules, display action):
    /// the undo step gets the rule as it was before.</summary>
    public void Nachtragen()
    {
        if (RuleJson.Serialize(Model) == _stand) return;
        _seite.Nachtragen("Changed rule \"" + Model.Name + "\"", Model, _stand);
        Changed();
    }

    internal void Auffrischen()
    {
        _stand = RuleJson.Serialize(Model);
        Melde(nameof(Summary));
        Melde(nameof(Problems));
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
