using System.Text.Json.Serialization;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Wie oft eine Schleifenaktion wiederholt wird.
/// </summary>
public enum LoopMode
{
    /// Genau N-mal.
    Times,
    /// Bis die angegebene Bedingung nicht mehr erfüllt ist.
    While,
}

/// <summary>
/// Sound also runs through display commands. DisplaySoundTarget picks the display or the operator
/// computer.
/// </summary>
public enum DisplayCommandKind
{
    Page,
    Video,
    Image,
    Black,
    /// Spielt eine Datei ab — auf dem gewählten Display, oder lokal am Bedienrechner.
    Sound,
    /// Stoppt die laufende Tonausgabe.
    StopSound,
    /// Zeigt eine Mitteilung auf dem Display.
    Message,
    /// Lädt das Display neu.
    Reload,
}

/// <summary>
/// Wohin ein Ton geht: auf das Display oder lokal an den Bedienrechner.
/// </summary>
public enum DisplaySoundTarget
{
    OnDisplay,
    Local,
}
