/*
 * Builds editor rows for a model object by reflection: Felder.Fuer walks its public read-write
 * properties and turns each into a Feld for text, numbers, switches and enums, a BedingungsPlatz
 * for one condition, a BedingungsListe for a list of conditions, or a color rules editor. Edits
 * through Feld, BedingungsPlatz and BedingungsListe keep one order: the undo callback runs with a
 * description, then the model changes, then the change callback runs. The condition editors call
 * Fuer again with the same callbacks, so nested conditions share one undo and save path.
 * FelderConverter gives templates that hold only the model and its rule view model the same list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Input;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Die schlichten Eingaben einer Art: je Eigenschaft des Modells ein Feld, eine Bedingung,
/// eine Bedingungsliste oder die Farbregeln. <paramref name="merken"/> läuft vor jeder Änderung
/// (Rückgängig), <paramref name="geaendert"/> danach (Speichern). Der Farbregel-Editor meldet
/// erst danach: <paramref name="farbenGeaendert"/> trägt den Schritt dann nach.
/// </summary>
public static class Felder
{
    public static FeldListe Fuer(object? model, Action<string> merken, Action geaendert,
        Action? farbenGeaendert = null)
    {
        var felder = new FeldListe();
        // A null model yields an empty list, so the template shows no rows.
        if (model == null) return felder;
        foreach (var p in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Nur was gespeichert wird und sich setzen lässt; Kind und Verweise auf Regeln nicht.
            if (!p.CanRead || !p.CanWrite || p.Name is "Kind" or "RuleId" or "Id"
                || p.IsDefined(typeof(Newtonsoft.Json.JsonIgnoreAttribute))) continue;
            var t = p.PropertyType;
            // The declared type is tested first; lists are matched by their current value, so a
            // null list or a property of any other type gets no row.
            if (t == typeof(string) || t == typeof(bool) || t == typeof(double) || t == typeof(int) || t.IsEnum)
                felder.Add(new Feld(model, p, merken, geaendert));
            else if (t == typeof(Condition))
                felder.Add(new BedingungsPlatz((Condition)p.GetValue(model)!, (_, neu) => p.SetValue(model, neu), merken, geaendert));
            else if (p.GetValue(model) is List<Condition> liste)
                felder.Add(new BedingungsListe(liste, merken, geaendert));
            else if (p.GetValue(model) is List<ColorRule> farben)
                felder.Add(new ColorRulesEditorViewModel(farben, farbenGeaendert ?? geaendert));
        }
        return felder;
    }
}

/// <summary>Die Felder einer Art; eigener Typ, damit die Seite eine Vorlage für sie hat.</summary>
public sealed class FeldListe : List<object>;

/// <summary>Die Felder zu einem Modell und seiner Regel, für Vorlagen, die nur das Modell kennen.</summary>
public sealed class FelderConverter : IMultiValueConverter
{
    /// <summary>
    /// Anything but exactly two values with a RuleViewModel second, as while bindings are still
    /// empty, yields an empty list.
    /// </summary>
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
        => values.Length == 2 && values[1] is RuleViewModel regel
            ? Felder.Fuer(values[0], regel.VerschachteltMerken, regel.Changed, regel.Nachtragen)
            : new FeldListe();

    /// <summary>
    /// The conversion is one-way; the rows write into the model themselves.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Eine schlichte Eingabe für eine Eigenschaft: Text, Zahl, Schalter oder Auswahl.</summary>
public sealed class Feld : INotifyPropertyChanged
{
    private readonly object _model;
    private readonly PropertyInfo _eigenschaft;
    private readonly Action<string> _merken;
    private readonly Action _geaendert;

    public Feld(object model, PropertyInfo p, Action<string> merken, Action geaendert)
    {
        _model = model; _eigenschaft = p; _merken = merken; _geaendert = geaendert;
    }

    /// <summary>"ChapterName" wird "Chapter name".</summary>
    public string Label => string.Concat(_eigenschaft.Name.Select((c, i) => i > 0 && char.IsUpper(c) ? " " + char.ToLower(c) : c.ToString()));

    public bool IsBool => _eigenschaft.PropertyType == typeof(bool);
    public bool IsEnum => _eigenschaft.PropertyType.IsEnum;
    /// <summary>
    /// Text covers string, int and double alike; numbers are edited as text and parsed on the way
    /// in.
    /// </summary>
    public bool IsText => !IsBool && !IsEnum;
    /// <summary>
    /// A Merker value gets neither the free box nor the suggestion box, since its page shows it by
    /// the Merker's kind.
    /// </summary>
    public bool IsFreiText => IsText && Vorschlaege == null && !IsMerkerwert;
    public bool HatVorschlaege => IsText && Vorschlaege != null;

    /// <summary>Der Wert eines Merkers: die Seite zeigt ihn, wie die Art des Merkers es verlangt.</summary>
    public bool IsMerkerwert => _eigenschaft.Name == "Value" && _model is SetVariableAction or VariableCondition or VariableTrigger;

    /// <summary>Das Modell; sein Merker (<c>Variable</c>) meldet, wenn er wechselt.</summary>
    public object Model => _model;

    /// <summary>
    /// Only enum fields have choices; the page lists every value of the enum.
    /// </summary>
    public Array? Choices => IsEnum ? Enum.GetValues(_eigenschaft.PropertyType) : null;

    /// <summary>Bekannte Namen zum Wählen; frei tippen bleibt möglich.</summary>
    public IEnumerable<string>? Vorschlaege
    {
        get
        {
            // The pick lists are read anew on each get, so the suggestions reflect the names known
            // at that moment.
            var l = PickLists.Current;
            // Channel and Color depend on the model's type as well as the name: a Channel on an
            // input trigger or condition offers inputs, on a DmxAction the DMX channels, otherwise
            // outputs.
            return _eigenschaft.Name switch
            {
                "Marker" or "Variable" => l.VariableNames,
                "ChapterName" => l.Chapters,
                "RuleName" => l.RuleNames,
                "FileName" => l.AudioFiles,
                "Channel" => _model is InputTrigger or InputCondition ? l.Inputs
                    : _model is UpdateAnalogOutputAction ? l.AnalogOutputs
                    : _model is DmxAction ? l.DmxChannels : l.Outputs,
                "Target" => l.DmxTargets,
                "Effect" => l.DmxEffects,
                "Scene" => l.DmxScenes,
                "Device" => l.ShellyDevices,
                "Display" => l.DisplayNames,
                "Color" => _model is ShellyAction ? l.ShellyColors : ColorRule.Colors,
                _ => null,
            };
        }
    }

    public string Text
    {
        // Invariant culture keeps numbers as 2.5 on every locale, matching how the parser reads
        // them back; a null value shows as an empty box.
        get => System.Convert.ToString(_eigenschaft.GetValue(_model), CultureInfo.InvariantCulture) ?? string.Empty;
        set
        {
            // A cleared box stores an empty string rather than null in a string property.
            object? neu = value ?? string.Empty;
            if (_eigenschaft.PropertyType != typeof(string))
            {
                // Eine Zahl, die sich nicht lesen lässt, ändert nichts; das Feld zeigt wieder den Wert.
                if (!VariableDefinition.TryParseNumber(value, out var zahl)) { Melde(); return; }
                // Int properties take the rounded number; Math.Round rounds halves to even, so 2.5
                // becomes 2 and 3.5 becomes 4.
                neu = _eigenschaft.PropertyType == typeof(int) ? (object)(int)Math.Round(zahl) : zahl;
            }
            Setzen(neu);
        }
    }

    public bool An
    {
        // Non-bool fields report false, so the unused switch binding never casts another type.
        get => IsBool && (bool)_eigenschaft.GetValue(_model)!;
        set => Setzen(value);
    }

    public object? Wahl
    {
        get => IsEnum ? _eigenschaft.GetValue(_model) : null;
        // A null selection, as when a list is rebuilt, leaves the value alone.
        set { if (value != null) Setzen(value); }
    }

    private void Setzen(object neu)
    {
        // Boxed values are compared by value, so retyping the same number records no undo step and
        // marks nothing changed.
        if (Equals(_eigenschaft.GetValue(_model), neu)) return;
        // The undo text uses the label, as in "Changed chapter name".
        _merken("Changed " + Label.ToLowerInvariant());
        _eigenschaft.SetValue(_model, neu);
        _geaendert();
        // Text, An and Wahl all read the one property, so all three are raised whatever was set.
        Melde(nameof(Text)); Melde(nameof(An)); Melde(nameof(Wahl));
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// <summary>Ein Platz für eine Bedingung: ihre Art zum Wählen und ihre Felder.</summary>
public sealed class BedingungsPlatz : INotifyPropertyChanged
{
    private readonly Action<Condition, Condition> _ersetzen;
    private readonly Action<string> _merken;
    private readonly Action _geaendert;

    public BedingungsPlatz(Condition model, Action<Condition, Condition> ersetzen, Action<string> merken, Action geaendert)
    {
        Model = model; _ersetzen = ersetzen; _merken = merken; _geaendert = geaendert;
        // The condition's own rows share the undo and change callbacks of the place that holds it.
        Felder = ViewModels.Felder.Fuer(model, merken, geaendert);
    }

    public Condition Model { get; private set; }
    public IReadOnlyList<object> Felder { get; private set; }

    public IReadOnlyList<KindOption> Arten => RuleLabels.Conditions;

    public KindOption? Art
    {
        // A kind missing from RuleLabels.Conditions gives null, so the picker shows no selection.
        get => Arten.FirstOrDefault(o => o.Kind == Model.Kind);
        set
        {
            if (value == null || value.Kind == Model.Kind) return;
            _merken("Changed the kind of a condition");
            // The old condition is kept so the replace callback can find where it sits in its
            // owner.
            var alt = Model;
            Model = IfAktionBearbeiter.NeueBedingung(value.Kind);
            _ersetzen(alt, Model);
            // The rows are rebuilt for the new condition; the old rows would still edit the
            // discarded one.
            Felder = ViewModels.Felder.Fuer(Model, _merken, _geaendert);
            _geaendert();
            Melde(nameof(Art)); Melde(nameof(Felder));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// <summary>Bedingungen, die alle (oder eine davon) gelten müssen: hinzufügen, entfernen, bearbeiten.</summary>
public sealed class BedingungsListe
{
    private readonly List<Condition> _model;
    private readonly Action<string> _merken;
    private readonly Action _geaendert;

    public BedingungsListe(List<Condition> model, Action<string> merken, Action geaendert)
    {
        _model = model; _merken = merken; _geaendert = geaendert;
        // Each condition gets a place whose replace callback writes into this same list.
        Items = new ObservableCollection<BedingungsPlatz>(model.Select(Platz));
        AddCommand = new RelayCommand(_ => Hinzufuegen());
        RemoveCommand = new RelayCommand(p => Entfernen(p as BedingungsPlatz));
    }

    public ObservableCollection<BedingungsPlatz> Items { get; }
    public ICommand AddCommand { get; }
    public ICommand RemoveCommand { get; }

    /// <summary>
    /// A kind change swaps the new condition in at the index of the old one, keeping the list's
    /// order.
    /// </summary>
    private BedingungsPlatz Platz(Condition c) =>
        new(c, (alt, neu) => _model[_model.IndexOf(alt)] = neu, _merken, _geaendert);

    private void Hinzufuegen()
    {
        _merken("Added a condition");
        // A new condition starts as a variable condition; its kind can be changed afterward.
        var neu = IfAktionBearbeiter.NeueBedingung(VariableCondition.KindName);
        _model.Add(neu);
        Items.Add(Platz(neu));
        _geaendert();
    }

    private void Entfernen(BedingungsPlatz? platz)
    {
        // The command parameter is null when it is not a BedingungsPlatz, and then nothing
        // happens.
        if (platz == null) return;
        _merken("Removed a condition");
        // The model list and the row collection are changed together so indices stay aligned.
        _model.Remove(platz.Model);
        Items.Remove(platz);
        _geaendert();
    }
}
