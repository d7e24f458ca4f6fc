using System;
using System.Collections.Generic;
using DaldeTix.Core.Rules;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DaldeTix.Core.Game;

/// <summary>
/// Ein Eintrag am Spielleiter-Panel.
/// </summary>
public sealed class PanelItem
{
    /// <summary>Höchstens so viele Spalten nebeneinander.</summary>
    public const int MaxColumns = 6;

    /// <summary>Der Regelname, wenn es ein Eintrag für eine Regel ist.</summary>
    public string RuleId { get; set; } = string.Empty;

    /// <summary>
    /// Der Name des Eintrags (Eingang-, Ausgang oder Marken-Name).
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Was für ein Eintrag es ist.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public PanelItemKind Kind { get; set; }

    /// <summary>Beschriftung; fehlt sie, gilt der Name.</summary>
    public string Label { get; set; } = string.Empty;
    /// <summary>
    /// Display only, not saved.
    /// </summary>
    [JsonIgnore]
    public string LabelOrName =>
        string.IsNullOrWhiteSpace(Label) ? Name : Label.Trim();

    /// <summary>Farbe und Symbol.</summary>
    public string Color { get; set; } = "Green";
    public string Icon { get; set; } = string.Empty;

    /// <summary>Bedingte Farben.</summary>
    public List<ColorRule> ColorRules { get; set; } = new();

    // Die wählbaren Grundfarben der Anzeigen.
    public static IReadOnlyList<string> IndicatorColors { get; } =
        ["Green", "Red", "Yellow", "Orange", "Blue", "Purple", "White", "Grey"];

    // Woher die Anzeige ihren Zustand liest.
    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorSource Source { get; set; }

    /// <summary>Wie groß der Eintrag ist.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorSize Size { get; set; } = IndicatorSize.Medium;

    /// <summary>Ob die Anzeige leuchtet.</summary>
    public bool IsLit(GameState state) => Source switch
    {
        IndicatorSource.Input => state.GetInput(Name),
        IndicatorSource.Output => state.GetOutput(Name),
        IndicatorSource.Marker => state.Variables.GetBool(Name),
        _ => false,
    };

    /// <summary>Wie viele Einträge nebeneinander stehen – höchstens <see cref="MaxColumns"/>.</summary>
    public int Columns { get; set; }

    public bool FillWidth { get; set; }

    public bool Inside { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorLook Look { get; set; }

    /// <summary>Wo die Beschriftung sitzt.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public CaptionPosition Caption { get; set; }
}

/// <summary>
/// Bricht Text an Leerzeichen in Zeilen von höchstens <c>max</c> Zeichen um;
/// längere Wörter bleiben ganz.
/// </summary>
public static class PanelText
{
    public const int MaxLineLength = 38;

    public static string Wrap(string? text, int max = MaxLineLength)
    {
        if (string.IsNullOrWhiteSpace(text))
            return string.Empty;

        var zeilen = new List<string>();
        var aktuell = string.Empty;

        // Repeated spaces collapse; an over-long word takes a line of its own.
        foreach (var wort in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (aktuell.Length == 0)
                aktuell = wort;
            else if (aktuell.Length + 1 + wort.Length <= max)
                aktuell += " " + wort;
            else
            {
                zeilen.Add(aktuell);
                aktuell = wort;
            }
        }

        // The last line is always added; the text is non-blank, so it is never empty.
        zeilen.Add(aktuell);
        return string.Join("\n", zeilen);
    }
}

/// <summary>
/// Die Panel-Einträge eines Kapitels.
/// </summary>
public sealed class ChapterPanel
{
    /// <summary>
    /// Null means no choice was made, which differs from false.
    /// </summary>
    public bool? OpenBeforeStart { get; set; }
    public string ChapterName { get; set; } = string.Empty;
    public List<PanelItem> Items { get; set; } = new();
}
