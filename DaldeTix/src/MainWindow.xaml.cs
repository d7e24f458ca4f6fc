/*
 * Window code-behind: each frame navigation slides the new page in, and the menu handlers close
 * the window, show the version, or run the update check flagged as asked for from the menu.
 */
using System.Windows;
using System.Windows.Controls;
using DaldeTix.Classes;
using DaldeTix.Services;

namespace DaldeTix;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Der Wechsel gleitet auf die neue Seite.
        MainFrame.Navigated += (_, e) =>
        {
            // Only content that is a FrameworkElement gets the slide; other navigated content
            // appears without it.
            if (e.Content is FrameworkElement stelle)
                DaldeTix.Controls.Gleiten.Erscheinen(stelle, 6);
        };
    }

    private void Beenden(object sender, RoutedEventArgs e) => Close();

    private void UeberDaldeTix(object sender, RoutedEventArgs e)
        => Dialog.Melden("About DaldeTix",
            $"DaldeTix {Aktualisierung.Version}\n\nShow control for escape rooms.");

    private async void NachUpdatesSehen(object sender, RoutedEventArgs e)
        => await App.NachUpdatesSehen(aufWunsch: true);
}
