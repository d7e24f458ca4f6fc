using DaldeTix.Services;
using System.Globalization;
using System.Windows.Data;

namespace DaldeTix.Classes;

// Liefert die Art der Merkervariable, deren Bezeichnung im ersten Wert
// steht, als Text – oder einen leeren Text, wenn es sie nicht gibt.
public sealed class MerkerartConverter : IMultiValueConverter
{
    public object Convert(object[] werte, Type ziel, object mass, CultureInfo kultur)
    {
        // A missing or non-string first value counts as no name. A blank name skips the lookup and
        // yields an empty text.
        var bezeichnung = werte.Length > 0 ? werte[0] as string : null;
        var merker = string.IsNullOrWhiteSpace(bezeichnung)
            ? null
            : GameService.Current.Variables.Find(bezeichnung);

        return merker?.Type.ToString() ?? string.Empty;
    }

    public object[] ConvertBack(
        object wert, Type[] ziele, object mass, CultureInfo kultur)
        => throw new NotSupportedException();
}
