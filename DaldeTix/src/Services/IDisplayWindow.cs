namespace DaldeTix.Services;

// Ein Anzeigefenster, das sich auf einen Bildschirm verschieben und
// schließen lässt.
public interface IDisplayWindow
{
    bool IsOpen { get; }

    /// <summary>
    /// Places the window on the screen described by the given monitor.
    /// </summary>
    void MoveTo(MonitorInfo monitor);

    void Close();
}
