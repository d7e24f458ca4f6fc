namespace DaldeTix.Core.Game;

/// <summary>Wo die Beschriftung einer Anzeige steht.</summary>
public enum CaptionPosition
{
    /// <summary>
    /// Values follow declaration order, so Right is 0 and the default.
    /// </summary>
    Right,
    Left,
    Above,
    Below,
    None,
}

/// <summary>Die Form einer Anzeige.</summary>
public enum IndicatorLook
{
    Tile,
    Round,
    Square,
}

/// <summary>Die Größe einer Anzeige.</summary>
public enum IndicatorSize
{
    Small,
    Medium,
    Large,
}

/// <summary>Woher eine Anzeige ihren Zustand nimmt.</summary>
public enum IndicatorSource
{
    Input,
    Output,
    Marker,
    Text,
}

/// <summary>Die Art eines Stücks auf dem Panel.</summary>
public enum PanelItemKind
{
    /// <summary>
    /// Button is 0 and therefore the default kind.
    /// </summary>
    Button,
    Indicator,
    Label,
    Space,
    Marker,
}
