using System.Windows.Controls;

namespace DaldeTix.Pages;

/// <summary>
/// Settings: Audio, Displays, Channels and DMX on one page.
/// </summary>
public partial class Settings : Page
{
    public Settings()
    {
        InitializeComponent();
    }
}
