using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using DaldeTix.Services;
using Microsoft.Web.WebView2.Core;

namespace DaldeTix.Controls;

/// A borderless window on one monitor that shows a web page — the rendering
/// surface of a display output.
///
/// WebView2 rather than System.Windows.Controls.WebBrowser: the latter renders
/// through the Internet Explorer engine, whose old CSS and JavaScript support
/// cannot draw the display page.
/// The browser profile lives in a WebView2 folder under the app's base folder.
/// The runtime is evergreen and present on every current Windows install; if
/// it is missing, Problem says so instead of the window going silent.
public sealed class DisplayWindow : Window, IDisplayWindow
{
    // One environment (one browser process profile) shared by every display.
    private static Task<CoreWebView2Environment>? _umgebung;

    /// <summary>
    /// Kept for every retry, which reloads this same address.
    /// </summary>
    private readonly string _url;
    private readonly Microsoft.Web.WebView2.Wpf.WebView2 _web =
        new Microsoft.Web.WebView2.Wpf.WebView2 { DefaultBackgroundColor = System.Drawing.Color.Black };

    private MonitorInfo _monitor;
    /// <summary>
    /// Starts true and turns false only on Closed; the load retries check it so nothing navigates a
    /// disposed view.
    /// </summary>
    private bool _offen = true;

    public DisplayWindow(string url, MonitorInfo monitor)
    {
        _url = url;
        _monitor = monitor;

        Title = "DaldeTix Display";
        WindowStyle = WindowStyle.None;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        ShowActivated = false;
        Background = System.Windows.Media.Brushes.Black;
        Cursor = System.Windows.Input.Cursors.None;
        Content = _web;

        // Place it explicitly and cover the monitor BEFORE it is shown — the
        // window must never flash up at a default position and then jump.
        Left = monitor.Left;
        Top = monitor.Top;
        Width = monitor.Width;
        Height = monitor.Height;
        WindowStartupLocation = WindowStartupLocation.Manual;
        // Placement on the monitor is reapplied once the window handle exists and again on Loaded.
        SourceInitialized += (_, _) => Monitors.Cover(this, _monitor);
        // Started without awaiting; failures it catches end up in Problem and close the window.
        Loaded += (_, _) => { Monitors.Cover(this, _monitor); _ = StartenAsync(); };
        // Cleared before disposing so a retry timer that is still pending does nothing; dispose
        // errors are swallowed so closing never throws.
        Closed += (_, _) => { _offen = false; try { _web.Dispose(); } catch (Exception) { } };
    }

    /// Why the last display window could not start; empty when none failed.
    public static string Problem { get; private set; } = string.Empty;

    /// Whether the display window still exists. Read from the host's own
    /// thread — wrappers consult this before dispatching, since their methods
    /// run on background threads and WebView2 must not be touched there.
    public bool IsOpen => _offen;

    /// Moves the window to another monitor, keeping the page and the display
    /// state underneath.
    public void MoveTo(MonitorInfo monitor)
    {
        // Stored so that a later Loaded covers the new monitor, not the old one.
        _monitor = monitor;
        Monitors.Cover(this, monitor);
    }

    /// Clears Problem before a session's first display is created, so that
    /// a failure can be told apart from a success.
    public static void ResetProblem() => Problem = string.Empty;

    void IDisplayWindow.Close() => Close();

    /// <summary>
    /// Created once and cached as a task, so every display awaits the same environment.
    /// </summary>
    private static Task<CoreWebView2Environment> Umgebung() =>
        _umgebung ??= CoreWebView2Environment.CreateAsync(null, Path.Combine(AppPaths.BaseFolder, "WebView2"),
            new CoreWebView2EnvironmentOptions(
                // Video with audio must never depend on a click inside a display
                // the audience is watching.
                additionalBrowserArguments: "--autoplay-policy=no-user-gesture-required"));

    private async Task StartenAsync()
    {
        try
        {
            // CoreWebView2 is null until this completes, so the settings below must come after it.
            await _web.EnsureCoreWebView2Async(await Umgebung());
            var einstellungen = _web.CoreWebView2.Settings;
            einstellungen.AreDefaultContextMenusEnabled = false;
            einstellungen.AreDevToolsEnabled = false; // A display must not open devtools
            einstellungen.IsStatusBarEnabled = false;
            einstellungen.IsZoomControlEnabled = false;
            einstellungen.IsPinchZoomEnabled = false;
            einstellungen.AreBrowserAcceleratorKeysEnabled = false;
            einstellungen.IsSwipeNavigationEnabled = false;

            // The first load can be refused if the page is not being served
            // yet. Retry every three seconds until it lands.
            _web.CoreWebView2.NavigationCompleted += (_, e) =>
            {
                // Each failed load schedules exactly one timer, so retries run one at a time and
                // never stop until a load succeeds or the window closes.
                if (e.IsSuccess || !_offen)
                {
                    return;
                }

                var warten = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                // The window may have closed during the three-second wait.
                warten.Tick += (_, _) => { warten.Stop(); if (_offen) { _web.CoreWebView2.Navigate(_url); } };
                warten.Start();
            };
            // Navigated only after the handler is attached, so a failed first load is already
            // retried.
            _web.CoreWebView2.Navigate(_url);
            // Means the browser started; the page itself may still be retrying.
            Problem = string.Empty;
        }
        catch (Exception ex) when
            (ex is Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException
                or InvalidOperationException or System.Runtime.InteropServices.COMException
                or ArgumentException or System.IO.IOException)
        {
            Problem = ex is Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException
                ? "The Microsoft Edge WebView2 runtime is missing on this computer. Install it (free, from Microsoft) to show a display on a monitor."
                : "The display window could not start: " + ex.Message;
            // Drops the failed task so the next display tries to create the environment again.
            _umgebung = null;
            // Closed then clears IsOpen and disposes the view.
            Close();
        }
    }
}
