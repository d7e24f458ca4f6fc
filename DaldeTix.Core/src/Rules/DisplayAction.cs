using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DaldeTix.Core.Rules;

/// <summary>Tells a display what to show: a page, a video, an image, black, or a message.</summary>
public sealed class DisplayAction : RuleAction
{
    public const string KindName = "display";
    public override string Kind => KindName;

    /// <summary>Which display, e.g. "body-cam-1", "hallway-a".</summary>
    public string Display { get; set; } = string.Empty;

    /// <summary>
    /// Serialized as the enum name rather than its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public DisplayCommandKind Command { get; set; } = DisplayCommandKind.Video;

    /// <summary>A file on the display, e.g. "pages/alarm.html" or "media/clue-3.mp4".</summary>
    public string File { get; set; } = string.Empty;

    /// <summary>Message name for a <see cref="DisplayCommandKind.Message"/>.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Message value for a <see cref="DisplayCommandKind.Message"/>; empty means a plain trigger.</summary>
    public string Value { get; set; } = string.Empty;

    /// <summary>Loop a video.</summary>
    public bool Loop { get; set; }

    /// <summary>Volume of the audio that leaves with the command — the sound the display
    /// announces, and the sound a local video carries. 0–100.</summary>
    public double Volume { get; set; } = 100;

    /// <summary>Where a video's sound plays from. <see cref="DisplaySoundTarget.OnDisplay"/>
    /// plays it on the display's own speaker. <see cref="DisplaySoundTarget.Local"/>
    /// plays it from this control computer instead: the video shows on the display muted,
    /// while DaldeTix plays its sound. One audible source, never both.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public DisplaySoundTarget Sound { get; set; }

    /// <summary>
    /// Volume is clamped to 0–100 here and handed to local audio as a 0–1 fraction. For example,
    /// 150 becomes 100 and then 1.0, and 40 becomes 0.4.
    /// </summary>
    public override Task ExecuteAsync(RuleContext context, CancellationToken cancellationToken)
    {
        double volume = Math.Clamp(Volume, 0, 100);
        bool local = false;
        // Only a video with Local sound plays on this computer. Every other command, the Sound
        // kind included, goes to the display with its own audio.
        if (Command == DisplayCommandKind.Video && Sound == DisplaySoundTarget.Local)
        {
            // The sound leaves the control computer; the display gets the video muted,
            // or both sounds would run at once.
            local = true;
            // With no file, nothing plays locally, yet the display still gets the video marked
            // muted.
            if (!string.IsNullOrWhiteSpace(File))
                context.Audio.Play(File, volume / 100.0, Loop, 0);
        }
        // Null strings are sent as empty. The last argument marks the video muted on the display
        // whenever its sound plays locally.
        context.Display.Send(new DisplayCommand(Display, Command, File ?? string.Empty,
            Name ?? string.Empty, Value ?? string.Empty, Loop, volume, local));
        return Task.CompletedTask;
    }

    public override string Describe()
    {
        string doing = Command switch
        {
            DisplayCommandKind.Page => $"show page {Quote(File)}",
            DisplayCommandKind.Video => $"play video {Quote(File)}{(Loop ? " (loop)" : string.Empty)}{(Sound == DisplaySoundTarget.Local ? ", sound from DaldeTix" : string.Empty)}",
            DisplayCommandKind.Image => $"show image {Quote(File)}",
            DisplayCommandKind.Black => "go black",
            DisplayCommandKind.Sound => $"play sound {Quote(File)}{(Loop ? " (loop)" : string.Empty)}",
            DisplayCommandKind.StopSound => "stop sounds",
            DisplayCommandKind.Message => $"send {Quote(Name)}{(string.IsNullOrEmpty(Value) ? string.Empty : " = " + Quote(Value))}",
            DisplayCommandKind.Reload => "reload page",
            _ => Command.ToString(),
        };
        return $"Display \"{Display}\": {doing}";
    }

    /// <summary>
    /// A blank file or name shows as an ellipsis, so the description still reads as a full
    /// sentence.
    /// </summary>
    private static string Quote(string text) => string.IsNullOrWhiteSpace(text) ? "…" : $"\"{text}\"";
}
