namespace DaldeTix.Core.Rules;

/// <summary>
/// Die Bühnendisplays — Seiten, Videos und Bilder, schwarzschalten.
/// </summary>
public interface IDisplayController
{
    /// <summary>
    /// Every display action goes through this call, one command each.
    /// </summary>
    void Send(DisplayCommand command);
}
