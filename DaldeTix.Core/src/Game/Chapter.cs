using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace DaldeTix.Core.Game;

/// <summary>
/// Name is the key the rules refer to; Content is only display text. IsFixedName matches the fixed
/// names Prolog and Global ignoring case.
/// </summary>
public class Chapter : INotifyPropertyChanged
{
    /// <summary>Name des festen Vorspann-Kapitels.</summary>
    public const string PrologName = "Prolog";

    /// <summary>Name des festen Kapitels, dessen Regeln unabhaengig vom aktiven Kapitel gelten.</summary>
    public const string AlwaysName = "Global";

    /// <summary>Ob ein Name das eingebaut feste Prolog-Chapter meint.</summary>
    public static bool IsPrologName(string? name)
        => string.Equals(name?.Trim(), PrologName, System.StringComparison.OrdinalIgnoreCase);

    /// <summary>Ob ein Name eines der festen Chapter ist.</summary>
    public static bool IsFixedName(string? name)
        => string.Equals(name, PrologName, System.StringComparison.OrdinalIgnoreCase)
           || string.Equals(name, AlwaysName, System.StringComparison.OrdinalIgnoreCase);

    private bool _isSelected;
    private bool _hasProblem;

    /// <summary>Name des Kapitels — wird in den Regeln verwendet.</summary>
    public string Name
    {
        get => _name;
        set
        {
            // The comparison is ordinal and case-sensitive, so assigning the same name raises no
            // events and calls no callbacks.
            if (_name == value) return;
            var altName = _name;
            // The order matters: listeners see the new name first, then references are renamed,
            // then SaveCallback runs.
            _name = value;
            OnPropertyChanged();
            // Das erste Setzen (leerer alter Name) ist keine Umbenennung.
            if (!string.IsNullOrEmpty(altName)) RenameCallback?.Invoke(altName, value);
            SaveCallback?.Invoke();
        }
    }
    private string _name = string.Empty;
    /// <summary>
    /// Anzeigetext des Kapitels — getrennt von <see cref="Name"/>, auf den die Regeln verweisen.
    /// </summary>
    public string Content { get; set; } = string.Empty;

    /// <summary>Erkanntes Problem — nur zur Laufzeit, wird nicht gespeichert.</summary>
    [JsonIgnore]
    public bool HasProblem
    {
        get => _hasProblem;
        set
        {
            // The guard avoids raising PropertyChanged when the value does not change.
            if (_hasProblem == value) return;
            _hasProblem = value;
            OnPropertyChanged();
        }
    }

    /// <summary>Freitext des Problems — fuer den Hinweis in der Liste.</summary>
    private string _problemHint = string.Empty;
    /// <summary>
    /// This is runtime only, like HasProblem and IsSelected, and is not written to saved data.
    /// </summary>
    [JsonIgnore]
    public string ProblemHint
    {
        get => _problemHint;
        set
        {
            if (_problemHint == value) return;
            _problemHint = value;
            OnPropertyChanged();
        }
    }

    /// <summary>Ausgewaehlt in der Liste.</summary>
    [JsonIgnore]
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value) return;
            _isSelected = value;
            OnPropertyChanged();
        }
    }

    /// <summary>Wird nach jeder Aenderung des Namens gerufen.</summary>
    [JsonIgnore]
    public System.Action? SaveCallback { get; set; }

    /// <summary>Wird beim Umbenennen mit altem und neuem Namen gerufen.</summary>
    [JsonIgnore]
    public System.Action<string, string>? RenameCallback { get; set; }

    /// <summary>Ob dies das Vorspann-Kapitel ist.</summary>
    [JsonIgnore]
    public bool IsProlog => string.Equals(Name, PrologName, System.StringComparison.OrdinalIgnoreCase);

    /// <summary>Ob dies das immer geltende Kapitel ist.</summary>
    [JsonIgnore]
    public bool IsAlways => string.Equals(Name, AlwaysName, System.StringComparison.OrdinalIgnoreCase);

    /// <summary>Feste Chapter — nicht umbenennbar/loeschbar.</summary>
    [JsonIgnore]
    public bool IsFixed => IsFixedName(Name);

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the calling property, so setters pass no name.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
