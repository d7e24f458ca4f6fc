using System.IO;
using System.Windows.Media.Imaging;
using QRCoder;

namespace DaldeTix.Services;

/// <summary>
/// Erzeugt einen QR-Code als <see cref="BitmapSource"/>. Die QRCoder-Bibliothek liefert ein PNG
/// als Bytes; daraus wird hier das Bild gebaut.
/// </summary>
public static class QrCodes
{
    public static BitmapSource? Make(string? text)
    {
        if (string.IsNullOrEmpty(text))
            return null;

        using var generator = new QRCodeGenerator();
        // Level M lets a reader recover roughly 15% damaged modules.
        using var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M);

        // Jedes Modul zehn Pixel, mit Ruhezone.
        var png = new PngByteQRCode(data).GetGraphic(pixelsPerModule: 10);

        var bild = new BitmapImage();
        using (var aus = new MemoryStream(png))
        {
            bild.BeginInit();
            bild.CacheOption = BitmapCacheOption.OnLoad;   // die Bytes sind nach Rückgabe weg
            bild.StreamSource = aus;
            bild.EndInit();
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it.
            bild.Freeze();
            return bild;
        }
    }
}
