/*
 * Drag-and-drop reordering for the entries of a ListBox, with all visual feedback drawn on a
 * separate Canvas overlay. Preview mouse events on the list arm a drag on press, start it once the
 * system drag distance is exceeded, and then, on every move, let Zeigen pick a target through the
 * static rules Ziel or AbschnittZiel. Zeigen stores the target in _wohin and draws an insertion
 * line, and it may also highlight the target's section. Every way out of a drag goes through
 * Beenden: release, capture loss, Escape, Abbrechen and Vorfuehren. Beenden restores the dimmed
 * entries, hides the overlays and only then hands the item, target and before/after flag to the
 * drop callback. Vorfuehren runs the same path without a mouse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DaldeTix.Controls;

/// Ziehen und Ablegen von Eintraegen einer Liste: Einfuegelinie am Zielplatz,
/// Hinterlegung des getroffenen Abschnitts und eine Vorschau am Zeiger.
public sealed class PanelZiehen
{
    private readonly ListBox _liste;
    private readonly Canvas _flaeche;
    /// <summary>
    /// For a given entry, returns the entries that move with it; these are dimmed, excluded as
    /// targets, and for a section head they make up the section's area.
    /// </summary>
    private readonly Func<object, IReadOnlyList<object>> _mitgehend;
    private readonly Func<object, bool> _istAbschnitt;
    /// <summary>
    /// Drop callback, called with the dragged entry, the target entry and whether to place it after
    /// the target.
    /// </summary>
    private readonly Action<object, object, bool> _ablegen;
    /// <summary>
    /// Insertion line plus the two short caps drawn across its ends.
    /// </summary>
    private readonly Rectangle _linie;
    private readonly Rectangle _anfang;
    private readonly Rectangle _ende;
    private readonly Border _zielflaeche;
    private readonly Border _vorschau;
    /// <summary>
    /// Press position in list coordinates, compared with the drag threshold in Bewegt.
    /// </summary>
    private Point _start;
    /// <summary>
    /// Entry under the last press; stays null when the press was not on a ListBoxItem, which keeps
    /// Bewegt from starting a drag.
    /// </summary>
    private object? _gezogen;
    /// <summary>
    /// Set once a drag is running; Beenden checks it so that ending twice is harmless.
    /// </summary>
    private bool _zieht;
    /// Das Ziel, das Zeigen zuletzt gesetzt hat -- das geprobte Ziel Vorfuehren spiegelt.
    private (object Ziel, bool Nach)? _wohin;
    /// <summary>
    /// Containers set to opacity 0.35 during the drag and reset to 1 in Beenden.
    /// </summary>
    private List<FrameworkElement> _gedimmt = new();

    public PanelZiehen(ListBox liste, Canvas flaeche,
        Func<object, IReadOnlyList<object>> mitgehend, Func<object, bool> istAbschnitt,
        Action<object, object, bool> ablegen)
    {
        _liste = liste; _flaeche = flaeche;
        _mitgehend = mitgehend; _istAbschnitt = istAbschnitt; _ablegen = ablegen;
        // One colour for everything: opaque for the line and caps, and at alpha 26 and 128 for the
        // fill and border of the section highlight.
        var blau = new SolidColorBrush(Color.FromRgb(180, 190, 201));
        _zielflaeche = new Border { Background = new SolidColorBrush(Color.FromArgb(26, 180, 190, 201)),
            BorderBrush = new SolidColorBrush(Color.FromArgb(128, 180, 190, 201)), BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(2), Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        _linie = new Rectangle { Fill = blau, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        _anfang = new Rectangle { Fill = blau, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        _ende = new Rectangle { Fill = blau, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        _vorschau = new Border { Opacity = 0.75, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        // The preview is added last, so the Canvas draws it above the line and highlight; none of
        // the overlays take hit tests.
        foreach (var e in new UIElement[] { _zielflaeche, _linie, _anfang, _ende, _vorschau }) _flaeche.Children.Add(e);
        liste.PreviewMouseLeftButtonDown += Gedrueckt;
        liste.PreviewMouseMove += Bewegt;
        liste.PreviewMouseLeftButtonUp += Losgelassen;
        // Beenden releases capture itself, which can raise this event again; by then the drag flag
        // is already false, so the second call returns at once.
        liste.LostMouseCapture += (_, _) => Beenden(false);
        liste.PreviewKeyDown += (_, e) => { if (e.Key == Key.Escape && _zieht) { Beenden(false); e.Handled = true; } };
    }

    private void Gedrueckt(object sender, MouseButtonEventArgs e)
    {
        // Walks up from the clicked element to its ListBoxItem; a press outside any item leaves no
        // entry to drag.
        var container = ItemsControl.ContainerFromElement(_liste, e.OriginalSource as DependencyObject);
        _gezogen = (container as ListBoxItem)?.DataContext;
        // The press is not marked handled, so the ListBox still selects as usual.
        _start = e.GetPosition(_liste);
    }

    private void Bewegt(object sender, MouseEventArgs e)
    {
        if (_gezogen == null || e.LeftButton != MouseButtonState.Pressed) return;
        var p = e.GetPosition(_liste);
        if (!_zieht)
        {
            // No drag starts while the pointer stays within the minimum distance on both axes;
            // exceeding either one starts it.
            if (Math.Abs(p.X - _start.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(p.Y - _start.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            _zieht = true;
            // Capturing keeps moves and the release coming to the list even when the pointer
            // leaves it.
            _liste.CaptureMouse();
            // Entries without a generated container yield null from Huelle and are dropped here.
            _gedimmt = _mitgehend(_gezogen).Select(Huelle).Where(h => h != null).ToList()!;
            foreach (var h in _gedimmt) h.Opacity = 0.35;
            if (Huelle(_gezogen) is { } huelle)
            {
                _vorschau.Width = huelle.ActualWidth;
                _vorschau.Height = huelle.ActualHeight;
                // With no stretch and top-left alignment, the brush shows the container at its
                // natural size.
                _vorschau.Background = new VisualBrush(huelle) { Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
                _vorschau.Visibility = Visibility.Visible;
            }
        }
        // Overlays live on the Canvas, so the pointer is taken in Canvas coordinates; the offset
        // keeps the preview beside the pointer.
        var auf = e.GetPosition(_flaeche);
        Canvas.SetLeft(_vorschau, auf.X + 14);
        Canvas.SetTop(_vorschau, auf.Y + 10);
        Zeigen(auf);
    }

    /// Die Vorführung der Ziehkarte: dieselben Hervorhebungen wie beim Ziehen, das Ziel nach
    /// Platzregel; <paramref name="ablegen"/> legt gleich dort ab (Abwurf = losgelassen).
    public (object Ziel, bool Nach)? Vorfuehren(object gezogen, Point zeiger, bool ablegen = false)
    {
        // The drag state is set directly, with no threshold and no mouse capture; zeiger is
        // expected in Canvas coordinates.
        _gezogen = gezogen;
        _zieht = true;
        _gedimmt = _mitgehend(gezogen).Select(Huelle).Where(h => h != null).ToList()!;
        foreach (var h in _gedimmt) h.Opacity = 0.35;
        if (Huelle(gezogen) is { } huelle)
        {
            _vorschau.Width = huelle.ActualWidth;
            _vorschau.Height = huelle.ActualHeight;
            _vorschau.Background = new VisualBrush(huelle) { Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
            _vorschau.Visibility = Visibility.Visible;
            Canvas.SetLeft(_vorschau, zeiger.X + 14);
            Canvas.SetTop(_vorschau, zeiger.Y + 10);
        }
        Zeigen(zeiger);
        // Copied first because Beenden clears _wohin before returning.
        var wo = _wohin;
        if (ablegen) Beenden(true);
        return wo;
    }

    /// Bricht ein laufendes Ziehen ab, ohne abzulegen.
    public void Abbrechen() => Beenden(false);

    private void Losgelassen(object sender, MouseButtonEventArgs e)
    {
        if (_zieht)
        {
            // Marking the release handled stops the list from handling it as an ordinary click.
            e.Handled = true;
            Beenden(true);
        }
        // Also cleared after a plain click, so no drag stays armed for the next move.
        _gezogen = null;
    }

    private void Beenden(bool ablegen)
    {
        if (!_zieht) return;
        _zieht = false;
        foreach (var h in _gedimmt) h.Opacity = 1;
        _gedimmt.Clear();
        foreach (var e in new UIElement[] { _zielflaeche, _linie, _anfang, _ende, _vorschau })
            e.Visibility = Visibility.Collapsed;
        _vorschau.Background = null;
        if (_liste.IsMouseCaptured) _liste.ReleaseMouseCapture();
        // Everything is read into locals and reset before the callback, so the callback sees a
        // finished drag.
        var gezogen = _gezogen;
        var wohin = _wohin;
        _gezogen = null;
        _wohin = null;
        // Nothing is dropped without a target or when the target is the dragged entry itself.
        if (ablegen && gezogen != null && wohin is { } w && w.Ziel != gezogen) _ablegen(gezogen, w.Ziel, w.Nach);
    }

    /// <summary>
    /// Null when the list has no container for the entry.
    /// </summary>
    private FrameworkElement? Huelle(object eintrag) =>
        _liste.ItemContainerGenerator.ContainerFromItem(eintrag) as FrameworkElement;

    /// <summary>
    /// The container's bounds translated into Canvas coordinates.
    /// </summary>
    private Rect Platz(FrameworkElement h) =>
        new(h.TranslatePoint(new Point(0, 0), _flaeche), new Size(h.ActualWidth, h.ActualHeight));

    /// Die Gesamtflaeche aller sichtbaren Eintraege eines Abschnitts.
    private Rect? Abschnittsflaeche(object kopf)
    {
        // Stays null when no member has a visible container; Zeigen then shows no highlight.
        Rect? umfasst = null;
        foreach (var n in _mitgehend(kopf))
        {
            if (Huelle(n) is not { } h || !h.IsVisible) continue;
            var r = Platz(h);
            umfasst = umfasst == null ? r : Rect.Union(umfasst.Value, r);
        }
        return umfasst;
    }

    private void Zeigen(Point zeiger)
    {
        // The entries moving with the dragged one are skipped as targets, so nothing can be
        // dropped into its own group.
        var mit = new HashSet<object>(_mitgehend(_gezogen!));
        if (_istAbschnitt(_gezogen!)) { AbschnittZeigen(zeiger, mit); return; }
        var plaetze = new List<(object Eintrag, Rect R, bool Breit)>();
        double breite = _liste.ActualWidth;
        foreach (var o in _liste.Items)
        {
            if (mit.Contains(o)) continue;
            if (Huelle(o) is not { } h || !h.IsVisible) continue;
            // Wide means at least 90% of the list width; with a 400 px list, a 360 px container is
            // wide and a 359 px one is not.
            plaetze.Add((o, Platz(h), h.ActualWidth >= breite * 0.9));
        }
        var wo = Ziel(plaetze.Select(p => (p.R, p.Breit)).ToList(), zeiger);
        if (wo == null) { Verstecken(); return; }
        int idx = wo.Value.Idx; bool nach = wo.Value.Nach;
        var (eintrag, r, breit) = plaetze[idx];
        _wohin = (eintrag, nach);
        if (breit)
        {
            double y = nach ? r.Bottom + 4 : r.Top - 4;
            Linie(r.Left, y, r.Right, y);
        }
        else
        {
            double x = nach ? r.Right + 4 : r.Left - 4;
            Linie(x, r.Top, x, r.Bottom);
        }
        // Hinter einem breiten Abschnittskopf abgelegt, gehoert der Eintrag zu diesem Abschnitt.
        object? kopf = breit && _istAbschnitt(eintrag) && nach ? eintrag : KopfVon(eintrag);
        // KopfVon picks the section that contains the target; with no such section, or none of it
        // visible, the highlight is hidden.
        if (kopf != null && Abschnittsflaeche(kopf) is { } flaeche) Hinterlegen(flaeche);
        else _zielflaeche.Visibility = Visibility.Collapsed;
    }

    /// Ziehen eines ganzen Abschnitts: Ziele sind nur die Ober- und Unterkanten der
    /// uebrigen Abschnittsbloecke. Gibt es keinen solchen Block, wird nichts ausgezeichnet.
    private void AbschnittZeigen(Point zeiger, HashSet<object> mitgehend)
    {
        var bloecke = new List<(object Kopf, Rect R)>();
        foreach (var o in _liste.Items)
        {
            if (mitgehend.Contains(o) || !_istAbschnitt(o)) continue;
            if (Abschnittsflaeche(o) is not { } flaeche) continue;
            bloecke.Add((o, flaeche));
        }
        var wo = AbschnittZiel(bloecke.Select(b => b.R).ToList(), zeiger);
        if (wo == null) { Verstecken(); return; }
        var (kopf, r) = bloecke[wo.Value.Idx];
        _wohin = (kopf, wo.Value.Nach);
        double y = wo.Value.Nach ? r.Bottom + 4 : r.Top - 4;
        // A section drop spans almost the whole list width, because sections stack vertically.
        Linie(0, y, _liste.ActualWidth - 8, y);
        _zielflaeche.Visibility = Visibility.Collapsed;
    }

    private object? KopfVon(object eintrag)
    {
        object? kopf = null;
        foreach (var o in _liste.Items)
            if (_istAbschnitt(o) && o != _gezogen && o != eintrag && _mitgehend(o).Contains(eintrag)) kopf = o;
        return kopf;
    }

    private void Linie(double x1, double y1, double x2, double y2)
    {
        // The line is treated as horizontal when its y values differ by less than 0.5.
        // Linie(10,50,200,50) gives a 190×3 bar at (10,48.5) and 3×11 caps at (10,44.5) and
        // (197,44.5).
        bool waag = Math.Abs(y2 - y1) < 0.5;
        Canvas.SetLeft(_linie, waag ? x1 : x1 - 1.5);
        Canvas.SetTop(_linie, waag ? y1 - 1.5 : y1);
        _linie.Width = waag ? Math.Max(1, x2 - x1) : 3;
        _linie.Height = waag ? 3 : Math.Max(1, y2 - y1);
        if (waag) { Strich(_anfang, x1, y1 - 5.5, 3, 11); Strich(_ende, x2 - 3, y2 - 5.5, 3, 11); }
        else { Strich(_anfang, x1 - 5.5, y1, 11, 3); Strich(_ende, x2 - 5.5, y2 - 3, 11, 3); }
        _anfang.Visibility = _ende.Visibility = _linie.Visibility = Visibility.Visible;
    }

    private static void Strich(Rectangle teil, double x, double y, double w, double h)
    {
        Canvas.SetLeft(teil, x);
        Canvas.SetTop(teil, y);
        teil.Width = w;
        teil.Height = h;
    }

    private void Hinterlegen(Rect r)
    {
        // The highlight extends 4 px beyond the section area on each side.
        Canvas.SetLeft(_zielflaeche, r.Left - 4);
        Canvas.SetTop(_zielflaeche, r.Top - 4);
        _zielflaeche.Width = r.Width + 8;
        _zielflaeche.Height = r.Height + 8;
        _zielflaeche.Visibility = Visibility.Visible;
    }

    private void Verstecken()
    {
        // Clearing the target means a release now drops nothing; the preview stays visible.
        _wohin = null;
        _linie.Visibility = _anfang.Visibility = _ende.Visibility = _zielflaeche.Visibility = Visibility.Collapsed;
    }

    /// Platzregel: ein Platz auf Zeigerhoehe schlaegt alle anderen (der waagerechte Abstand
    /// entscheidet); sonst gewinnt der naechste, der senkrechte Abstand zaehlt dreifach.
    /// Breite Plaetze teilen sich oben/unten, schmale links/rechts.
    public static (int Idx, bool Nach)? Ziel(IReadOnlyList<(Rect R, bool Breit)> plaetze, Point zeiger)
    {
        // Pointer (100,50), places A (0,0,80,20) and B (110,60,50,20): neither spans y 50, so the
        // fallback scores A 20+30×3=110 and B 10+10×3=40. B wins; B is narrow and 100 is not right
        // of its middle 135, so the drop goes before it.
        if (plaetze.Count == 0) return null;
        int idx = -1; double best = double.MaxValue;
        for (int k = 0; k < plaetze.Count; k++)
        {
            var r = plaetze[k].R;
            if (zeiger.Y < r.Top || zeiger.Y > r.Bottom) continue;
            // Horizontal distance from the pointer to the place, 0 when the pointer is within its
            // width; on ties the earlier place wins.
            double x = Math.Max(0, Math.Max(r.Left - zeiger.X, zeiger.X - r.Right));
            if (x < best) { best = x; idx = k; }
        }
        if (idx < 0)
        {
            best = double.MaxValue;
            for (int k = 0; k < plaetze.Count; k++)
            {
                var r = plaetze[k].R;
                double x = Math.Max(0, Math.Max(r.Left - zeiger.X, zeiger.X - r.Right));
                double y = Math.Max(0, Math.Max(r.Top - zeiger.Y, zeiger.Y - r.Bottom));
                double d = x + y * 3;
                if (d < best) { best = d; idx = k; }
            }
        }
        var w = plaetze[idx].R;
        bool nach = plaetze[idx].Breit ? zeiger.Y > w.Top + w.Height / 2 : zeiger.X > w.Left + w.Width / 2;
        return (idx, nach);
    }

    /// Die Abschnittsregel: der senkrecht naechste Block gewinnt; ob davor oder danach,
    /// entscheidet die Zeigerhoehe gegen die Blockmitte.
    public static (int Idx, bool Nach)? AbschnittZiel(IReadOnlyList<Rect> bloecke, Point zeiger)
    {
        if (bloecke.Count == 0) return null;
        // Only vertical distance counts. With block (0,100,300,60) and pointer y 140 the distance
        // is 0, and 140 lies below the middle 130, so the drop goes after it.
        int idx = 0; double best = double.MaxValue;
        for (int k = 0; k < bloecke.Count; k++)
        {
            var r = bloecke[k];
            double d = Math.Max(0, Math.Max(r.Top - zeiger.Y, zeiger.Y - r.Bottom));
            if (d < best) { best = d; idx = k; }
        }
        var w = bloecke[idx];
        return (idx, zeiger.Y > w.Top + w.Height / 2);
    }
}
