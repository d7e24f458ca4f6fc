using Newtonsoft.Json;

namespace DaldeTix.Shelly;

/// <summary>
/// What one output of a Shelly is - as the Shelly itself reported it.
/// </summary>
public sealed class ShellyOutput
{
    /// <summary>Whether the output has a white channel.</summary>
    public bool HasWhite { get; set; }

    /// <summary>
    /// What the program puts the output back to once the run is over.
    /// </summary>
    public ShellyResetState OnReset { get; set; }

    /// <summary>What this output is - switch, light, colour.</summary>
    [JsonIgnore] public ShellyOutputKind Kind => ShellyProtocol.KindOf(Key);

    /// <summary>Whether the program can switch it on or off at all.</summary>
    [JsonIgnore] public bool IsSupported => Kind != ShellyOutputKind.Unsupported;

    /// <summary>The channel index on the device.</summary>
    [JsonIgnore] public int Index => ShellyProtocol.IndexOf(Key);

    /// <summary>
    /// What the output is called on the device, such as "switch:0" or
    /// "light:1".
    /// </summary>
    public string Key { get; set; } = string.Empty;
}

/// <summary>A Shelly the program services.</summary>
public sealed class ShellyDevice
{
    /// <summary>
    /// Case-insensitive. With repeated keys the first one wins, and it returns null when none
    /// matches.
    /// </summary>
    public ShellyOutput? FindOutput(string key)
        => Outputs.FirstOrDefault(o => string.Equals(o.Key, key, StringComparison.OrdinalIgnoreCase));

    /// <summary>The name a rule names it by.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>IP address or host name. A port may follow.</summary>
    public string Host { get; set; } = string.Empty;

    /// <summary>1 or 2 - Gen 1 and Gen 2+ do not speak the same API.</summary>
    public int Generation { get; set; } = 2;

    public string Model { get; set; } = string.Empty;

    /// <summary>The device's own id.</summary>
    public string DeviceId { get; set; } = string.Empty;

    /// <summary>
    /// What the device itself says it has - one entry per output.
    /// </summary>
    public List<ShellyOutput> Outputs { get; set; } = [];
}

public sealed class ShellySettings
{
    public bool Enabled { get; set; }

    public ShellyDevice? Find(string name)
        => Devices.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// ausser is matched by reference, so renaming a device to its own name, or changing only its
    /// case, is not a clash.
    /// </summary>
    public bool IsNameTaken(string name, ShellyDevice? ausser = null)
        => Devices.Any(d => !ReferenceEquals(d, ausser)
                            && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

    public List<ShellyDevice> Devices { get; set; } = [];
}

/// <summary>
/// Asks a Shelly what it is and takes the answer over into a device.
/// </summary>
public static class ShellyProbe
{
    /// <summary>
    /// Asks a device who it is on <c>/shelly</c>, then for its outputs on
    /// <c>/settings</c> (Gen 1) or <c>Shelly.GetConfig</c> (Gen 2+).
    /// </summary>
    public static async Task<(ShellyDevice Device, string? Name)> QueryAsync(
        IShellyTransport netz, string host, CancellationToken token = default)
    {
        // A null host becomes empty, and the trimmed host is what gets stored.
        host = (host ?? string.Empty).Trim();

        var identitaet = await netz.GetAsync(host, ShellyProtocol.IdentityPath, token).ConfigureAwait(false);
        var wer = ShellyProtocol.ParseIdentity(identitaet);

        // Only generation 2 or higher uses the RPC call. Anything lower, including 0, gets
        // /settings.
        var koerper = wer.Generation >= 2
            ? await netz.GetAsync(host, ShellyProtocol.Gen2ConfigPath, token).ConfigureAwait(false)
            : await netz.GetAsync(host, ShellyProtocol.Gen1SettingsPath, token).ConfigureAwait(false);

        var ausgaenge = wer.Generation >= 2
            ? ShellyProtocol.ParseGen2Outputs(koerper)
            : ShellyProtocol.ParseGen1Outputs(koerper);

        var geraet = new ShellyDevice
        {
            Host = host,
            Generation = wer.Generation,
            Model = wer.Model,
            DeviceId = wer.DeviceId,
            Outputs = ausgaenge,
        };

        // The name is returned separately. The device's own Name stays empty for the caller to
        // set.
        return (geraet, wer.Name);
    }

    /// <summary>
    /// Takes over what the device says it has, while keeping the reset
    /// choice of every output that was there before.
    /// </summary>
    public static void TakeOver(ShellyDevice ziel, ShellyDevice frisch)
    {
        // Keys that repeat, ignoring case, make ToDictionary throw before anything is taken over.
        var bisher = ziel.Outputs.ToDictionary(o => o.Key, StringComparer.OrdinalIgnoreCase);
        // Outputs new on the device keep the reset choice they came with. Outputs it no longer has
        // are dropped along with theirs.
        foreach (var o in frisch.Outputs)
            if (bisher.TryGetValue(o.Key, out var alter))
                o.OnReset = alter.OnReset;

        // Name and Host of the target are left as they are.
        ziel.Generation = frisch.Generation;
        ziel.Model = frisch.Model;
        ziel.DeviceId = frisch.DeviceId;
        ziel.Outputs = frisch.Outputs;
    }
}

/// <summary>
/// What one output of a Shelly is to be like: on or off, and where it
/// applies a brightness, a colour and a timer.
/// </summary>
public sealed record ShellyState(
    bool On,
    double? Brightness = null,
    ShellyRgbw? Color = null,
    double TimerSeconds = 0)
{
    /// <summary>
    /// One shared instance. Being a record, it equals any other off state with no brightness,
    /// colour or timer.
    /// </summary>
    public static readonly ShellyState Off = new(false);
}

/// <summary>Was das Gerät über sich selbst meldet.</summary>
public sealed record ShellyIdentity(
    int Generation,
    string Model,
    string DeviceId,
    string Name)
{
}

/// <summary>Die Art einer Ausgabe am Gerät.</summary>
public enum ShellyOutputKind
{
    /// <summary>Schlichtes Ein oder Aus.</summary>
    Switch,

    /// <summary>Dimmbares oder einfarbiges Licht.</summary>
    Light,

    /// <summary>Farbiges Licht, mit oder ohne eigenes Weißes.</summary>
    Color,
    /// <summary>
    /// Any key KindOf does not recognise, such as a roller or cover. SetPath still sends it as a
    /// plain switch.
    /// </summary>
    Unsupported,
}

/// <summary>
/// ShellyColors yields channels from 0 to 255, with W left at 0 when none is given.
/// </summary>
public readonly record struct ShellyRgbw(int R, int G, int B, int W);

public enum ShellyResetState
{
    Off,
    On,
    Keep,
}
