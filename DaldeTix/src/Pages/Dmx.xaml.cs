using System.Windows;
using System.Windows.Controls;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

/// <summary>
/// DMX: output and USB adapter, decoders and fixtures, groups, effects and scenes.
/// </summary>
public partial class Dmx : Page
{
    public Dmx()
    {
        InitializeComponent();
        // Loaded and Unloaded may repeat, so attach and detach pair up.
        Loaded += (_, _) => ViewModel?.Attach();
        Unloaded += (_, _) => ViewModel?.Detach();
    }

    private DmxViewModel? ViewModel => DataContext as DmxViewModel;

    /// <summary>A fixture picked in a group's list joins the group.</summary>
    private void MitgliedGewaehlt(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ComboBox { DataContext: DmxGroupItem gruppe, SelectedItem: string name } wahl)
        {
            wahl.SelectedItem = null;
            gruppe.AddMember(name);
        }
    }

    /// <summary>A group's member list is sorted by dragging: one drag is one undo step, saved at the end.</summary>
    private void MitgliederGeladen(object sender, RoutedEventArgs e)
    {
        if (sender is not ListBox { DataContext: DmxGroupItem gruppe } liste || liste.Tag != null) return;
        liste.Tag = gruppe;
        _ = new Controls.ZiehSortierung<DmxMemberItem>(liste,
            _ => ViewModel?.Merken($"Reordered \"{gruppe.Name}\""),
            gruppe.MoveMember,
            _ => ViewModel?.Geaendert(true),
            zapfpunkt: true);
    }
}
