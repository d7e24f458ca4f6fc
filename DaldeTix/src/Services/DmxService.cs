/*
 * Keeps the show's DMX settings in a JSON file, feeds them to a DmxEngine built on the rule
 * engine, and tells listeners when they change. The constructor loads the file first and then
 * updates the engine, so the engine starts with the stored settings. Replace swaps in settings
 * parsed from JSON text and then goes through Save, which writes the file, updates the engine and
 * pick lists, and raises Changed.
 */
using DaldeTix.Core.Rules;
using DaldeTix.Dmx;

namespace DaldeTix.Services;

/// <summary>Das DMX-Licht der Show: seine Einstellungen, geladen und gespeichert, und die Maschine, die sie ausgibt.</summary>
public sealed class DmxService
{
    private readonly IMessageLog _log;

    public DmxService(IMessageLog log, RuleEngine rules)
    {
        _log = log;
        Engine = new DmxEngine(rules);
        Load();
        Engine.Update(Settings);
    }

    public static string File => AppPaths.ShowFile("Dmx.json");

    public DmxSettings Settings { get; private set; } = new();
    public DmxEngine Engine { get; }
    public event EventHandler? Changed;

    public void Save()
    {
        // A failed write is only logged, and the steps after it still run with the in-memory
        // settings.
        try { System.IO.File.WriteAllText(File, ToJson()); }
        catch (Exception ex) { _log.Write("DMX settings could not be saved: " + ex.Message); }
        Engine.Update(Settings);
        PickLists.Current.RefreshDmx();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public string ToJson() => RuleJson.Serialize(Settings);

    public void Replace(string json)
    {
        Settings = string.IsNullOrWhiteSpace(json) ? new DmxSettings()
                : RuleJson.Deserialize<DmxSettings>(json) ?? new DmxSettings();
        Save();
    }

    private void Load()
    {
        if (!System.IO.File.Exists(File)) return;
        try
        {
            Settings = RuleJson.Deserialize<DmxSettings>(AppPaths.ReadJson(File)) ?? new DmxSettings();
            // This runs only after a successful parse, so defaults kept after an error are not
            // upgraded.
            Settings.Upgrade();
        }
        catch (Exception ex) { _log.Write("DMX settings could not be loaded: " + ex.Message); }
    }
}
