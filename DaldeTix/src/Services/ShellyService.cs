/*
 * Keeps the show's Shelly relay settings in a JSON file and hands them to a ShellyEngine that
 * shares the message log. The constructor loads the file before the engine's first Update. Replace
 * parses JSON text into new settings and saves them, and Save writes the file, updates the engine,
 * refreshes the pick lists and raises Changed.
 */
using DaldeTix.Core.Rules;
using DaldeTix.Shelly;

namespace DaldeTix.Services;

/// <summary>Die Shelly-Relais der Show: ihre Einstellungen, geladen und gespeichert, und die Maschine, die sie schaltet.</summary>
public sealed class ShellyService
{
    private readonly IMessageLog _log;

    public ShellyService(IMessageLog log)
    {
        _log = log;
        Engine = new ShellyEngine(log);
        Load();
        Engine.Update(Settings);
    }

    public static string File => AppPaths.ShowFile("Shelly.json");

    public ShellySettings Settings { get; private set; } = new();
    public ShellyEngine Engine { get; }
    public event EventHandler? Changed;

    public void Save()
    {
        // A write error is logged, and the engine, pick lists and listeners are still updated.
        try { System.IO.File.WriteAllText(File, ToJson()); }
        catch (Exception ex) { _log.Write("Shelly settings could not be saved: " + ex.Message); }
        Engine.Update(Settings);
        PickLists.Current.RefreshShelly();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public string ToJson() => RuleJson.Serialize(Settings);

    public void Replace(string json)
    {
        // Blank text, or JSON that parses to null, gives default settings, which Save then writes
        // over the file.
        Settings = string.IsNullOrWhiteSpace(json) ? new ShellySettings()
                : RuleJson.Deserialize<ShellySettings>(json) ?? new ShellySettings();
        Save();
    }

    private void Load()
    {
        // Without a file, the defaults from the property initializer stay in place.
        if (!System.IO.File.Exists(File)) return;
        try { Settings = RuleJson.Deserialize<ShellySettings>(AppPaths.ReadJson(File)) ?? new ShellySettings(); }
        catch (Exception ex) { _log.Write("Shelly settings could not be loaded: " + ex.Message); }
    }
}
