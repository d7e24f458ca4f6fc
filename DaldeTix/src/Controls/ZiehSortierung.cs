using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeTix.Controls;

/// Umsortieren einer Liste durch Ziehen: gedrückt auf einer Zeile, gezogen über eine andere,
/// losgelassen legt davor (obere Hälfte) oder danach (untere Hälfte) ab.
/// Mit <c>zapfpunkt</c> beginnt das Ziehen nur an einem Griff der Zeile (ein Element mit
/// Tag="Zapfpunkt"), so bleiben Eingabefelder in der Zeile bedienbar.
public sealed class ZiehSortierung<T> where T : class
{
    private readonly ItemsControl _liste;
    private readonly Action<T> _anfang;
    private readonly Action<T, T, bool> _ablegen;
    private readonly Action<T> _ende;
    private readonly bool _zapfpunkt;
    private T? _gezogen;
    private Point _start;
    private bool _zieht;

    public ZiehSortierung(ItemsControl liste, Action<T> anfang, Action<T, T, bool> ablegen, Action<T> ende,
        bool zapfpunkt = false)
    {
        _liste = liste;
        _anfang = anfang;
        _ablegen = ablegen;
        _ende = ende;
        _zapfpunkt = zapfpunkt;
        liste.PreviewMouseLeftButtonDown += Gedrueckt;
        liste.PreviewMouseMove += Bewegt;
        liste.PreviewMouseLeftButtonUp += Losgelassen;
        liste.LostMouseCapture += (_, _) => Beenden(null);
    }

    private void Gedrueckt(object sender, MouseButtonEventArgs e)
    {
        _gezogen = null;
        if (_zapfpunkt && !AmGriff(e.OriginalSource as DependencyObject)) return;
        _gezogen = Zeile(e.OriginalSource as DependencyObject);
        _start = e.GetPosition(_liste);
    }

    private void Bewegt(object sender, MouseEventArgs e)
    {
        if (_gezogen == null || _zieht || e.LeftButton != MouseButtonState.Pressed) return;
        var p = e.GetPosition(_liste);
        // Smaller moves than the system drag distance stay a click.
        if (Math.Abs(p.X - _start.X) < SystemParameters.MinimumHorizontalDragDistance
            && Math.Abs(p.Y - _start.Y) < SystemParameters.MinimumVerticalDragDistance) return;
        // Captured before the drag counts as started: a capture the list held itself is let go
        // on the way, and that must not end the drag.
        _liste.CaptureMouse();
        _zieht = true;
        _anfang(_gezogen);
    }

    private void Losgelassen(object sender, MouseButtonEventArgs e)
    {
        if (!_zieht) { _gezogen = null; return; }
        // Captured, so the hit test finds the row under the pointer, not the list itself.
        var unter = _liste.InputHitTest(e.GetPosition(_liste)) as DependencyObject;
        Beenden(unter);
        e.Handled = true;
    }

    private void Beenden(DependencyObject? unter)
    {
        if (!_zieht || _gezogen is not { } gezogen) return;
        _zieht = false;
        _gezogen = null;
        if (unter != null
            && ItemsControl.ContainerFromElement(_liste, unter) is FrameworkElement huelle
            && huelle.DataContext is T ziel && !ReferenceEquals(ziel, gezogen))
        {
            var danach = Mouse.GetPosition(huelle).Y > huelle.ActualHeight / 2;
            _ablegen(gezogen, ziel, danach);
        }
        // Released last: releasing raises LostMouseCapture, which finds the drag already ended.
        if (_liste.IsMouseCaptured) _liste.ReleaseMouseCapture();
        _ende(gezogen);
    }

    private T? Zeile(DependencyObject? quelle)
        => quelle != null && ItemsControl.ContainerFromElement(_liste, quelle) is FrameworkElement huelle
            ? huelle.DataContext as T
            : null;

    private static bool AmGriff(DependencyObject? quelle)
    {
        for (var d = quelle; d != null; d = d is System.Windows.Media.Visual or System.Windows.Media.Media3D.Visual3D
                 ? System.Windows.Media.VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            if (d is FrameworkElement { Tag: "Zapfpunkt" } or FrameworkContentElement { Tag: "Zapfpunkt" }) return true;
        return false;
    }
}
