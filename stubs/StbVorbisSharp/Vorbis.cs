// A stand-in for StbVorbisSharp's Vorbis (that package is not served), not the real thing:
// only the members DaldeTix calls, decoding through NVorbis.
using NVorbis;

namespace StbVorbisSharp;

/// <summary>An Ogg Vorbis decoder over bytes in memory; each SubmitBuffer decodes the next block into SongBuffer.</summary>
public sealed class Vorbis : IDisposable
{
    private const int BlockFrames = 4096;
    private readonly VorbisReader _reader;
    private readonly float[] _floats;

    private Vorbis(byte[] data)
    {
        _reader = new VorbisReader(new MemoryStream(data, writable: false), closeOnDispose: true);
        SongBuffer = new short[BlockFrames * Channels];
        _floats = new float[SongBuffer.Length];
    }

    public static Vorbis FromMemory(byte[] data) => new(data);

    public int Channels => _reader.Channels;
    public int SampleRate => _reader.SampleRate;

    /// <summary>The decoder handle for the StbVorbis functions.</summary>
    public Vorbis StbVorbis => this;

    /// <summary>Interleaved 16-bit samples of the last decoded block.</summary>
    public short[] SongBuffer { get; }

    /// <summary>Frames (samples per channel) decoded by the last SubmitBuffer; 0 at the end.</summary>
    public int Decoded { get; private set; }

    internal VorbisReader Reader => _reader;

    public void Restart() => _reader.SamplePosition = 0;

    public void SubmitBuffer()
    {
        var read = _reader.ReadSamples(_floats, 0, _floats.Length);
        for (var i = 0; i < read; i++)
            SongBuffer[i] = (short)Math.Clamp((int)Math.Round(_floats[i] * 32767f), short.MinValue, short.MaxValue);
        Decoded = read / Channels;
    }

    public void Dispose() => _reader.Dispose();
}

/// <summary>The stb_vorbis functions DaldeTix calls on a decoder handle.</summary>
public static class StbVorbis
{
    public static uint stb_vorbis_stream_length_in_samples(Vorbis f) => (uint)Math.Max(0, f.Reader.TotalSamples);

    public static int stb_vorbis_seek(Vorbis f, uint sample_number)
    {
        f.Reader.SamplePosition = sample_number;
        return 1;
    }
}
