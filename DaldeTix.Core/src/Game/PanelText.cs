using System;

namespace DaldeTix.Core.Game;

/// <summary>
/// Textumbruch fuer das Zifferblatt.
/// </summary>
public static class PanelText
{
    /// <summary>
    /// Standardbreite einer Zeile in Zeichen.
    /// </summary>
    public const int MaxLineLength = 38;

    /// <summary>
    /// Bricht den Text nach hoechstens <paramref name="max"/> Zeichen um. Nur an Leerzeichen,
    /// niemals mitten im Wort.
    /// </summary>
    public static string Wrap(string? text, int max = MaxLineLength)
    {
        if (string.IsNullOrWhiteSpace(text)) return string.Empty;

        var zeilen = new System.Collections.Generic.List<string>();
        var akt = string.Empty;
        // Splits at spaces only; runs of spaces collapse, while tabs and newlines stay inside
        // words.
        foreach (var wort in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // A word longer than max gets its own line, so lines can exceed max.
            if (akt.Length == 0) akt = wort;
            else if (akt.Length + 1 + wort.Length <= max) akt += " " + wort;
            else { zeilen.Add(akt); akt = wort; }
        }
        zeilen.Add(akt);
        return string.Join("\n", zeilen);
    }
}
