namespace DaldeTix.Core;

/// <summary>
/// Ein Protokoll für Meldungen.
/// </summary>
public interface IMessageLog
{
    void Write(string message);
}

/// <summary>Ein Protokoll, das nichts schreibt.</summary>
public sealed class NullMessageLog : IMessageLog
{
    /// <summary>
    /// It holds no state, so one shared instance serves every caller.
    /// </summary>
    public static readonly NullMessageLog Instance = new();

    public void Write(string message)
    {
    }
}
