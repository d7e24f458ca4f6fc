using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace DaldeTix.Core.Game;

/// <summary>
/// Holt ein altes Logik-Abbild auf den neuen Begriff „Kapitel“.
///
/// Im alten Abbild hieß ein Kapitel „Section“ und die Vorbereitung „Pre-Section“ –
/// ersetzt werden nur die alten Feld- und Wertnamen; enthält die Datei nichts Altes,
/// bleibt sie unverändert.
/// </summary>
public static class LogicMigration
{
    private const string AltesFeld = "SectionName";
    private const string NeuesFeld = "ChapterName";

    /// <summary>
    /// Empty or unparsable input is returned unchanged, as is JSON that contains no old names.
    /// </summary>
    public static string Upgrade(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return json;

        JToken token;
        try
        {
            token = JToken.Parse(json);
        }
        catch (Exception)
        {
            return json;
        }

        // Only re-serializes when something changed, so current files keep their formatting.
        if (!Walk(token))
            return json;   // nichts zu tun – die Abbilder nicht anfassen

        return token.ToString(Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>„Pre-Section“/„Show“ werden zu Prolog/Global – wie sie jetzt heißen.</summary>
    private static readonly (string Alt, string Neu)[] Namen =
    [
        ("Pre-Section", "Prolog"),
        ("Pre-Chapter", "Prolog"),
        ("Show", "Global"),
        ("Immer", "Global"),
    ];

    /// <summary>
    /// „Section n“ ist der alte Standardname eines Kapitels; er wird zu „Chapter n“.
    /// </summary>
    private static readonly Regex Standardname = new("^Section (\\d+)$", RegexOptions.Compiled);

    private static bool Walk(JToken token)
    {
        var geaendert = false;

        switch (token)
        {
            case JObject obj:
                // Sektionen heißen Kapitel – im Wert, in der Liste und im Schlüssel
                if (obj.Property(AltesFeld) is { } und && obj.Property(NeuesFeld) is null)
                {
                    und.Replace(new JProperty(NeuesFeld, und.Value));
                    geaendert = true;
                }
                if (obj.Property("Sections") is { } liste && obj.Property("Chapters") is null)
                {
                    liste.Replace(new JProperty("Chapters", liste.Value));
                    geaendert = true;
                }
                // Copied with ToList because renaming replaces properties while iterating.
                foreach (var prop in obj.Properties().ToList())
                    geaendert |= Walk(prop.Value);
                break;

            case JArray arr:
                foreach (var item in arr)
                    geaendert |= Walk(item);
                break;

            case JValue { Type: JTokenType.String } val:
                var text = val.Value<string>() ?? "";

                // Exact, case-sensitive match on the whole string, so "Show" changes but "show"
                // and "Show 1" do not.
                foreach (var (alt, neu) in Namen)
                    if (string.Equals(text, alt, StringComparison.Ordinal))
                    {
                        val.Value = neu;
                        geaendert = true;
                        return true;
                    }

                // Only whole default names like "Section 3" change; "Section 3b" stays as it is.
                if (text is not null && Standardname.Match(text) is { Success: true } m)
                {
                    val.Value = "Chapter " + m.Groups[1].Value;
                    geaendert = true;
                }
                break;
        }

        return geaendert;
    }
}
