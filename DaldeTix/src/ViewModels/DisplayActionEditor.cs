/*
 * Wraps a rule's DisplayAction for the rule editor. Each property reads and writes the model
 * directly, and the chosen command decides which fields apply. Changing the command clears the
 * file and announces every dependent property, so the form lays itself out again. DisplayChoice
 * pairs an enum value with its English label and compares by value only, so a combo box can match
 * the model's value against the fixed static lists. DisplayEditorConverter builds an editor around
 * the bound DisplayAction, one way only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Ein Wert mit dem Text, wie er in der Liste und im Dropdown auftaucht.
/// </summary>
/// <remarks>
/// Von Hand gebaut, nicht <see cref="System.Enum.GetName(System.Type,object)" /> - das liefert den
/// rohen Bezeichner: <c>SoundStop</c> heißt in der Oberfläche "Stop sounds". Die GUI steht
/// konsequent auf Englisch.
/// </remarks>
public sealed class DisplayChoice<T>(T value, string label)
{
    public T Value { get; } = value;
    public string Label { get; } = label;

    public override string ToString() => Label;

    /// <summary>
    /// Equality ignores the label, so the instance the getters look up matches the item sitting in
    /// the combo box list.
    /// </summary>
    public override bool Equals(object? obj) => obj is DisplayChoice<T> b
        && EqualityComparer<T>.Default.Equals(Value, b.Value);

    /// <summary>
    /// Hashes the value alone, in step with Equals; a null value hashes to 0.
    /// </summary>
    public override int GetHashCode() => Value?.GetHashCode() ?? 0;
}

/// <summary>
/// Eine Darstellungs-Aktion im Regel-Editor. Sitzt mit im selben Fenster wie bei Licht, Ton und Shelly.
/// </summary>
public sealed class DisplayActionEditor(DisplayAction model) : INotifyPropertyChanged
{
    /// <summary>
    /// Fixed order of the command dropdown; a kind missing here would make SelectedCommand return
    /// null for it.
    /// </summary>
    private static readonly DisplayChoice<DisplayCommandKind>[] AlleBefehle =
    [
        new(DisplayCommandKind.Video, "Play video"),
        new(DisplayCommandKind.Image, "Show image"),
        new(DisplayCommandKind.Page, "Show page"),
        new(DisplayCommandKind.Black, "Go black"),
        new(DisplayCommandKind.Sound, "Play sound"),
        new(DisplayCommandKind.StopSound, "Stop sounds"),
        new(DisplayCommandKind.Message, "Send message"),
        new(DisplayCommandKind.Reload, "Reload page")
    ];

    private static readonly DisplayChoice<DisplaySoundTarget>[] Tonziele =
    [
        new(DisplaySoundTarget.OnDisplay, "Sound on the display"),
        new(DisplaySoundTarget.Local, "Sound from DaldeTix")
    ];

    public DisplayAction Model { get; } = model;

    /// <summary>
    /// Without a name, this falls back to the first configured display, and to an empty string when
    /// none is configured. Only null falls through, so an empty string is kept as it is. New
    /// actions start as Video.
    /// </summary>
    public static DisplayAction NewAction(string display) => new()
    {
        Display = display
                  ?? GameService.Current.Display.Settings.Displays.FirstOrDefault()?.Name
                  ?? string.Empty,
        Command = DisplayCommandKind.Video
    };

    public IEnumerable<string> Displays => PickLists.Current.DisplayNames;

    public string Display
    {
        get => Model.Display;
        set
        {
            // Null or empty is ignored, so a combo box that briefly clears its text never blanks
            // the stored display; an unchanged value raises no notice.
            if (string.IsNullOrEmpty(value) || value == Model.Display)
                return;

            Model.Display = value;
            Melde();
        }
    }

    public IReadOnlyList<DisplayChoice<DisplayCommandKind>> Commands => AlleBefehle;

    public DisplayChoice<DisplayCommandKind>? SelectedCommand
    {
        // Returns the matching static instance, or null when the model holds a kind that is not in
        // the list.
        get => AlleBefehle.FirstOrDefault(b => b.Value == Model.Command);
        set
        {
            // Re-selecting the current command changes nothing, so the file survives it.
            if (value == null || value.Value == Model.Command)
                return;

            Model.Command = value.Value;

            // Die Datei eines anderen Befehls ergibt hier nie Sinn; ein leerer Eintrag ist ohnehin
            // noch fehlerhaft, bis man eine Auswahl trifft.
            Model.File = string.Empty;
            // Everything that depends on the command is announced at once, File included because
            // it was just cleared.
            MeldeFelder();
        }
    }

    public bool ShowsFile => Model.Command is DisplayCommandKind.Video or DisplayCommandKind.Image
        or DisplayCommandKind.Sound or DisplayCommandKind.Page;

    /// <summary>
    /// Picks the suggestion list for the current command; kinds without a file get an empty list.
    /// </summary>
    public IEnumerable<string> Files => Model.Command switch
    {
        DisplayCommandKind.Video => PickLists.Current.DisplayVideos,
        DisplayCommandKind.Image => PickLists.Current.DisplayImages,
        DisplayCommandKind.Sound => PickLists.Current.DisplaySounds,
        DisplayCommandKind.Page => PickLists.Current.DisplayPages,
        _ => []
    };

    public string File
    {
        get => Model.File;
        // Null is stored as empty; this setter raises no change notice.
        set => Model.File = value ?? string.Empty;
    }

    /// <summary>
    /// The default text belongs to Sound, the only remaining kind for which ShowsFile is true.
    /// </summary>
    public string FileHint => Model.Command switch
    {
        DisplayCommandKind.Page =>
            "A page from the show's Assets\\Display folder (a folder with an index.html), or \"@panel\", the built-in test panel.",
        DisplayCommandKind.Video
            => "A video from the media folder. MP4 (H.264) plays on every device.",
        DisplayCommandKind.Image =>
            "A picture from the media folder.",
        _ => "A sound from the media folder."
    };

    public bool ShowsSoundTarget => Model.Command == DisplayCommandKind.Video;

    public IReadOnlyList<DisplayChoice<DisplaySoundTarget>> SoundTargets => Tonziele;

    public DisplayChoice<DisplaySoundTarget>? SelectedSoundTarget
    {
        get => Tonziele.FirstOrDefault(t => t.Value == Model.Sound);
        set
        {
            if (value != null && value.Value != Model.Sound)
            {
                Model.Sound = value.Value;
                Melde();
            }
        }
    }

    public bool ShowsLoop => Model.Command is DisplayCommandKind.Video or DisplayCommandKind.Sound;
    public bool ShowsVolume => Model.Command is DisplayCommandKind.Video or DisplayCommandKind.Sound;
    public bool ShowsMessage => Model.Command == DisplayCommandKind.Message;

    public bool Loop
    {
        get => Model.Loop;
        set => Model.Loop = value;
    }

    public double Volume
    {
        get => Model.Volume;
        set => Model.Volume = value;
    }

    public string Name
    {
        get => Model.Name;
        set => Model.Name = value ?? string.Empty;
    }

    public string Value
    {
        get => Model.Value;
        set => Model.Value = value ?? string.Empty;
    }

    /// <summary>
    /// Called only from the command setter; each name here is a property whose value or visibility
    /// depends on Model.Command.
    /// </summary>
    private void MeldeFelder()
    {
        Melde(nameof(SelectedCommand));
        Melde(nameof(ShowsFile));
        Melde(nameof(Files));
        Melde(nameof(File));
        Melde(nameof(FileHint));
        Melde(nameof(ShowsSoundTarget));
        Melde(nameof(ShowsLoop));
        Melde(nameof(ShowsVolume));
        Melde(nameof(ShowsMessage));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so setters can call Melde() without
    /// arguments.
    /// </summary>
    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

public sealed class DisplayEditorConverter : IValueConverter
{
    /// <summary>
    /// Creates a fresh editor per conversion; anything that is not a DisplayAction yields null.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is DisplayAction a ? new DisplayActionEditor(a) : null;

    /// <summary>
    /// Binding.DoNothing leaves the source untouched; edits reach the rule through the shared model
    /// object.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => Binding.DoNothing;
}
