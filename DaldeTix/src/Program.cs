using System;
using System.Windows;
using DaldeTix.Classes;
using DaldeTix.Services;
using Velopack;

namespace DaldeTix;

public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // Velopack läuft zuerst, vor allem anderen.

        VelopackApp.Build()
            // Beim Deinstallieren die Verbindung der Show-Dateien entfernen.
            .OnBeforeUninstallFastCallback(version => Dateiverknuepfung.Entfernen())
            .Run();
        // Main is custom, so App is built here, after Velopack. InitializeComponent applies
        // App.xaml, including StartupUri.
        var app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
