using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DaldeTix.Controls;
using DaldeTix.Core.Rules;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

/// <summary>
/// Spiellogik: die Kapitel, ihre Regeln und Panels, die Merker.
/// </summary>
public partial class Gamelogic : Page
{
    public Gamelogic()
    {
        InitializeComponent();
        DataContext = new GamelogicViewModel();
        // Die Stücke des Panels werden gezogen; eine Überschrift nimmt ihren Abschnitt mit.
        _ = new PanelZiehen(Panelliste, Ziehflaeche,
            o => ViewModel?.Panel?.Mitgehend(o) ?? [o],
            PanelBearbeiter.IstAbschnitt,
            (gezogen, ziel, nach) => ViewModel?.Panel?.Ablegen(gezogen, ziel, nach));
    }

    private GamelogicViewModel? ViewModel => DataContext as GamelogicViewModel;

    /// <summary>The display editor wrote into its action: the rule notes the step and saves.</summary>
    private void AnzeigeGeaendert(object sender, DataTransferEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is AktionsZeile { Model: DisplayAction } zeile)
        {
            zeile.Regel.Nachtragen();
            e.Handled = true;
        }
    }

    /// <summary>The options editor committed a marker's options, with what it renamed.</summary>
    private void OptionenGeaendert(object sender, RoutedEventArgs e)
    {
        if (e is OptionenGeaendertEventArgs optionen && (sender as FrameworkElement)?.DataContext is MerkerZeile merker)
            merker.OptionenGeaendert(optionen.Umbenannt);
    }
}
