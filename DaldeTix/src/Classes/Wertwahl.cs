using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace DaldeTix.Classes;

// Hält die Auswahl einer ComboBox, deren Einträge eine Eigenschaft "Value"
// tragen, im Einklang mit dem gebundenen Wert – auch wenn die Einträge
// erst nachträglich kommen.
public static class Wertwahl
{
    public static readonly DependencyProperty WertProperty
        = DependencyProperty.RegisterAttached("Wert", typeof(object),
            typeof(Wertwahl),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                WertGeaendert));

    public static object GetWert(DependencyObject feld) => feld.GetValue(WertProperty);

    public static void SetWert(DependencyObject feld, object wert)
        => feld.SetValue(WertProperty, wert);

    // Merkt, ob die Ereignisse der ComboBox schon abonniert sind.
    private static readonly DependencyProperty EingerichtetProperty
        = DependencyProperty.RegisterAttached("Eingerichtet", typeof(bool),
            typeof(Wertwahl), new PropertyMetadata(false));

    [ThreadStatic]
    private static bool _stellt;

    private static void WertGeaendert(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ComboBox feld)
            return;

        if (!(bool)feld.GetValue(EingerichtetProperty))
        {
            feld.SetValue(EingerichtetProperty, true);

            // Kommen die Einträge erst nach dem Wert, wird die Auswahl
            // beim Ändern der Items nachgezogen
            ((INotifyCollectionChanged)feld.Items).CollectionChanged +=
                (_, _) => Zeigen(feld);
            feld.SelectionChanged += (_, _) => Gewaehlt(feld);
        }

        Zeigen(feld);
    }

    /// <summary>
    /// Reads a public property named "Value" by reflection. A null entry, or one without that
    /// property, yields null.
    /// </summary>
    private static object WertVon(object eintrag)
        => eintrag?.GetType().GetProperty("Value")?.GetValue(eintrag);

    private static void Zeigen(ComboBox feld)
    {
        var wert = GetWert(feld);
        // Equals also matches boxed values of equal content, so a bound 3 finds an entry whose
        // Value is 3. The first match wins.
        var eintrag = feld.Items.Cast<object>().FirstOrDefault(o => Equals(WertVon(o), wert));
        // Skips the assignment when this very entry instance is already selected.
        if (ReferenceEquals(feld.SelectedItem, eintrag))
            return;

        _stellt = true;
        try { feld.SelectedItem = eintrag; }
        finally { _stellt = false; }
    }

    private static void Gewaehlt(ComboBox feld)
    {
        // Ignored while the code sets the selection itself or when the selection is cleared.
        // Clearing therefore never erases the bound value.
        if (_stellt || feld.SelectedItem is null) return;

        var wert = WertVon(feld.SelectedItem);
        // An entry whose Value is null never writes back.
        if (wert is not null && !Equals(wert, GetWert(feld)))
            feld.SetCurrentValue(WertProperty, wert);
    }
}
