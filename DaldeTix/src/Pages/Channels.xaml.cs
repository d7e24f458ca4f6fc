using System.Windows.Controls;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

/// <summary>
/// Channels: the device masters' inputs and outputs, patched to a box and a port.
/// </summary>
public partial class Channels : Page
{
    public Channels()
    {
        InitializeComponent();
        // Shown again (another tab, the Settings page reopened): the rows are read in anew.
        Loaded += (_, _) => ViewModel?.Neuaufbau();
        // A drag by the handle moves the channel once, where it is dropped.
        _ = new Controls.ZiehSortierung<ChannelRow>(Kanalliste,
            _ => { },
            (a, b, danach) => ViewModel?.MoveChannel(a, b, danach),
            _ => { },
            zapfpunkt: true);
    }

    private ChannelsViewModel? ViewModel => DataContext as ChannelsViewModel;

    /// <summary>
    /// Only a row chosen counts: emptying the list for a rebuild must not forget which channel
    /// is being worked on.
    /// </summary>
    private void ZeileGewaehlt(object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count > 0 && e.AddedItems[0] is ChannelRow zeile)
            ViewModel?.Select(zeile);
    }
}
