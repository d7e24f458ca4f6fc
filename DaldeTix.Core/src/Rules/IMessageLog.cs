namespace DaldeTix.Core.Rules;

/// <summary>
/// Das Ausgabefenster für Mitteilungen.
/// </summary>
public interface IMessageLog
{
    /// <summary>
    /// One call per message written to the output window.
    /// </summary>
    void Write(string message);
}
