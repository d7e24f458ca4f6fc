using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DaldeTix.Core.Game;

/// <summary>
/// Hebt gespeicherte Daten in die heutige Form: das Feld <c>SectionName</c> wird zu
/// <c>ChapterName</c>, <c>Sections</c> zu <c>Chapters</c>, alte Namen der festen
/// Kapitel werden zu <see cref="Chapter.PrologName"/> bzw. <see cref="Chapter.AlwaysName"/>,
/// und Standardnamen <c>Section n</c> werden zu <c>Chapter n</c>.
/// </summary>
public static class LogicMigration
{
    private const string AltesFeld = "SectionName";
    private const string NeuesFeld = "ChapterName";

    /// <summary>Alte Namen der festen Kapitel und ihr heutiger Name.</summary>
    private static readonly (string alt, string neu)[] Namen =
    {
        ("Pre-Section", "Prolog"),
        ("Pre-Chapter", "Prolog"),
        ("Show", "Global"),
        ("Immer", "Global"),
    };

    /// <summary>Standardname eines Kapitels in alter Form: <c>Section n</c>.</summary>
    private static readonly System.Text.RegularExpressions.Regex Standardname =
        new(@"^Section (\d+)$", System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>Gibt den Inhalt unveraendert zurueck, wenn er nichts Altes enthaelt.</summary>
    public static string Upgrade(string json)
    {
        // Null, empty or blank input is returned as is.
        if (string.IsNullOrWhiteSpace(json)) return json;

        JToken wurzel;
        try { wurzel = JToken.Parse(json); }
        catch (Exception) { return json; } // unlesbar — unveraendert lassen

        // Without changes the original text comes back untouched, not reformatted.
        if (!Walk(wurzel)) return json;
        return wurzel.ToString(Newtonsoft.Json.Formatting.Indented);
    }

    /// <returns>ob in diesem Baum etwas ersetzt wurde.</returns>
    private static bool Walk(JToken token)
    {
        var geaendert = false;

        if (token is JObject obj)
        {
            // The match is ordinal, so only this exact casing is renamed; if both fields exist,
            // the old one stays.
            if (obj.Property(AltesFeld, StringComparison.Ordinal) is { } alt
                && obj.Property(NeuesFeld, StringComparison.Ordinal) is null)
            {
                // Replace keeps the property at its position in the object.
                alt.Replace(new JProperty(NeuesFeld, alt.Value));
                geaendert = true;
            }

            // Die Kapitelliste hiess frueher "Sections".
            if (obj.Property("Sections", StringComparison.Ordinal) is { } alteListe
                && obj.Property("Chapters", StringComparison.Ordinal) is null)
            {
                alteListe.Replace(new JProperty("Chapters", alteListe.Value));
                geaendert = true;
            }

            // This runs after the renames, so the values under the new names are walked too.
            foreach (var prop in obj.Properties().ToList())
                geaendert |= Walk(prop.Value);
        }
        else if (token is JArray arr)
            foreach (var kind in arr)
                geaendert |= Walk(kind);
        else if (token is JValue { Type: JTokenType.String } val
                 && val.Value<string>() is { } wert)
        {
            // This applies to every string value in the document, whatever field holds it, and
            // only on an exact, case-sensitive match.
            foreach (var (alt, neu) in Namen)
                if (string.Equals(wert, alt, StringComparison.Ordinal))
                {
                    val.Value = neu;
                    return true;
                }

            // Standardname "Section 2" wird "Chapter 2"; andere Werte bleiben unberuehrt.
            if (wert is not null && Standardname.Match(wert) is { Success: true } m)
            {
                // For example, "Section 12" becomes "Chapter 12", while "section 2" or "Section
                // 2a" stay as they are.
                val.Value = "Chapter " + m.Groups[1].Value;
                geaendert = true;
            }
        }

        return geaendert;
    }
}
