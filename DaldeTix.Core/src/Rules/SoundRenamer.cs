using System.Collections.Generic;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Keeps sounds played from a rule pointing at their sound board folder when the folder
/// is renamed. The file name is everything after that folder, so each one can be followed
/// to its new home. Files outside that folder stay as they are.
/// </summary>
public static class SoundRenamer
{
    public static int RenameFolder(IEnumerable<Rule> rules, string oldFolder, string newFolder)
    {
        if (string.IsNullOrWhiteSpace(oldFolder) || string.IsNullOrWhiteSpace(newFolder))
        {
            return 0;
        }

        // The equality test is ordinal, so a rename that only changes case still rewrites the
        // paths.
        if (string.Equals(oldFolder, newFolder, System.StringComparison.Ordinal))
        {
            return 0;
        }

        var count = 0;
        foreach (var rule in rules)
        {
            var before = count;
            Adjust(rule.Actions);
            // The count is shared with Adjust, and a rule is notified only when one of its own
            // actions changed.
            if (count != before)
            {
                rule.NotifyChanged();
            }
        }
        return count;

        // A folder someone copied the path out of comes with either slash it likes.
        string? New(string file)
        {
            // The separator is part of the prefix, so "Sounds" does not catch "Sounds2/a.wav". The
            // file keeps the separator it had: with "Sounds" renamed to "Music", "sounds\boom.wav"
            // becomes "Music\boom.wav".
            foreach (var separator in new[] { '/', '\\' })
            {
                var prefix = oldFolder + separator;
                if (file.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
                {
                    return newFolder + separator + file[prefix.Length..];
                }
            }
            return null;
        }

        void Adjust(IEnumerable<RuleAction> actions)
        {
            foreach (var action in actions)
            {
                switch (action)
                {
                    case PlayAudioAction play when New(play.FileName) is { } file:
                        play.FileName = file;
                        count++;
                        break;
                    case StopAudioAction stop when New(stop.FileName) is { } file:
                        stop.FileName = file;
                        count++;
                        break;
                    case IfAction wenn:
                        Adjust(wenn.Then);
                        Adjust(wenn.Otherwise);
                        break;
                    case LoopAction schleife:
                        Adjust(schleife.Actions);
                        break;
                }
            }
        }
    }
}
