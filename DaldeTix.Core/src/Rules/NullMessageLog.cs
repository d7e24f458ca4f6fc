/*
 * Message log that discards every write, shared through a single static instance.
 */
namespace DaldeTix.Core.Rules;

public sealed class NullMessageLog : IMessageLog
{
    public static readonly NullMessageLog Instance = new();
    public void Write(string message) { }
}
