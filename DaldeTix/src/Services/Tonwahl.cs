using System.IO;
using System.Text.Json;
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace DaldeTix.Services;

/// <summary>Eine Tonausgabe des Rechners: Kennung, Name, Kanalzahl, Kanalmaske und ob sie der Standardausgang ist.</summary>
public sealed record Tongeraet(string Id, string Name, int Kanaele, int Maske, bool IstStandard);

/// <summary>Was Gerätewahl und Einstellung taugen – gerechnet aus den vorhandenen Geräten.
/// <para>
/// <see cref="Kanaele"/> ist die Aufstellung, in der das Gerät in Windows läuft.
/// </para>
/// </summary>
public sealed record Tonlage(bool InOrdnung, string Geraet, int Kanaele, string Meldung);

/// <summary>Der Tonbereich der Einstellungen: welches Gerät und in welcher Aufstellung. Ohne Kennung
/// spielt Windows auf seinem Standardausgang.</summary>
public sealed class Toneinstellung
{
    /// <summary>Die erwartete Kanalzahl des Ausgangs; <c>0</c> = keine Erwartung.</summary>
    public int ExpectedChannels { get; set; }

    /// <summary>WASAPI-Kennung; leer, solange kein Gerät gewählt ist.</summary>
    public string DeviceId { get; set; } = string.Empty;

    /// <summary>Nur für die Anzeige und als Ersatz, falls die Kennung nicht mehr passt.</summary>
    public string DeviceName { get; set; } = string.Empty;
}

/// <summary>Die Tonwahl: Geräte entdecken, das gewählte finden und die Lage des Tonausgangs halten.</summary>
/// <remarks>Gerechnet über WASAPI (NAudio). <see cref="Lage"/> rechnet die Lage aus der Wahl und den
/// angeschlossenen Geräten, <see cref="AktuelleLage"/> hält sie im Takt aktuell.</remarks>
public static class Tonwahl
{
    /// <summary>Ersatzquelle für <see cref="Geraete"/>, etwa in Tests.</summary>
    internal static Func<IReadOnlyList<Tongeraet>>? Geraetequelle { get; set; }

    public static string Datei => Path.Combine(AppPaths.BaseFolder, "Audio.json");

    private static readonly object Sperre = new();
    private static Toneinstellung? _geladen;

    /// <summary>
    /// Loaded on first access and kept until Speichern replaces it or Vergessen drops it.
    /// </summary>
    public static Toneinstellung Einstellung { get { lock (Sperre) return _geladen ??= Laden(); } }

    private static Toneinstellung Laden()
    {
        try
        {
            // A file holding JSON null also yields defaults. Exceptions other than I/O, JSON or
            // access errors propagate.
            if (File.Exists(Datei))
                return JsonSerializer.Deserialize<Toneinstellung>(File.ReadAllText(Datei)) ?? new();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException) { }
        return new();   // weg oder unlesbar – Standardeinstellung
    }

    public static void Speichern(Toneinstellung einstellung)
    {
        // The cache is replaced before writing, so if writing throws, the new setting still
        // applies in memory.
        lock (Sperre) _geladen = einstellung;
        File.WriteAllText(Datei, JsonSerializer.Serialize(einstellung, new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>Die geladene Einstellung verwerfen; der nächste Zugriff liest die Datei neu.</summary>
    internal static void Vergessen() { lock (Sperre) _geladen = null; }

    /// <summary>Die aktiven Ausgabegeräte über WASAPI.</summary>
    public static IReadOnlyList<Tongeraet> Geraete()
    {
        // A set test source replaces WASAPI entirely.
        if (Geraetequelle is not null) return Geraetequelle();
        try
        {
            using var enumerator = new MMDeviceEnumerator();
            // null when there is no default output; then no device is marked as standard. The
            // default device is disposed once its ID has been read.
            using var vorgabe = enumerator.HasDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia)
                ? enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia)
                : null;
            string? standard = vorgabe?.ID;
            var liste = new List<Tongeraet>();
            foreach (MMDevice geraet in enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
            {
                // Each device is disposed once its format has been read.
                using (geraet)
                {
                    try
                    {
                        WaveFormat format = geraet.AudioClient.MixFormat;
                        // When Tonausgang.Maske yields null, Tonausgang.Ueblich for the channel
                        // count stands in.
                        liste.Add(new Tongeraet(geraet.ID, geraet.FriendlyName, format.Channels, Tonausgang.Maske(format) ?? Tonausgang.Ueblich(format.Channels), geraet.ID == standard));
                    }
                    catch (Exception) { /* ein kaputtes Gerät bleibt außen vor */ }
                }
            }
            return liste;
        }
        catch (Exception) { return Array.Empty<Tongeraet>(); }
    }

    /// <summary>Das gewählte Gerät: zuerst nach Kennung, dann nach Name. Ohne Wahl der Standardausgang.</summary>
    public static Tongeraet? Gewaehlt(Toneinstellung einstellung, IReadOnlyList<Tongeraet> geraete)
        => string.IsNullOrEmpty(einstellung.DeviceId)
            ? geraete.FirstOrDefault(g => g.IstStandard)
            : geraete.FirstOrDefault(g => g.Id == einstellung.DeviceId)
                ?? geraete.FirstOrDefault(g => string.Equals(g.Name, einstellung.DeviceName, StringComparison.OrdinalIgnoreCase));

    /// <summary>Die <c>deviceNumber</c> für <c>WaveOut</c>, die auf dieses Gerät zeigt; -1, wenn keine passt.
    /// Verglichen wird der Anfang des Gerätenamens mit dem <c>ProductName</c> von <c>WaveOut.GetCapabilities</c>.</summary>
    public static int Nummer(Tongeraet? geraet)
    {
        if (geraet is null) return -1;
        try
        {
            // Prefix match because WaveOut product names are capped at 31 characters. The first
            // match wins, so devices sharing a prefix resolve to the lower number.
            for (int n = 0; n < WaveOut.DeviceCount; n++)
            {
                string produkt = WaveOut.GetCapabilities(n).ProductName;
                if (!string.IsNullOrEmpty(produkt) && geraet.Name.StartsWith(produkt, StringComparison.OrdinalIgnoreCase)) return n;
            }
        }
        catch (Exception) { /* kein WaveOut verfügbar – Standardausgang */ }
        // -1 makes WaveOut play on the system default device.
        return -1;
    }

    /// <summary>Die Lage des Tonausgangs: fehlt das Gerät, hat es zu wenige Kanäle, oder spielt DaldeTix in
    /// weniger Kanälen als erwartet, ist sie nicht <see cref="Tonlage.InOrdnung"/>.</summary>
    public static Tonlage Lage(Toneinstellung einstellung, IReadOnlyList<Tongeraet> geraete, int laeuftMit = 0)
    {
        Tongeraet? geraet = Gewaehlt(einstellung, geraete);
        int erwartet = einstellung.ExpectedChannels;
        if (geraet is null)
        {
            // With a stored ID, a missing device reports the stored name. Without an ID, not even
            // a default output was found.
            if (!string.IsNullOrEmpty(einstellung.DeviceId))
                return new(false, einstellung.DeviceName, 0,
                    "Audio device \"" + einstellung.DeviceName + "\" not found - is it plugged in?");
            return new(false, "none", 0, "No audio device found.");
        }
        // Checks run in order: device missing, too few channels on the device, playing in fewer
        // channels than expected. ExpectedChannels 0 skips both channel checks, and laeuftMit 0
        // skips the last. E.g. expected 6 on a 2-channel device gives "set to stereo in Windows,
        // expected 5.1".
        if (erwartet > 0 && geraet.Kanaele < erwartet)
            return new(false, geraet.Name, geraet.Kanaele,
                $"\"{geraet.Name}\" is set to {Aufstellung(geraet.Kanaele)} in Windows, expected {Aufstellung(erwartet)}.");
        if (erwartet > 0 && laeuftMit > 0 && laeuftMit < erwartet)
            return new(false, geraet.Name, geraet.Kanaele,
                $"DaldeTix is playing in {Aufstellung(laeuftMit)}. Apply the audio settings to use {Aufstellung(erwartet)}.");
        return new(true, geraet.Name, geraet.Kanaele, string.Empty);
    }

    /// <summary>Die Kanalzahl, in der DaldeTix gerade spielt; <c>0</c> = unbekannt.</summary>
    internal static int LaeuftMit { get; set; }

    /// <summary>Die zuletzt übernommene Aufstellung als <c>(Gerät, Kanäle)</c>.</summary>
    internal static (string Geraet, int Kanaele)? Uebernommen { get; set; }

    /// <summary>Ob die geänderte Einstellung noch aussteht: das übernommene Gerät oder seine Kanalzahl weicht von der Wahl ab.</summary>
    public static bool StehtAus(Toneinstellung einstellung, IReadOnlyList<Tongeraet> geraete)
        => Uebernommen is { } uebernommen
           && (uebernommen.Geraet != (einstellung.DeviceId ?? string.Empty) || Gewaehlt(einstellung, geraete) is { } wahl && uebernommen.Kanaele != Spielkanaele(wahl));

    /// <summary>Mit wie vielen Kanälen auf dem gewählten Gerät gespielt wird: seine bis 7.1, sonst Stereo.</summary>
    internal static int Spielkanaele(Tongeraet? wahl) => wahl is { Kanaele: > 2 and <= 8 } ? wahl.Kanaele : 2;

    /// <summary>Die Lage hat sich geändert.</summary>
    public static event Action? Geaendert;

    private static volatile Tonlage? _lage;

    // rechnet die Lage alle drei Sekunden neu
    private static System.Threading.Timer? _takt;

    /// <summary>Die geltende Lage; der erste Zugriff startet den Takt.</summary>
    public static Tonlage AktuelleLage
    {
        get
        {
            if (_takt is null)
            {
                // Checked again under the lock so only one timer starts. Its first tick runs at
                // once, then every 3 s on a thread-pool thread.
                lock (Sperre) _takt ??= new System.Threading.Timer(_ => Nachsehen(), null, TimeSpan.Zero, TimeSpan.FromSeconds(3));
            }
            // Until the first check has run, the state counts as in order, so no warning appears
            // before anything is known.
            return _lage ?? new Tonlage(true, string.Empty, 0, string.Empty);
        }
    }

    /// <summary>Die Lage neu rechnen und bei einer Änderung <see cref="Geaendert"/> melden.</summary>
    public static void Nachsehen()
    {
        try
        {
            var lage = Lage(Einstellung, Geraete(), LaeuftMit);
            var davor = _lage;
            _lage = lage;
            // Tonlage is a record, so equal values compare equal and an unchanged state raises
            // nothing. Handlers run on the timer's thread.
            if (davor != lage) Geaendert?.Invoke();   // nur eine Änderung wird gemeldet
        }
        catch (Exception)
        {
            // ein Fehler darf den Takt nicht beenden
        }
    }

    /// <summary>Ob der Ausgang überhaupt geprüft wird: erst, wenn ein Gerät oder eine Kanalzahl gewählt ist.</summary>
    public static bool WirdGeprueft => Einstellung.ExpectedChannels > 0 || !string.IsNullOrEmpty(Einstellung.DeviceId);

    /// <summary>Die Aufstellung in Worten.</summary>
    public static string Aufstellung(int kanaele) => kanaele switch
    {
        1 => "mono",
        2 => "stereo",
        6 => "5.1",
        8 => "7.1",
        _ => $"{kanaele} channels",
    };
}
