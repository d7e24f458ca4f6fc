using System.Collections.Generic;
using DaldeTix.Core.Rules;

namespace DaldeTix.Core.Game;

/// <summary>
/// Die Felder des Zifferblatts fuer ein Chapter.
/// </summary>
public sealed class ChapterPanel
{
    /// <summary>
    /// Ob die Tafel schon vor dem Start offen steht; ohne Wert gilt die Vorgabe.
    /// </summary>
    public bool? OpenBeforeStart { get; set; }

    /// <summary>Name des Chapters.</summary>
    public string ChapterName { get; set; } = string.Empty;

    /// <summary>Felder der Tafel, in ihrer Reihenfolge.</summary>
    public List<PanelItem> Items { get; set; } = new();
}

/// <summary>Ein Tafelfeld paarweise mit der Regel, die es anspricht.</summary>
public sealed record PanelEntry(PanelItem Item, Rule Rule);
