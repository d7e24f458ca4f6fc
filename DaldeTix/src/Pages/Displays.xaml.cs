/*
 * Code-behind for the displays page: it ties the view model's attach and detach to page loading,
 * forwards drag reordering of the display list to it, and commits text fields on Enter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

/// <summary>
/// Bildschirme. Liste der Bildschirme zum Umsortieren und die gemeinsame
/// Anzeigen-Verbindung.
/// </summary>
public partial class Displays : System.Windows.Controls.Page
{
    public Displays()
    {
        InitializeComponent();
        // ViewModel is read from DataContext at each event, so a missing view model is skipped.
        Loaded += (_, _) => ViewModel?.Attach();
        Unloaded += (_, _) => ViewModel?.Detach();

        // The sorter is not kept; the grabbed item is selected before the move begins.
        _ = new Controls.ZiehSortierung<ViewModels.DisplayItem>(
            Bildschirmliste,
            z => { ViewModel.SelectedDisplay = z; ViewModel.BeginMove(); },
            (a, b, danach) => ViewModel?.MoveDisplay(a, b, danach),
            _ => ViewModel?.EndMove(),
            zapfpunkt: true);
    }

    private DisplaysViewModel? ViewModel => DataContext as DisplaysViewModel;

    private void FeldBestaetigt(object sender, KeyEventArgs e)
    {
        // Enter pushes the typed text to the source without leaving the field.
        if (e.Key == Key.Enter &&
            sender is TextBox feld &&
            feld.GetBindingExpression(TextBox.TextProperty) is { } binding)
            binding.UpdateSource();
    }
}
