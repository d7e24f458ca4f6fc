using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace DaldeTix.Classes;

// Hält die Auswahl einer ComboBox mit Texteinträgen im Einklang mit dem
// gebundenen Wort – auch wenn die Einträge erst nachträglich kommen.
public static class Optionswahl
{
    public static readonly DependencyProperty WertProperty
        = DependencyProperty.RegisterAttached("Wert", typeof(string),
            typeof(Optionswahl),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                WertGeaendert));

    public static string GetWert(DependencyObject feld)
        => (string)feld.GetValue(WertProperty);

    public static void SetWert(DependencyObject feld, string wert)
        => feld.SetValue(WertProperty, wert);

    // Merkt, ob die Ereignisse der ComboBox schon abonniert sind.
    private static readonly DependencyProperty EingerichtetProperty
        = DependencyProperty.RegisterAttached("Eingerichtet", typeof(bool),
            typeof(Optionswahl), new PropertyMetadata(false));

    /// <summary>
    /// This per-thread flag is set while the code changes SelectedItem itself. The resulting
    /// SelectionChanged then does not write back into the bound word.
    /// </summary>
    [ThreadStatic]
    private static bool _stellt;

    private static void WertGeaendert(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ComboBox feld)
            return;

        // Subscribes only once per ComboBox. The flag is stored on the control itself.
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

    private static void Zeigen(ComboBox feld)
    {
        var wert = GetWert(feld);
        // If no entry matches, this gives null, which clears the selection.
        var eintrag = feld.Items.OfType<string>().FirstOrDefault(o => o == wert);
        if (Equals(feld.SelectedItem, eintrag))
            return;

        _stellt = true;
        try { feld.SelectedItem = eintrag; }
        finally { _stellt = false; }
    }

    private static void Gewaehlt(ComboBox feld)
    {
        // A cleared selection or a non-string item never overwrites the bound word.
        // SetCurrentValue leaves an existing binding in place.
        if (!_stellt && feld.SelectedItem is string wert && wert != GetWert(feld))
            feld.SetCurrentValue(WertProperty, wert);
    }
}
