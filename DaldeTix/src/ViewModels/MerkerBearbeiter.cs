/*
 * Edits the marker definitions that the GamelogicViewModel page owns. Each edit records an undo
 * step through the page before it changes anything. It then changes the definitions list and calls
 * `Speichern`, which saves the variables, rechecks the rules and rebuilds the panel. Finally
 * `Laden` recreates the rows and restores the selection by name. A MerkerZeile makes renames and
 * option changes reach variable values, panels and rule references. Every field edit runs through
 * its `Geaendert`, which tidies the marker, takes a fresh snapshot and saves.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Die Merker der Show auf der Seite Spiellogik: hinzufügen, entfernen, umbenennen (alle Stellen
/// ziehen mit), Art, Grundwert, Grenzen und Optionen.
/// </summary>
public sealed class MerkerBearbeiter : INotifyPropertyChanged
{
    private readonly GamelogicViewModel _seite;
    private MerkerZeile? _gewaehlt;

    public MerkerBearbeiter(GamelogicViewModel seite)
    {
        _seite = seite;
        AddCommand = new RelayCommand(_ => Hinzufuegen());
        RemoveCommand = new RelayCommand(_ => Entfernen(), _ => _gewaehlt != null);
    }

    public ObservableCollection<MerkerZeile> Items { get; } = new();
    public ICommand AddCommand { get; }
    public ICommand RemoveCommand { get; }

    public MerkerZeile? Selected
    {
        get => _gewaehlt;
        set { _gewaehlt = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected))); }
    }

    internal List<VariableDefinition> Definitionen => _seite.Variablen.Definitions;

    internal void Laden()
    {
        // The selection is remembered by name because every row is recreated below; if no marker
        // has that name any more, Selected ends up null.
        var name = _gewaehlt?.Model.Name;
        Items.Clear();
        foreach (var d in Definitionen) Items.Add(new MerkerZeile(d, this));
        // Keeps the name pickers in step with the definitions.
        PickLists.Current.RefreshVariableNames(Definitionen);
        Selected = Items.FirstOrDefault(z => z.Model.Name == name);
    }

    private void Hinzufuegen()
    {
        // Picks the first free number; with "Marker 1" and "Marker 2" taken, the new marker
        // becomes "Marker 3".
        var n = 1;
        while (_seite.Variablen.Find("Marker " + n) != null) n++;
        var neu = new VariableDefinition { Name = "Marker " + n };
        // Recorded before the Add so the undo step holds the list without the new marker.
        _seite.Merken("Added marker \"" + neu.Name + "\"");
        Definitionen.Add(neu);
        Speichern();
        Laden();
        // Laden keeps the order of the definitions, so the appended marker is the last row.
        Selected = Items.LastOrDefault();
    }

    private void Entfernen()
    {
        if (_gewaehlt == null) return;
        _seite.Merken("Removed marker \"" + _gewaehlt.Model.Name + "\"");
        Definitionen.Remove(_gewaehlt.Model);
        Speichern();
        // Cleared before Laden, so no name is carried over and the selection ends empty.
        _gewaehlt = null;
        Laden();
    }

    internal GamelogicViewModel Seite => _seite;

    internal void Speichern()
    {
        _seite.VariablenSpeichern();
        _seite.RegelnNeuGeprueft();
        // Umbenannte Merker und Optionen stehen auch im Panel.
        _seite.PanelNeu();
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}

/// <summary>Ein Merker: sein Name, seine Felder und, für die Art Option, seine Optionen.</summary>
public sealed class MerkerZeile : INotifyPropertyChanged
{
    private readonly MerkerBearbeiter _liste;
    /// <summary>Der Merker, wie zuletzt gespeichert - für den OptionsEditor, der erst danach meldet.</summary>
    private string _stand;

    public MerkerZeile(VariableDefinition model, MerkerBearbeiter liste)
    {
        Model = model;
        _liste = liste;
        _stand = RuleJson.Serialize(model);
        // Each field edit records undo under the marker's name and then calls Geaendert. The
        // generic Name field is dropped because renaming goes through the Name property, which
        // also updates every reference.
        Felder = ViewModels.Felder.Fuer(model, was => liste.Seite.Merken(was + " (marker \"" + model.Name + "\")"), Geaendert)
            .Where(f => f is not Feld { Label: "Name" }).ToList();
    }

    public VariableDefinition Model { get; }

    public IReadOnlyList<object> Felder { get; }

    /// <summary>Umbenannt: Werte, Regeln und Panels ziehen mit.</summary>
    public string Name
    {
        get => Model.Name;
        set
        {
            var neu = (value ?? string.Empty).Trim();
            var alt = Model.Name;
            // An empty name, the same name, or a name another marker already uses (by Gleich) is
            // rejected. PropertyChanged is still raised so the bound box falls back to the model's
            // name; for example, "  " trims to empty and reverts.
            if (neu.Length == 0 || neu == alt
                || _liste.Definitionen.Any(d => d != Model && GamelogicViewModel.Gleich(d.Name, neu)))
            {
                Melde(nameof(Name));
                return;
            }
            var seite = _liste.Seite;
            // Undo is recorded before anything is renamed. Values, panels and rule references are
            // then moved from the old name to the new one, and rules and panels are saved.
            seite.Merken("Renamed marker \"" + alt + "\"");
            Model.Name = neu;
            seite.Variablen.Rename(alt, neu);
            seite.Panels.RenameMarker(alt, neu);
            MarkerRefs.Rename(seite.AlleRegeln.SelectMany(MarkerRefs.In), alt, neu);
            seite.RegelnSpeichern();
            seite.PanelsSpeichern();
            Geaendert();
            Melde(nameof(Name));
        }
    }

    public bool IsOption => Model.Type == VariableType.Option;

    /// <summary>Bound to the OptionsEditor, which edits it in place.</summary>
    public IList<string> Options => Model.Options;

    /// <summary>Nach dem OptionsEditor: umbenannte Optionen ziehen an allen Stellen mit.</summary>
    public void OptionenGeaendert(IReadOnlyList<(string Alt, string Neu)> umbenannt)
    {
        var seite = _liste.Seite;
        // The OptionsEditor has already changed Options in place, so a snapshot taken now would
        // show the new options. Nachtragen gets `_stand`, the state from before the edit, instead.
        seite.Nachtragen("Changed the options of marker \"" + Model.Name + "\"", _liste.Definitionen, Model, _stand);
        foreach (var (alt, neu) in umbenannt)
        {
            // Each pair renames an option under this marker's current name in panels and rules.
            seite.Panels.RenameMarkerOption(Model.Name, alt, neu);
            MarkerRefs.RenameOption(seite.AlleRegeln.SelectMany(MarkerRefs.In), Model.Name, alt, neu);
        }
        Model.OptionsChanged();
        seite.RegelnSpeichern();
        seite.PanelsSpeichern();
        Geaendert();
    }

    private void Geaendert()
    {
        // Changing the kind does not tidy the default by itself.
        Model.Tidy();
        // The snapshot is refreshed after each change, so the next options edit starts its undo
        // step from here.
        _stand = RuleJson.Serialize(Model);
        _liste.Speichern();
        // Raised because a field edit may have changed the kind.
        Melde(nameof(IsOption));
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
