using System.Globalization;
using System.Windows.Data;
using CoreVariableDefinition = DaldeTix.Core.Rules.VariableDefinition;

namespace DaldeTix.Classes;

// Wandelt einen gespeicherten Text in einen Wahrheitswert und zurück
// in die Schreibart "ON"/"OFF".
public sealed class AnAusTextConverter : IValueConverter
{
    /// <summary>
    /// A value that is not a string reaches IsTruthy as null.
    /// </summary>
    public object Convert(
        object wert, Type ziel, object mass, CultureInfo kultur)
        => CoreVariableDefinition.IsTruthy(wert as string);

    /// <summary>
    /// Anything other than a true bool, null included, is stored as "OFF".
    /// </summary>
    public object ConvertBack(
        object wert, Type ziel, object mass, CultureInfo kultur)
        => wert is bool an && an ? "ON" : "OFF";
}
