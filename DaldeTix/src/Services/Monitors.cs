/*
 * Reads this computer's monitors through user32 calls and places windows on them. List walks every
 * monitor handle with EnumDisplayMonitors and turns each into a MonitorInfo through Lesen
 * (GetMonitorInfo). Of finds a window's monitor with MonitorFromWindow, then looks up the matching
 * entry from a fresh List by device name, so it gets the same numbered label. Cover sizes a window
 * to a monitor's rectangle. Off Windows, List returns an empty list and Of returns null.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace DaldeTix.Services;

/// <summary>
/// Ein Bildschirm dieses Rechners: sein Gerätename (\\.\DISPLAY2), eine Beschriftung und seine
/// Fläche in Bildschirmpunkten.
/// </summary>
public sealed record MonitorInfo(string DeviceName, string Label, int Left, int Top, int Width, int Height);

/// <summary>
/// Die Bildschirme dieses Rechners, über die Windows-Monitorliste gelesen.
/// </summary>
public static class Monitors
{
    /// <summary>Alle angeschlossenen Bildschirme, in der Reihenfolge von Windows.</summary>
    public static IReadOnlyList<MonitorInfo> List()
    {
        var liste = new List<MonitorInfo>();
        // Off Windows the caller gets zero monitors instead of an exception from the user32 calls.
        if (!OperatingSystem.IsWindows()) return liste;
        EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (griff, _, _, _) =>
        {
            // The label number is the count so far plus one, so the first readable monitor is
            // "Monitor 1". A monitor whose info cannot be read is left out, and the next one takes
            // its number. Returning true keeps the enumeration going.
            if (Lesen(griff, liste.Count + 1) is { } m) liste.Add(m);
            return true;
        }, IntPtr.Zero);
        return liste;
    }

    /// <summary>Der Bildschirm, auf dem das Fenster (größtenteils) steht; null ohne Fenster.</summary>
    public static MonitorInfo? Of(Window? fenster)
    {
        if (fenster is null || !OperatingSystem.IsWindows()) return null;
        var hwnd = new WindowInteropHelper(fenster).Handle;
        if (hwnd == IntPtr.Zero) return null;
        // The number 0 is harmless because only DeviceName is used from this result. The label
        // that is returned comes from the List entry with that name.
        var name = Lesen(MonitorFromWindow(hwnd, MonitorDefaultToNearest), 0)?.DeviceName;
        return List().FirstOrDefault(m => m.DeviceName == name);
    }

    /// <summary>Legt das Fenster genau über den Bildschirm.</summary>
    public static void Cover(Window fenster, MonitorInfo monitor)
    {
        var hwnd = new WindowInteropHelper(fenster).Handle;
        if (hwnd == IntPtr.Zero || !OperatingSystem.IsWindows())
        {
            // Before the handle exists, the bounds are set as they are; the handle's placement
            // below corrects them for the monitor's scaling.
            fenster.Left = monitor.Left;
            fenster.Top = monitor.Top;
            fenster.Width = monitor.Width;
            fenster.Height = monitor.Height;
            return;
        }
        // The two flags keep the window's place in the stacking order and its focus, so only
        // position and size change.
        SetWindowPos(hwnd, IntPtr.Zero, monitor.Left, monitor.Top, monitor.Width, monitor.Height,
            SwpNoZOrder | SwpNoActivate);
    }

    private static MonitorInfo? Lesen(IntPtr griff, int nummer)
    {
        // GetMonitorInfo fills the extended form, including szDevice, only when cbSize holds this
        // struct's size.
        var info = new MonitorInfoEx { cbSize = Marshal.SizeOf<MonitorInfoEx>() };
        if (!GetMonitorInfo(griff, ref info)) return null;
        var r = info.rcMonitor;
        var haupt = (info.dwFlags & MonitorInfoPrimary) != 0;
        // For example, rcMonitor Left 1920, Right 3840, Top 0, Bottom 1080 gives width 1920 and
        // height 1080. As the second monitor it is labelled "Monitor 2 - 1920×1080", and " (main)"
        // is added when the primary flag is set.
        return new MonitorInfo(info.szDevice, $"Monitor {nummer} - {r.Right - r.Left}×{r.Bottom - r.Top}{(haupt ? " (main)" : "")}",
            r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
    }

    private const uint MonitorDefaultToNearest = 2;
    private const uint MonitorInfoPrimary = 1;
    private const uint SwpNoZOrder = 0x0004;
    private const uint SwpNoActivate = 0x0010;

    [StructLayout(LayoutKind.Sequential)]
    private struct Rect { public int Left, Top, Right, Bottom; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct MonitorInfoEx
    {
        public int cbSize;
        public Rect rcMonitor;
        public Rect rcWork;
        public uint dwFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szDevice;
    }

    private delegate bool MonitorEnumProc(IntPtr monitor, IntPtr hdc, IntPtr rect, IntPtr data);

    [DllImport("user32.dll")]
    private static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr clip, MonitorEnumProc proc, IntPtr data);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern bool GetMonitorInfo(IntPtr monitor, ref MonitorInfoEx info);

    [DllImport("user32.dll")]
    private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint flags);

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags);
}
