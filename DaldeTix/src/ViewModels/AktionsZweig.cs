using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Rules;

namespace DaldeTix.ViewModels;

/// <summary>A list of actions - a rule's own, or those inside an If or a Loop - run one after
/// another: add, remove and edit each by its kind.</summary>
public sealed class AktionsZweig
{
    private readonly RuleViewModel _regel;
    private readonly List<RuleAction> _model;
    private readonly string _wo;
    private readonly Func<RuleAction> _neu;

    public AktionsZweig(RuleViewModel regel, List<RuleAction> model, string wo, Func<RuleAction> neu)
    {
        _regel = regel; _model = model; _wo = wo; _neu = neu;
        Items = new ObservableCollection<AktionsZeile>(model.Select(a => new AktionsZeile(a, this)));
        AddCommand = new RelayCommand(_ => Hinzufuegen());
        RemoveCommand = new RelayCommand(p => Entfernen(p as AktionsZeile));
    }

    public ObservableCollection<AktionsZeile> Items { get; }
    public ICommand AddCommand { get; }
    public ICommand RemoveCommand { get; }

    internal RuleViewModel Regel => _regel;

    private void Hinzufuegen()
    {
        _regel.VerschachteltMerken("Added an action to " + _wo);
        var neu = _neu();
        _model.Add(neu);
        Items.Add(new AktionsZeile(neu, this));
        _regel.Changed();
    }

    private void Entfernen(AktionsZeile? zeile)
    {
        if (zeile == null) return;
        _regel.VerschachteltMerken("Removed an action from " + _wo);
        _model.Remove(zeile.Model);
        Items.Remove(zeile);
        _regel.Changed();
    }

    /// <summary>Another kind chosen: a fresh action of that kind takes the old one's place.</summary>
    internal RuleAction Ersetzen(RuleAction alt, string art)
    {
        _regel.VerschachteltMerken("Changed the kind of an action in " + _wo);
        RuleAction neu = art switch
        {
            LoopAction.KindName => LoopAktionBearbeiter.NeueAktion(),
            DisplayAction.KindName => DisplayActionEditor.NewAction(null!),
            _ => RuleJson.CreateAction(art),
        };
        _model[_model.IndexOf(alt)] = neu;
        _regel.Changed();
        return neu;
    }
}

/// <summary>One action in a list: its kind to pick and its editor - the Loop, If and Display
/// editors for those kinds, plain fields for every other.</summary>
public sealed class AktionsZeile : INotifyPropertyChanged
{
    private readonly AktionsZweig _zweig;

    public AktionsZeile(RuleAction model, AktionsZweig zweig)
    {
        _zweig = zweig;
        Model = model;
        Editor = EditorFuer(model);
    }

    public RuleAction Model { get; private set; }

    public RuleViewModel Regel => _zweig.Regel;

    /// <summary>LoopAktionBearbeiter, IfAktionBearbeiter, the DisplayAction or a list of fields.</summary>
    public object Editor { get; private set; }

    public IReadOnlyList<KindOption> Arten => RuleLabels.Actions;

    public KindOption? Art
    {
        get => Arten.FirstOrDefault(o => o.Kind == Model.Kind);
        set
        {
            if (value == null || value.Kind == Model.Kind) return;
            Model = _zweig.Ersetzen(Model, value.Kind);
            Editor = EditorFuer(Model);
            Melde(nameof(Art)); Melde(nameof(Editor));
        }
    }

    private object EditorFuer(RuleAction a)
    {
        var regel = _zweig.Regel;
        return a switch
        {
            LoopAction loop => new LoopAktionBearbeiter(loop, regel),
            IfAction iff => new IfAktionBearbeiter(iff, regel),
            // The page wraps it in a DisplayActionEditor (DisplayEditorConverter) and, since that
            // editor writes straight into the model, notes the step afterwards (Regel.Nachtragen).
            DisplayAction anzeige => anzeige,
            _ => Felder.Fuer(a, regel.VerschachteltMerken, regel.Changed),
        };
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
