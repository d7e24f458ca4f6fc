using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DaldeTix.Core.Game;

/// <summary>
/// Ein Feld des Zifferblatts: zeigt den Zustand eines Eingangs, Ausgangs
/// oder einer Variablen als Leuchte an. Der Eintrag gehoert zu einer Regel.
/// </summary>
public sealed class PanelItem
{
    /// <summary>Hoechste Zahl an Spalten.</summary>
    public const int MaxColumns = 6;

    /// <summary>ID der Regel, die dieser Eintrag zeigt.</summary>
    public string RuleId { get; set; } = string.Empty;

    /// <summary>Art des Eintrags.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public PanelItemKind Kind { get; set; }

    /// <summary>Name des Eingangs, Ausgangs oder der Variablen.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Die sichtbare Beschriftung. Leer zeigt den <see cref="Name"/>.</summary>
    public string Label { get; set; } = string.Empty;

    /// <summary>Farbe der Leuchte, wenn der Zustand gilt.</summary>
    public string Color { get; set; } = "Green";

    /// <summary>Symbol des Felds.</summary>
    public string Icon { get; set; } = string.Empty;

    /// <summary>Groesse der Leuchte.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorSize Size { get; set; } = IndicatorSize.Medium;

    /// <summary>Farbregeln nach Zustand.</summary>
    public System.Collections.Generic.List<Rules.ColorRule> ColorRules { get; set; } = new();

    /// <summary>Aus welchem Speicher der Zustand kommt.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorSource Source { get; set; }

    /// <summary>Wie viele Spalten das Feld breit ist, hoechstens <see cref="MaxColumns"/>.</summary>
    public int Columns { get; set; }

    /// <summary>Ob das Feld die verfuegbare Breite fuellt.</summary>
    public bool FillWidth { get; set; }

    /// <summary>Wie die Leuchte gezeichnet wird.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public IndicatorLook Look { get; set; }

    /// <summary>Wo die Beschriftung des Felds steht.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public CaptionPosition Caption { get; set; }

    /// <summary>Ob die Leuchte innen gezeichnet wird.</summary>
    public bool Inside { get; set; }

    /// <summary>Farben, aus denen eine Leuchte gewaehlt werden kann.</summary>
    public static IReadOnlyList<string> IndicatorColors { get; } =
        new[] { "Green", "Red", "Yellow", "Orange", "Blue", "Purple", "White", "Grey" };

    /// <summary>
    /// Beschriftung des Felds; ohne Beschriftung der Name.
    /// </summary>
    [JsonIgnore]
    public string LabelOrName => !string.IsNullOrWhiteSpace(Label)
        ? Label.Trim()
        : Name;

    /// <summary>Ob die Leuchte brennt — je nach Quelle aus Eingang, Ausgang oder Variable.</summary>
    public bool IsLit(Rules.GameState state)
        => Source switch
        {
            IndicatorSource.Input => state.GetInput(Name),
            IndicatorSource.Output => state.GetOutput(Name),
            IndicatorSource.Marker => state.Variables.GetBool(Name),
            _ => false,
        };
}
