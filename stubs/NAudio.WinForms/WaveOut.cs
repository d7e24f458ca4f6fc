// A stand-in for NAudio.WinForms' WaveOut (that package is not served), not the real thing:
// only the device list DaldeTix reads, handed on to NAudio.WinMM's winmm calls.
using System.Runtime.InteropServices;

namespace NAudio.Wave;

public static class WaveOut
{
    /// <summary>Number of WaveOut devices on this computer.</summary>
    public static int DeviceCount => WaveInterop.waveOutGetNumDevs();

    /// <summary>Capabilities (name, channels) of one WaveOut device.</summary>
    public static WaveOutCapabilities GetCapabilities(int devNumber)
    {
        var caps = new WaveOutCapabilities();
        MmException.Try(WaveInterop.waveOutGetDevCaps((IntPtr)devNumber, out caps, Marshal.SizeOf(caps)), "waveOutGetDevCaps");
        return caps;
    }
}
