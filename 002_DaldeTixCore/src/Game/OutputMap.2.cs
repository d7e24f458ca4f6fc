using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldeTix.Core.Game;

public sealed class OutputSetting
{
    public string Name { get; set; } = string.Empty;

    /// <summary>Digitale Kanäle</summary>
    public bool DefaultValue { get; set; }
    /// <summary>
    /// Applies only when RestoreAutomatically is set; negative values count as zero.
    /// </summary>
    public int RestoreAfterMilliseconds { get; set; } = 2000;

    /// <summary>ANALOGE Kanäle: Wert in Prozent (0 … 100).</summary>
    public bool IsAnalog { get; set; }
    public double DefaultPercent { get; set; }

    public bool RestoreAutomatically { get; set; }
    public TimeSpan RestoreAfter => TimeSpan.FromMilliseconds(Math.Max(0, RestoreAfterMilliseconds));

    public string Describe()
    {
        if (IsAnalog)
            return $"default {DefaultPercent:0.##}%";

        var wert = DefaultValue ? "ON" : "OFF";
        return RestoreAutomatically
            ? $"default {wert}, back after {RestoreAfterMilliseconds} ms"
            : $"default {wert}";
    }
}

public sealed class OutputMap
{
    public List<OutputSetting> Settings { get; set; } = new();

    public OutputSetting? Find(string channel) =>
        Settings.FirstOrDefault(s => string.Equals(s.Name, channel, StringComparison.OrdinalIgnoreCase));

    /// <summary>Wert den ein Kanal hat, wenn kein Spiel ihn setzt. Unbekannt ist immer AUS.</summary>
    public bool DefaultOf(string channel) => Find(channel)?.DefaultValue ?? false;

    /// <summary>Einstellungen des Kanals – wird er zum ersten Mal gebraucht, angelegt.</summary>
    public OutputSetting GetOrAdd(string channel)
    {
        var setting = Find(channel);
        if (setting is not null)
            return setting;

        // New settings are added to the list, so the lookup itself creates entries that are saved.
        setting = new OutputSetting { Name = channel };
        Settings.Add(setting);
        return setting;
    }

    /// <summary>
    /// Überträgt die Einstellungen auf den neuen Namen, wenn ein Kanal umbenannt
    /// wird. True, wenn es Einstellungen zum alten Namen gab.
    /// </summary>
    public bool Rename(string oldName, string newName)
    {
        // Blank names and renames that differ only in case are refused.
        if (string.IsNullOrWhiteSpace(oldName) || string.IsNullOrWhiteSpace(newName)
            || string.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase))
            return false;

        var setting = Find(oldName);
        if (setting is null)
            return false;

        // Den Zielnamen nicht doppelt anlegen.
        Settings.RemoveAll(s => string.Equals(s.Name, newName, StringComparison.OrdinalIgnoreCase));
        setting.Name = newName;
        return true;
    }

    /// <summary>
    /// Behält je Name nur die erste Einstellung und gibt zurück, wie viele
    /// entfernt wurden.
    /// </summary>
    public int RemoveDuplicates()
    {
        var gesehen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // HashSet.Add returns false for a name already seen, so the first entry of each name
        // survives; names compare ignoring case.
        return Settings.RemoveAll(s => !gesehen.Add(s.Name ?? string.Empty));
    }

    /// <summary>Nur Einstellungen zu Kanälen behalten, die die Datei kennt.</summary>
    public void KeepOnly(IEnumerable<string> bekannteKanaele)
    {
        var bekannt = new HashSet<string>(bekannteKanaele, StringComparer.OrdinalIgnoreCase);
        // Everything not in the given list is dropped, so an empty list clears all settings.
        Settings.RemoveAll(s => !bekannt.Contains(s.Name));
    }
}
