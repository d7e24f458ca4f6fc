using System;
using System.Collections.Generic;

namespace DaldeTix.Core.Rules;

/// <summary>
/// When a folder with sounds is renamed, all "PlayAudioAction" and "StopAudioAction" references
/// to files inside it follow, so the sound keeps playing.
///
/// Runs over every rule, also into branches and loops. Returns the number of touched actions.
/// </summary>
public static class SoundRenamer
{
  public static int RenameFolder(IEnumerable<Rule> rules, string oldFolder, string newFolder)
  {
    if (string.IsNullOrWhiteSpace(oldFolder)
        || string.IsNullOrWhiteSpace(newFolder)
        || string.Equals(oldFolder, newFolder, StringComparison.Ordinal))
    {
      return 0;
    }

    int count = 0;

    foreach (var rule in rules)
    {
      int before = count;

      Walk(rule.Actions);

      if (count != before)
      {
        rule.NotifyChanged();
      }
    }

    return count;

    // Returns null for files outside the folder; a file named exactly like the folder, with no
    // separator, is left alone.
    string? Renamed(string datei)
    {
      // Either separator: `/` or `\`.
      foreach (char sep in new[] { '/', '\\' })
      {
        string altPraefix = oldFolder + sep;

        // Matching ignores case, but the rest of the path keeps its original case.
        if (datei.StartsWith(altPraefix, StringComparison.OrdinalIgnoreCase))
        {
          // Keeps the separator the file used, e.g. "old\a.wav" becomes "new\a.wav" and
          // "old/a.wav" becomes "new/a.wav".
          return newFolder + sep + datei.Substring(altPraefix.Length);
        }
      }

      return null;
    }

    void Walk(IEnumerable<RuleAction> actions)
    {
      foreach (var action in actions)
      {
        switch (action)
        {
          // Only the folder prefix is replaced; only the start of the path is checked, so deeper
          // folders with the same name stay unchanged.
          case PlayAudioAction audio when Renamed(audio.FileName) is { } vorher:
            audio.FileName = vorher;
            count++;
            break;
          case StopAudioAction stop when Renamed(stop.FileName) is { } vorher:
            stop.FileName = vorher;
            count++;
            break;
          case IfAction branch:
            Walk(branch.Then);
            Walk(branch.Otherwise);
            break;
          case LoopAction loop:
            Walk(loop.Actions);
            break;
        }
      }
    }
  }
}
