using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeTix.Classes;

/// <summary>
/// Enter in einem einzeiligen Textfeld übernimmt den Text sofort - sonst erst, wenn das Feld den
/// Fokus verliert. Gilt für jedes Textfeld des Programms.
/// </summary>
public static class EnterBestaetigt
{
    public static void Einrichten() =>
        EventManager.RegisterClassHandler(typeof(TextBox), UIElement.KeyDownEvent, new KeyEventHandler(Gedrueckt));

    private static void Gedrueckt(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && sender is TextBox { AcceptsReturn: false } feld)
            feld.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
    }
}
