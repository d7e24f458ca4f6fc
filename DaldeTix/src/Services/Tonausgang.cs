using System.Runtime.InteropServices;
using NAudio.Wave;

namespace DaldeTix.Services;

/// <summary>Die Kanalmaske eines Tonausgangs: welche Lautsprecher seine Kanäle sind.</summary>
public static class Tonausgang
{
    /// <summary>Die Maske aus einem WAVE_FORMAT_EXTENSIBLE-Format; null bei einem einfachen Format.</summary>
    public static int? Maske(WaveFormat format)
    {
        if (format.Encoding != WaveFormatEncoding.Extensible) return null;
        // WAVEFORMATEXTENSIBLE: nach den 18 Bytes WAVEFORMATEX und wValidBitsPerSample folgt dwChannelMask.
        var zeiger = WaveFormat.MarshalToPtr(format);
        try { return Marshal.ReadInt32(zeiger, 20); }
        finally { Marshal.FreeHGlobal(zeiger); }
    }

    /// <summary>Die übliche Maske für eine Kanalzahl (Mono, Stereo, 3.0, Quadro, 5.0, 5.1, 6.1, 7.1).</summary>
    public static int Ueblich(int kanaele) => kanaele switch
    {
        1 => 0x4,
        2 => 0x3,
        3 => 0x7,
        4 => 0x33,
        5 => 0x37,
        6 => 0x3F,
        7 => 0x70F,
        8 => 0x63F,
        _ => kanaele >= 31 ? -1 : (1 << kanaele) - 1,
    };
}
