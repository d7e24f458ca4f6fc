using System.ComponentModel;
using System.Runtime.CompilerServices;
using DaldeTix.Core.Game;

namespace DaldeTix.ViewModels;

/// <summary>
/// Ein Stück auf dem Panel des Gamemasters, wie es gerade steht. So wie es ist, trägt es
/// Überschriften und Abstände; Buttons, Anzeigen und Marker erben davon.
/// </summary>
public class PanelEntryViewModel : INotifyPropertyChanged
{
    /// <summary>Breite einer Spalte auf dem Panel, in Pixeln.</summary>
    public const double Spaltenbreite = 120;

    /// <summary>Breite des ganzen Panels: alle Spalten mit dem Rand jedes Stücks.</summary>
    public const double Panelbreite = PanelItem.MaxColumns * (Spaltenbreite + 4);

    private string _label = string.Empty, _value = string.Empty, _problem = string.Empty;

    public PanelEntryViewModel(PanelEntry entry)
    {
        Item = entry.Item;
        Rule = entry.Rule;
    }

    public PanelItem Item { get; }

    /// <summary>Die Regel eines Buttons; null bei allen anderen Stücken.</summary>
    public Core.Rules.Rule? Rule { get; }

    /// <summary>Was auf dem Stück steht.</summary>
    public string Label
    {
        get => _label;
        protected set => Setze(ref _label, value);
    }

    /// <summary>Der Wert dahinter, als Text.</summary>
    public string Value
    {
        get => _value;
        protected set => Setze(ref _value, value);
    }

    /// <summary>Was die Prüfung an dem Stück findet; leer, wenn nichts.</summary>
    public string Problem
    {
        get => _problem;
        protected set => Setze(ref _problem, value);
    }

    /// <summary>So breit, wie seine Spalten sagen; FillWidth füllt die Zeile.</summary>
    public double Breite => Spaltenbreite * (Item.FillWidth ? PanelItem.MaxColumns
        : Math.Clamp(Item.Columns, 1, PanelItem.MaxColumns));

    /// <summary>Liest das Stück neu; <paramref name="live"/>: das Spiel läuft.</summary>
    public virtual void Refresh(bool live) => Label = PanelText.Wrap(Item.LabelOrName, PanelText.MaxLineLength);

    /// <summary>Eine Farbe der Show als Name eines WPF-Pinsels; ohne Farbe durchsichtig.</summary>
    protected static string Pinsel(string? farbe) => string.IsNullOrWhiteSpace(farbe) ? "Transparent"
        : string.Equals(farbe, "Grey", StringComparison.OrdinalIgnoreCase) ? "Gray" : farbe;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void Melde(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    protected void Setze<T>(ref T feld, T wert, [CallerMemberName] string name = "")
    {
        if (EqualityComparer<T>.Default.Equals(feld, wert)) return;
        feld = wert;
        Melde(name);
    }
}
