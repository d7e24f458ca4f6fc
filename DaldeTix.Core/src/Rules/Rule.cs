using System.ComponentModel;
using Newtonsoft.Json;

namespace DaldeTix.Core.Rules;

public sealed class Rule : INotifyPropertyChanged
{
    private string _name = string.Empty;
    private bool _isEnabled = true;
    private bool _betweenGames;
    private Trigger _trigger = new ManualTrigger();

    /// <summary>
    /// A new rule gets a fresh 32-digit hex id without dashes. A loaded value replaces it through
    /// the setter.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString("N");

    public string Name
    {
        get => _name;
        set
        {
            if (_name == value)
            {
                return;
            }

            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    /// <summary>
    /// Chapter this rule belongs to. Empty = applies in every chapter.
    /// </summary>
    public string ChapterName { get; set; } = string.Empty;

    /// <summary>All conditions must be true (AND). Empty = always true.</summary>
    public List<Condition> Conditions { get; set; } = new();

    /// <summary>
    /// Editing Conditions or Actions raises no event. Call NotifyChanged afterwards so Summary and
    /// IsComplete refresh.
    /// </summary>
    public List<RuleAction> Actions { get; set; } = new();

    /// <summary>
    /// A Global-chapter rule with BetweenGames also runs outside a game, not only
    /// while one is live, resetting or stopping.
    /// </summary>
    public bool BetweenGames
    {
        get => _betweenGames;
        set
        {
            if (_betweenGames == value)
            {
                return;
            }

            _betweenGames = value;
            OnPropertyChanged(nameof(BetweenGames));
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            OnPropertyChanged(nameof(IsEnabled));
        }
    }

    public Trigger Trigger
    {
        get => _trigger;
        set
        {
            // Unlike the other setters, this one always notifies, even for the same trigger. It
            // also refreshes Summary and IsComplete, which read the trigger.
            _trigger = value;
            OnPropertyChanged(nameof(Trigger));
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(IsComplete));
        }
    }

    /// <summary>Sind alle Bedingungen erfüllt?</summary>
    public bool ConditionsMet(GameState state) => Conditions.All(c => c.IsMet(state));

    /// <summary>Vollständig - ein Auslöser und mindestens eine Aktion.</summary>
    [JsonIgnore]
    public bool IsComplete => Actions.Count > 0 && Trigger is not UnsetTrigger;

    private bool StartetDenProlog(ChapterStartedTrigger start)
    {
        // A chapter-start trigger without its own chapter means this rule's chapter. "Prolog"
        // matches in any casing.
        var chapter = string.IsNullOrWhiteSpace(start.ChapterName) ? ChapterName : start.ChapterName;
        return string.Equals(chapter, "Prolog", StringComparison.OrdinalIgnoreCase);
    }

    [JsonIgnore]
    public string Summary
    {
        get
        {
            // Ein Einsatz, der den Prolog startet, liest sich "Prolog starts".
            var start = Trigger as ChapterStartedTrigger;
            // Conditions are appended with " and ", actions are joined by commas: "If X and Y,
            // then A, B".
            var head = "If " + (start is not null && StartetDenProlog(start)
                ? "Prolog starts"
                : Trigger.Describe())
                + string.Concat(Conditions.Select(c => " and " + c.Describe()));

            if (Actions.Count == 0)
            {
                return head + " — no action yet";
            }

            var body = string.Join(", ", Actions.Select(a => a.Describe()));
            return $"{head}, then {body}";
        }
    }

    /// <summary>
    /// An empty chapter applies everywhere. A null current chapter matches only such rules. Names
    /// compare ignoring case.
    /// </summary>
    public bool AppliesTo(string? currentChapter)
        => string.IsNullOrEmpty(ChapterName) ||
           string.Equals(ChapterName, currentChapter, StringComparison.OrdinalIgnoreCase);

    public bool IsActive(GameState state)
    {
        // Das Globalkapitel gilt, solange ein Durchgang läuft, zurückgesetzt oder beendet
        // wird - außerhalb davon nur, wenn die Regel BetweenGames trägt.
        if (string.Equals(ChapterName, "Global", StringComparison.OrdinalIgnoreCase))
        {
            return state.IsLive || state.IsResetting || state.IsStopping || BetweenGames;
        }

        // Outside the Global chapter, an empty chapter is always active. Otherwise the game state
        // decides.
        return string.IsNullOrEmpty(ChapterName) || state.IsChapterActive(ChapterName);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public void NotifyChanged()
    {
        OnPropertyChanged(nameof(Summary));
        OnPropertyChanged(nameof(IsComplete));
    }

    private void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>
/// Variablentyp.
/// </summary>
public enum VariableType
{
    /// Freier Text.
    Text,
    /// Zahl.
    Number,
    /// Ein oder aus.
    OnOff,
    /// Eine aus der vorgegebenen Optionsliste.
    Option,
}

/// <summary>
/// Der Vergleich einer Bedingung.
/// </summary>
public enum Comparison
{
    /// <summary>
    /// Refer to this member as Comparison.Equals, because inside other types the bare name Equals
    /// means object.Equals.
    /// </summary>
    Equals,
    NotEquals,
    Greater,
    GreaterOrEqual,
    Less,
    LessOrEqual,
}

/// <summary>
/// Was eine Aktion mit der Variablen tut.
/// </summary>
public enum VariableOperation
{
    /// Setzt den angegebenen Wert.
    Set,
    /// Zählt hoch.
    Increment,
    /// Setzt auf den Anfangswert zurück.
    Reset,
    /// Zieht ab.
    Subtract,
}
