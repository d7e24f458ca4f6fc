using System.Collections.Specialized;
using System.Windows.Controls;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

/// <summary>
/// Gamemaster: hier wird der Raum gespielt.
/// </summary>
public partial class Gamemaster : Page
{
    public Gamemaster()
    {
        InitializeComponent();
        var seite = new GamemasterViewModel();
        DataContext = seite;
        // Auf das Spiel hören, solange die Seite gezeigt wird.
        Loaded += (_, _) => { seite.Beobachten(true); seite.Aktualisieren(); };
        Unloaded += (_, _) => seite.Beobachten(false);
        // Das Protokoll zeigt immer die neueste Zeile.
        ((INotifyCollectionChanged)Protokoll.Items).CollectionChanged += (_, _) =>
        {
            if (Protokoll.Items.Count > 0) Protokoll.ScrollIntoView(Protokoll.Items[^1]);
        };
    }
}
