using Newtonsoft.Json;

namespace DaldeTix.Display;

/// <summary>
/// The display server's settings: whether it runs, its port and the displays it serves.
/// </summary>
public sealed class DisplaySettings
{
    public bool Enabled { get; set; }

    /// <summary>The port the viewers connect to.</summary>
    public int Port { get; set; } = 12100;

    public List<DisplayDevice> Displays { get; set; } = new();

    /// <summary>The names of the displays, for the pick lists of the rules.</summary>
    [JsonIgnore]
    public IEnumerable<string> Names => Displays.Select(d => d.Name).Where(n => !string.IsNullOrWhiteSpace(n));

    /// <summary>A name no display has yet, ignoring case: "Display 1", "Display 2", and so on.</summary>
    public string NewName(string stem)
    {
        var n = 1;
        while (Displays.Any(d => string.Equals(d.Name, $"{stem} {n}", StringComparison.OrdinalIgnoreCase)))
            n++;
        return $"{stem} {n}";
    }
}

/// <summary>
/// One display: a screen that opens its address in a browser, or a window on a monitor of
/// this computer.
/// </summary>
public sealed class DisplayDevice
{
    /// <summary>The name the rules use.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>The part of the address that names this display; letters and digits only, so it needs no escaping.</summary>
    public string Key { get; set; } = Guid.NewGuid().ToString("N")[..10];

    /// <summary>The page shown after connecting and after a reset; empty starts black.</summary>
    public string StartPage { get; set; } = string.Empty;

    /// <summary>The monitor of this computer the display opens on; empty for a device in the network.</summary>
    public string Monitor { get; set; } = string.Empty;

    public DisplayDevice Copy() => (DisplayDevice)MemberwiseClone();
}

/// <summary>A display app that announced itself and waits to be paired.</summary>
public sealed record WaitingDevice(string Id, string Name, string Model, string Address, string Version);

/// <summary>A viewer connected to a display right now.</summary>
public sealed record ConnectedDevice(long ClientId, string DeviceId, string Name, string Address, string Display);
