using DaldeTix.Services;
using NAudio.Wave;

namespace DaldeTix.Tests.Sound;

// Tonleser comes linked from DaldeTix (see the project file): the WPF program itself builds for Windows only.
public class TonleserTests
{
    [Fact]
    public void A_5_1_wav_in_wave_format_extensible_plays_mixed_down_by_speaker()
    {
        var pfad = Path.Combine(Path.GetTempPath(), $"daldetix-{Guid.NewGuid():N}.wav");
        try
        {
            // Kanal k (FL, FR, FC, LFE, BL, BR) trägt (k + 1) / 10.
            using (var schreiber = new WaveFileWriter(pfad, new WaveFormatExtensible(48000, 16, 6)))
                for (var k = 0; k < 6; k++) schreiber.WriteSample((k + 1) / 10f);

            using var leser = Tonleser.Oeffnen(pfad);
            var maske = Assert.IsType<Tonleser.WavMitMaske>(leser).Maske;
            Assert.Equal(0x3F, maske);
            var stereo = Tonleser.AufFormat(leser.ToSampleProvider(), WaveFormat.CreateIeeeFloatWaveFormat(48000, 2), maske);
            var proben = new float[2];
            Assert.Equal(2, stereo.Read(proben, 0, 2));
            Assert.Equal(0.1 + 0.7071 * (0.3 + 0.5), proben[0], 3);
            Assert.Equal(0.2 + 0.7071 * (0.3 + 0.6), proben[1], 3);
        }
        finally { File.Delete(pfad); }
    }
}
