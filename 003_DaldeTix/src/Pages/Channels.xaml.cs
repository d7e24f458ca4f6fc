using System.Windows.Controls;
using System.Windows.Input;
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
        // A drag by the handle moves the channel once, where it is dropped.
        _ = new Controls.ZiehSortierung<ChannelRow>(Kanalliste,
            _ => { },
            (a, b, danach) => ViewModel?.MoveChannel(a, b, danach),
            _ => { },
            zapfpunkt: true);
    }

    private ChannelsViewModel? ViewModel => DataContext as ChannelsViewModel;

    private void ZeileGewaehlt(object sender, SelectionChangedEventArgs e)
        => ViewModel?.Select(Kanalliste.SelectedItem as ChannelRow);

    private void FeldBestaetigt(object sender, KeyEventArgs e)
    {
        // Enter commits the text now; a TextBox binding otherwise updates on losing focus.
        if (e.Key == Key.Enter &&
            sender is TextBox feld &&
            feld.GetBindingExpression(TextBox.TextProperty) is { } binding)
            binding.UpdateSource();
    }
}
