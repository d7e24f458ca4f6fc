namespace DaldeTix.Transport.Devices;

/// <summary>
/// A channel of the device tab: a name the rules use, its kind and - once patched -
/// the device and port it sits on.
/// </summary>
public sealed class ChannelSettings
{
    public string Name { get; set; } = "";

    public ChannelKind Kind { get; set; }

    /// <summary>The device's id; empty while the channel is on no port.</summary>
    public string DeviceId { get; set; } = "";

    /// <summary>The port on the device, from 1; 0 while the channel is on no port.</summary>
    public int Port { get; set; }

    /// <summary>Place in the editor's list, from 1; 0 = not placed yet.</summary>
    public int Order { get; set; }

    /// <summary>For a digital input: whether the contact is open at rest.</summary>
    public bool NormallyOpen { get; set; } = true;

    /// <summary>For an input: the debounce time in milliseconds.</summary>
    public int DebounceMs { get; set; }

    /// <summary>
    /// Set by the loader for a channel from a show file that did not store the kind;
    /// <see cref="DeviceService.Load"/> derives the kind from the port and clears it.
    /// </summary>
    public bool KindFromOldFile { get; set; }

    public bool IsPatched => !string.IsNullOrWhiteSpace(DeviceId) && Port > 0;

    /// <summary>Takes the channel off its port; it stays as a test panel channel.</summary>
    public void Unpatch()
    {
        DeviceId = "";
        Port = 0;
    }

    public ChannelSettings Clone() => (ChannelSettings)MemberwiseClone();
}
