namespace DaldeTix.Core.Game;

/// <summary>
/// Where an item's caption sits; None shows no caption.
/// </summary>
public enum CaptionPosition { Right, Left, Above, Below, None }

public enum IndicatorLook { Tile, Round, Square }

public enum IndicatorSize { Small, Medium, Large }

public enum IndicatorSource { Input, Output, Marker, Text }

public enum PanelItemKind { Button, Indicator, Label, Space }
