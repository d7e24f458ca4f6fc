using System;

namespace DaldeTix.Dmx;

/// Where a lighting engine's frames go. One implementation per protocol; the
/// frame is 512 channel bytes and nothing else, so a new protocol is just a new
/// sink and the timing loop stays the same.
public interface IDmxSink : IDisposable
{
    /// One frame out, synchronously; the next frame is already due.
    void Send(ReadOnlySpan<byte> frame);

    /// Used when checking a show against the cues; by default a whole universe.
    int FrameLength(int usedChannels) => DmxUniverse.Channels;

    /// <summary>What it sends to, for the status line and the log.</summary>
    string Describe();

    /// <summary>
    /// Set when the output has a problem, for the status line; null when all
    /// is well.
    /// </summary>
    string? Problem => null;
}

/// Sends nothing. The default when the engine is off.
public sealed class NullDmxSink : IDmxSink
{
    /// <summary>
    /// Describe is what the status line shows while the engine is off.
    /// </summary>
    public string Describe() => "no output";
    /// <summary>
    /// Drops every frame; Problem keeps its default of null, so this sink never reports a fault.
    /// </summary>
    public void Send(ReadOnlySpan<byte> frame) { }
    public void Dispose() { }
}
