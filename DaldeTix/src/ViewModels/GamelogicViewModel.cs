using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Die Seite Spiellogik: die Kapitel der Show, je Kapitel seine Regeln und sein Panel, dazu die
/// Merker. Jede Änderung wird vorher für Rückgängig gemerkt und danach gespeichert.
/// </summary>
public sealed class GamelogicViewModel : INotifyPropertyChanged
{
    private readonly GameService _game = GameService.Current;
    private Chapter? _kapitel;
    private RuleViewModel? _regel;
    private PanelBearbeiter? _panel;

    public GamelogicViewModel()
    {
        AddChapterCommand = new RelayCommand(_ => KapitelHinzufuegen());
        RemoveChapterCommand = new RelayCommand(_ => KapitelEntfernen(), _ => _kapitel is { IsFixed: false });
        AddRuleCommand = new RelayCommand(_ => RegelHinzufuegen(), _ => _kapitel != null);
        RemoveRuleCommand = new RelayCommand(_ => RegelEntfernen(), _ => _regel is { IsResetList: false });
        Merker = new MerkerBearbeiter(this);
        Laden();
    }

    public ObservableCollection<Chapter> Chapters { get; } = new();
    public ObservableCollection<RuleViewModel> Rules { get; } = new();
    public MerkerBearbeiter Merker { get; }

    public ICommand AddChapterCommand { get; }
    public ICommand RemoveChapterCommand { get; }
    public ICommand AddRuleCommand { get; }
    public ICommand RemoveRuleCommand { get; }

    public Chapter? SelectedChapter
    {
        get => _kapitel;
        set
        {
            if (value == _kapitel) return;
            _kapitel = value;
            Melde(); Melde(nameof(ChapterName)); Melde(nameof(CanRename));
            RegelnLaden();
        }
    }

    /// <summary>Prolog and Global keep their names.</summary>
    public bool CanRename => _kapitel is { IsFixed: false };

    /// <summary>Renamed: the rules and panels follow (Chapter.RenameCallback).</summary>
    public string ChapterName
    {
        get => _kapitel?.Name ?? string.Empty;
        set
        {
            var neu = (value ?? string.Empty).Trim();
            if (_kapitel == null || _kapitel.IsFixed || neu.Length == 0 || neu == _kapitel.Name
                || Chapter.IsFixedName(neu) || AlleKapitel.Any(k => k != _kapitel && Gleich(k.Name, neu)))
            {
                Melde();
                return;
            }
            Merken("Renamed chapter \"" + _kapitel.Name + "\"");
            _kapitel.Name = neu;
            PanelNeu();
            Melde();
        }
    }

    public RuleViewModel? SelectedRule
    {
        get => _regel;
        set { _regel = value; Melde(); }
    }

    public PanelBearbeiter? Panel
    {
        get => _panel;
        private set { _panel = value; Melde(); }
    }

    /// <summary>A rule's button comes, goes or is renamed with its trigger and name.</summary>
    internal void PanelNeu() => Panel = _kapitel == null ? null : new PanelBearbeiter(this, _kapitel.Name);

    internal List<Rule> AlleRegeln => _game.Rules;
    internal List<Chapter> AlleKapitel => _game.Logic.Chapters;
    internal PanelSet Panels => _game.Panels;
    internal VariableStore Variablen => _game.Variables;

    /// <summary>Nach Rückgängig/Wiederholen: die Seite neu aus der Show laden.</summary>
    public void NachDemZurueck() => Laden();

    private void Laden()
    {
        var gewaehlt = _kapitel?.Name;
        var regel = _regel?.Model.Id;
        foreach (var k in AlleKapitel)
        {
            // Umbenannt: die Regeln und Panels ziehen mit, dann wird gespeichert.
            k.RenameCallback = (alt, neu) =>
            {
                ChapterRenamer.Rename(AlleRegeln, alt, neu);
                Panels.RenameChapter(alt, neu);
                RegelnSpeichern();
                _game.SavePanels();
            };
            k.SaveCallback = KapitelGeaendert;
        }
        Chapters.Clear();
        // Prolog und Global gibt es immer, auch wenn die Show sie nicht nennt.
        foreach (var fest in new[] { Chapter.PrologName, Chapter.AlwaysName })
            if (!AlleKapitel.Any(k => Gleich(k.Name, fest))) Chapters.Add(new Chapter { Name = fest });
        foreach (var k in AlleKapitel) Chapters.Add(k);
        PickLists.Current.RefreshChapters(AlleKapitel.Select(k => k.Name));
        PickLists.Current.RefreshRuleNames(AlleRegeln);
        Merker.Laden();
        _kapitel = Chapters.FirstOrDefault(k => Gleich(k.Name, gewaehlt)) ?? Chapters.FirstOrDefault();
        Melde(nameof(SelectedChapter)); Melde(nameof(ChapterName)); Melde(nameof(CanRename));
        RegelnLaden();
        SelectedRule = Rules.FirstOrDefault(r => r.Model.Id == regel);
    }

    private void RegelnLaden()
    {
        Rules.Clear();
        SelectedRule = null;
        PanelNeu();
        if (_kapitel == null) return;
        // Die Reset-Liste steht als eigener Block bei Global.
        if (_kapitel.IsAlways) Rules.Add(new RuleViewModel(Panels.ResetList, this));
        // Regeln ohne Kapitel gelten überall; sie stehen bei Global.
        foreach (var r in AlleRegeln.Where(r => Gleich(r.ChapterName, _kapitel.Name)
                     || (_kapitel.IsAlways && string.IsNullOrEmpty(r.ChapterName))))
            Rules.Add(new RuleViewModel(r, this));
    }

    private void KapitelHinzufuegen()
    {
        var n = 1;
        while (Chapters.Any(k => Gleich(k.Name, "Chapter " + n))) n++;
        var neu = new Chapter { Name = "Chapter " + n };
        Merken("Added chapter \"" + neu.Name + "\"");
        AlleKapitel.Add(neu);
        KapitelGeaendert();
        Laden();
        SelectedChapter = neu;
    }

    /// <summary>Mit dem Kapitel gehen seine Regeln und sein Panel.</summary>
    private void KapitelEntfernen()
    {
        if (_kapitel is not { IsFixed: false } weg) return;
        Merken("Removed chapter \"" + weg.Name + "\"");
        AlleKapitel.Remove(weg);
        foreach (var r in AlleRegeln.Where(r => Gleich(r.ChapterName, weg.Name)).ToList())
        {
            AlleRegeln.Remove(r);
            Panels.RemoveButton(r.Id);
        }
        Panels.Panels.RemoveAll(p => Gleich(p.ChapterName, weg.Name));
        KapitelGeaendert();
        RegelnSpeichern();
        _game.SavePanels();
        _kapitel = null;
        Laden();
    }

    private void RegelHinzufuegen()
    {
        if (_kapitel == null) return;
        var n = 1;
        while (AlleRegeln.Any(r => Gleich(r.Name, "Rule " + n))) n++;
        var neu = new Rule { Name = "Rule " + n, ChapterName = _kapitel.Name };
        Merken("Added rule \"" + neu.Name + "\"");
        AlleRegeln.Add(neu);
        RegelnSpeichern();
        RegelnNeuGeprueft();
        var vm = new RuleViewModel(neu, this);
        Rules.Add(vm);
        SelectedRule = vm;
    }

    /// <summary>Ein Button der Regel verschwindet von jedem Panel.</summary>
    private void RegelEntfernen()
    {
        if (_regel == null) return;
        Merken("Removed rule \"" + _regel.Model.Name + "\"");
        AlleRegeln.Remove(_regel.Model);
        Panels.RemoveButton(_regel.Model.Id);
        RegelnSpeichern();
        _game.SavePanels();
        Rules.Remove(_regel);
        SelectedRule = null;
        RegelnNeuGeprueft();
        PanelNeu();
    }

    /// <summary>Probelauf: die Regel läuft sofort, auch außerhalb ihres Kapitels.</summary>
    internal void Testen(Rule regel) =>
        _game.Raise(new RuleInvoked(regel.Name, regel.ChapterName) { Rule = regel });

    internal void Merken(string was) => _game.Undo.Remember(was);

    /// <summary>
    /// Für Editoren, die erst nach der Änderung melden: für den Rückgängig-Schritt steht kurz der
    /// alte Stand in der Liste, danach wieder das bearbeitete Stück.
    /// </summary>
    internal void Nachtragen<T>(string was, IList<T> liste, T jetzt, string stand) where T : class
    {
        var i = liste.IndexOf(jetzt);
        if (i < 0) return;
        liste[i] = RuleJson.Deserialize<T>(stand)!;
        try { Merken(was); }
        finally { liste[i] = jetzt; }
    }

    internal void Nachtragen(string was, Rule jetzt, string stand)
    {
        if (jetzt != Panels.ResetList) { Nachtragen(was, AlleRegeln, jetzt, stand); return; }
        Panels.ResetList = RuleJson.Deserialize<Rule>(stand)!;
        try { Merken(was); }
        finally { Panels.ResetList = jetzt; }
    }

    internal void RegelnSpeichern() => _game.SaveRules();

    /// <summary>Names changed: every rule's findings refreshed (saving the rules refreshes their pick list).</summary>
    internal void RegelnNeuGeprueft()
    {
        foreach (var r in Rules) r.Auffrischen();
    }

    /// <summary>SaveLogic also refreshes the chapter pick list.</summary>
    private void KapitelGeaendert()
    {
        _game.SaveLogic();
        RegelnNeuGeprueft();
    }

    internal void PanelsSpeichern() => _game.SavePanels();

    internal void VariablenSpeichern() => _game.SaveVariables();

    internal static bool Gleich(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public event PropertyChangedEventHandler? PropertyChanged;
    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
