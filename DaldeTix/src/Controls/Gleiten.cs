using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DaldeTix.Controls;

/// <summary>Eine neue Stelle gleitet herein: ein kurzes Stück von rechts, dabei eingeblendet.</summary>
public static class Gleiten
{
    public static void Erscheinen(FrameworkElement stelle, double strecke)
    {
        var verschiebung = new TranslateTransform(strecke, 0);
        stelle.RenderTransform = verschiebung;
        var dauer = TimeSpan.FromMilliseconds(160);
        var weich = new QuadraticEase { EasingMode = EasingMode.EaseOut };
        verschiebung.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(strecke, 0, dauer) { EasingFunction = weich });
        stelle.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, dauer) { EasingFunction = weich });
    }
}
