using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DaldeTix.Core.Game;

/// <summary>Die Standardeinstellung EINES LEDs oder Relais-Kontakts.</summary>
public sealed class OutputSetting
{
    public string Name { get; set; } = string.Empty;

    /// <summary>Zustand des Kontakts beim Start.</summary>
    public bool DefaultValue { get; set; }

    /// <summary>Analoger Ausgang mit Prozentwert statt Ein/Aus.</summary>
    public bool IsAnalog { get; set; }

    /// <summary>Wert in Prozent (0−100), falls <see cref="IsAnalog"/>.</summary>
    public double DefaultPercent { get; set; }

    /// <summary>
    /// Ob der Kontakt nach <see cref="RestoreAfterMilliseconds"/> von selbst
    /// auf den Ausgangswert zurueckgeht.
    /// </summary>
    public bool RestoreAutomatically { get; set; }

    /// <summary>Verzoegerung bis zum Ruecklauf, in Millisekunden. Standard 2000 (2 s).</summary>
    public int RestoreAfterMilliseconds { get; set; } = 2000;

    /// <summary>
    /// Negative delays are clamped; for example, -500 ms gives TimeSpan.Zero.
    /// </summary>
    public System.TimeSpan RestoreAfter => System.TimeSpan.FromMilliseconds(
        System.Math.Max(0, RestoreAfterMilliseconds));

    /// <summary>Eine Zeile fuer die Liste.</summary>
    public string Describe()
    {
        // Analog ignores DefaultValue and the restore settings and formats in the current culture;
        // for example, 33.333 shows "default 33.33%".
        if (IsAnalog) return $"default {DefaultPercent:0.##}%";

        var zustand = DefaultValue ? "ON" : "OFF";
        return RestoreAutomatically
            ? $"default {zustand}, back after {RestoreAfterMilliseconds} ms"
            : "default " + zustand;
    }
}

/// <summary>
/// Die Standardeinstellungen der Ausgaenge, je Kanal eine.
/// </summary>
public sealed class OutputMap
{
    public List<OutputSetting> Settings { get; set; } = new();

    /// <summary>
    /// Matching ignores case; with duplicates the first entry wins.
    /// </summary>
    public OutputSetting? Find(string channel)
        => Settings.FirstOrDefault(s => string.Equals(s.Name, channel, System.StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Unknown channels default to off.
    /// </summary>
    public bool DefaultOf(string channel) => Find(channel)?.DefaultValue ?? false;

    public OutputSetting GetOrAdd(string channel)
    {
        var setting = Find(channel);
        if (setting is not null) return setting;

        // A new entry starts off and digital, with a 2000 ms restore delay.
        var neu = new OutputSetting { Name = channel };
        Settings.Add(neu);
        return neu;
    }

    /// <summary>Benennt einen Kanal um; false, wenn der alte Name unbekannt ist oder beide Namen gleich sind.</summary>
    public bool Rename(string oldName, string newName)
    {
        // Names differing only in case count as equal, so a case-only rename returns false.
        if (string.IsNullOrWhiteSpace(oldName) || string.IsNullOrWhiteSpace(newName)
            || string.Equals(oldName, newName, System.StringComparison.OrdinalIgnoreCase)) return false;

        var setting = Find(oldName);
        if (setting is null) return false;

        // Ziel schon belegt — der umbenannte Eintrag ersetzt ihn.
        Settings.RemoveAll(s => string.Equals(s.Name, newName, System.StringComparison.OrdinalIgnoreCase));
        // The removal above cannot hit this entry, since the old and new names differ ignoring
        // case.
        setting.Name = newName;
        return true;
    }

    /// <summary>Entfernt doppelt gefuehrte Kanaele (gleicher Name); behaelt den ersten. Gibt Anzahl entfernt.</summary>
    public int RemoveDuplicates()
    {
        var gesehen = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        // Add returns false for a name seen before, ignoring case; null names count as empty.
        return Settings.RemoveAll(s => !gesehen.Add(s.Name ?? string.Empty));
    }

    /// <summary>
    /// Entfernt alle Kanaele, die nicht unter den bekannten Kanaelen sind.
    /// </summary>
    public void KeepOnly(System.Collections.Generic.IEnumerable<string> bekannteKanaele)
    {
        var bekannt = new System.Collections.Generic.HashSet<string>(bekannteKanaele, System.StringComparer.OrdinalIgnoreCase);
        // Matching ignores case; an empty list removes every entry.
        Settings.RemoveAll(s => !bekannt.Contains(s.Name));
    }
}
