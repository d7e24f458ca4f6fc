using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Das Panel eines Kapitels auf der Seite Spiellogik: Stücke hinzufügen, entfernen, umordnen
/// (PanelZiehen) und bearbeiten. Buttons kommen von den Regeln mit einem Button-Auslöser.
/// </summary>
public sealed class PanelBearbeiter
{
    private readonly GamelogicViewModel _seite;
    private readonly string _kapitel;
    private ChapterPanel _panel = null!;
    /// <summary>Das Panel, wie zuletzt gespeichert: der Rückgängig-Schritt für nachträglich meldende Editoren.</summary>
    private string _stand = string.Empty;

    public PanelBearbeiter(GamelogicViewModel seite, string kapitel)
    {
        _seite = seite;
        _kapitel = kapitel;
        AddCommand = new RelayCommand(p => { if (p is PanelItemKind k) Hinzufuegen(k); });
        // Ein Button kommt mit seiner Regel wieder (Settle); er geht mit ihrem Auslöser.
        RemoveCommand = new RelayCommand(p => Entfernen(p as PanelZeile), p => p is PanelZeile { Item.Kind: not PanelItemKind.Button });
        Laden();
    }

    public ObservableCollection<PanelZeile> Items { get; } = new();

    /// <summary>Was sich von Hand hinzufügen lässt; Buttons bringen die Regeln mit.</summary>
    public IReadOnlyList<PanelItemKind> NeueArten { get; } =
        [PanelItemKind.Indicator, PanelItemKind.Label, PanelItemKind.Space, PanelItemKind.Marker];

    public ICommand AddCommand { get; }
    public ICommand RemoveCommand { get; }

    private void Laden()
    {
        // Settle legt die Buttons der Regeln ohne Platz ab, damit jedes gezeigte Stück gespeichert ist.
        _panel = _seite.Panels.Settle(_kapitel, _seite.AlleRegeln);
        _stand = RuleJson.Serialize(_panel);
        Items.Clear();
        foreach (var item in _panel.Items)
            Items.Add(new PanelZeile(item, _seite.AlleRegeln.FirstOrDefault(r =>
                item.Kind == PanelItemKind.Button && r.Id == item.RuleId), this));
    }

    private void Hinzufuegen(PanelItemKind art)
    {
        _seite.Merken("Added a panel item to \"" + _kapitel + "\"");
        _panel.Items.Add(new PanelItem { Kind = art });
        Speichern();
        Laden();
    }

    private void Entfernen(PanelZeile? zeile)
    {
        if (zeile == null) return;
        _seite.Merken("Removed a panel item from \"" + _kapitel + "\"");
        _seite.Panels.Remove(_kapitel, zeile.Item);
        Speichern();
        Laden();
    }

    /// <summary>Eine Überschrift nimmt ihren Abschnitt mit (PanelSet.BlockEnd).</summary>
    public IReadOnlyList<object> Mitgehend(object o)
    {
        if (o is not PanelZeile { Item.Kind: PanelItemKind.Label } z) return [o];
        var start = Items.IndexOf(z);
        var ende = PanelSet.BlockEnd(Items.Select(i => i.Item).ToList(), start);
        return Items.Skip(start).Take(ende - start).ToList();
    }

    public static bool IstAbschnitt(object o) => o is PanelZeile { Item.Kind: PanelItemKind.Label };

    /// <summary>Abgelegt vor oder hinter einem anderen Stück; ein Abschnitt als Ganzes.</summary>
    public void Ablegen(object gezogen, object ziel, bool nach)
    {
        if (gezogen is not PanelZeile g || ziel is not PanelZeile z) return;
        _seite.Merken("Moved a panel item in \"" + _kapitel + "\"");
        if (IstAbschnitt(g))
        {
            var block = Mitgehend(g).Cast<PanelZeile>().Select(x => x.Item).ToList();
            var rest = _panel.Items.Except(block).ToList();
            var stelle = rest.IndexOf(z.Item);
            if (nach) stelle = PanelSet.BlockEnd(rest, stelle);
            rest.InsertRange(Math.Clamp(stelle, 0, rest.Count), block);
            _seite.Panels.Reorder(_kapitel, _seite.AlleRegeln, rest);
        }
        else
            _seite.Panels.Move(_kapitel, _seite.AlleRegeln, g.Item, z.Item, nach);
        Speichern();
        Laden();
    }

    internal void Merken(string was) => _seite.Merken(was + " (panel \"" + _kapitel + "\")");

    internal void Speichern()
    {
        _seite.PanelsSpeichern();
        _stand = RuleJson.Serialize(_panel);
    }

    /// <summary>Nach dem Farbregel- oder Marker-Editor, die erst danach melden.</summary>
    internal void Nachtragen()
    {
        if (RuleJson.Serialize(_panel) == _stand) return;
        _seite.Nachtragen("Changed the panel of \"" + _kapitel + "\"", _seite.Panels.Panels, _panel, _stand);
        Speichern();
    }
}

/// <summary>Ein Stück des Panels: was es ist, seine Felder und was RuleCheck daran findet.</summary>
public sealed class PanelZeile : INotifyPropertyChanged
{
    private readonly PanelBearbeiter _panel;

    public PanelZeile(PanelItem item, Rule? regel, PanelBearbeiter panel)
    {
        Item = item;
        Regel = regel;
        _panel = panel;
        Editor = item.Kind switch
        {
            PanelItemKind.Marker => new MarkerItemEditorViewModel(item, () => { panel.Nachtragen(); Melde(nameof(Titel)); Melde(nameof(Problems)); }),
            _ => Felder.Fuer(item, panel.Merken, () => { panel.Speichern(); Melde(nameof(Titel)); Melde(nameof(Problems)); },
                () => { panel.Nachtragen(); Melde(nameof(Problems)); }),
        };
    }

    public PanelItem Item { get; }

    /// <summary>The rule a button runs.</summary>
    public Rule? Regel { get; }

    public string Titel => Item.Kind == PanelItemKind.Button
        ? "Button: " + (Regel?.Trigger is PanelButtonTrigger b ? b.LabelOr(Regel.Name) : Item.RuleId)
        : Item.Kind + ": " + Item.LabelOrName;

    /// <summary>MarkerItemEditorViewModel for a marker, plain fields for every other kind.</summary>
    public object Editor { get; }

    public string Problems => string.Join("\n", RuleCheck.Find(Item, PickLists.Current.AsKnownNames()));

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
