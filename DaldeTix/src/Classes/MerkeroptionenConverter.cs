using DaldeTix.Core.Rules;
using DaldeTix.Services;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace DaldeTix.Classes;

// Liefert die Optionen einer Aufzählungs-Merkervariable, deren Bezeichnung
// im ersten Wert steht; für andere Arten eine leere Liste.
public sealed class MerkeroptionenConverter : IMultiValueConverter
{
    // Merkt je Variable das zuletzt gelieferte Feld, damit gleiche Optionen
    // dieselbe Instanz bleiben.
    private static readonly ConditionalWeakTable<VariableDefinition, string[][]> Zuletzt = new();

    public object Convert(object[] werte, Type ziel, object mass, CultureInfo kultur)
    {
        var bezeichnung = werte.Length > 0 ? werte[0] as string : null;
        var merker = string.IsNullOrWhiteSpace(bezeichnung)
            ? null
            : GameService.Current.Variables.Find(bezeichnung);

        if (merker is null || merker.Type != VariableType.Option)
            return Array.Empty<string>();

        // The one-slot array is a changeable box per variable. Entries go away with the variable,
        // because the table holds its keys weakly.
        var fach = Zuletzt.GetValue(merker, _ => new string[1][]);
        // A new copy is made only when the options differ. Unchanged options return the very same
        // array instance to the binding.
        if (fach[0] is null ||
            !fach[0].SequenceEqual(merker.Options))
            fach[0] = merker.Options.ToArray();

        return fach[0];
    }

    public object[] ConvertBack(
        object wert, Type[] ziele, object mass, CultureInfo kultur)
        => throw new NotSupportedException();
}
