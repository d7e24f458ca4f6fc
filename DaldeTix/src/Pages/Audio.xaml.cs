/*
 * Code-behind for the audio page that only builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using DaldeTix.ViewModels;

namespace DaldeTix.Pages;

public partial class Audio : Page
{
    public Audio()
    {
        InitializeComponent();
    }
}
