using System.Collections.ObjectModel;
using DaldeTix.Dmx;
using DaldeTix.Transport;

namespace DaldeTix.ViewModels;

/// <summary>One effect on the Effects page - a wrapper around the model that keeps the page notified,
/// and the only place where the firing engine is told about a change that needs it.</summary>
public sealed class DmxEffectItem : DmxZeile
{
    private readonly DmxViewModel _seite;

    public DmxEffectItem(DmxViewModel seite, DmxEffect model)
    {
        _seite = seite;
        Model = model;
    }

    public DmxEffect Model { get; }

    /// <summary>The effect kinds a dropdown can offer.</summary>
    public IReadOnlyList<Option<DmxEffectKind>> KindChoices => DmxViewModel.EffectKinds;

    public IReadOnlyList<Option<DmxChaseDirection>> DirectionChoices => DmxViewModel.Directions;
    /// <summary>
    /// Renaming goes through the page, which handles the model; this only raises the notification.
    /// </summary>
    public string Name { get => Model.Name; set { _seite.RenameEffect(this, value); Melde(); } }

    // Changing the kind puts the first preset of the new kind in with it, so no terms of the old
    // kind are left behind - and the old Name stays.
    public DmxEffectKind Kind
    {
        get => Model.Kind;
        set
        {
            // Picking the kind it already has does nothing, so the terms set for it are not
            // overwritten by a preset and no undo note is written.
            if (value == Model.Kind)
                return;
            _seite.Merken($"Changed the kind of effect \"{Name}\"");
            Model.Kind = value;
            // A kind without presets keeps the values it already had; only Kind changes.
            var preset = DmxEffectPresets.For(value).FirstOrDefault();
            preset?.Apply(Model);
            _seite.Geaendert(true);
            MeldeAlles();
        }
    }

    public string KindText => TextOf(Model.Kind);

    /// <summary>How the page names an effect kind.</summary>
    internal static string TextOf(DmxEffectKind kind) => kind switch
    {
        DmxEffectKind.Hit => "Hit (one-shot)",
        DmxEffectKind.Noise => "Perlin noise",
        var weitere => weitere.ToString(),
    };

    public bool IsNoise => Model.Kind == DmxEffectKind.Noise;

    /// <summary>A strobe lamp. Its two own knobs are StrobeRate and StrobeDuty.</summary>
    public bool IsStrobe => Model.Kind == DmxEffectKind.Strobe;

    /// <summary>A looped effect - everything but a one-shot hit.</summary>
    public bool IsContinuous => !IsHit;
    /// <summary>Both carry a colour (the level block) and a range plus a change rate.</summary>
    public bool HasRange => IsBreathe || IsNoise;

    /// <summary>A hit and a strobe both carry a peak level to reach and then fall back from.</summary>
    public bool HasPeak => IsHit || IsStrobe;

    /// <summary>The upper end of the SPEED slider. Noise gets the small range, where the slider is
    /// precise enough to find what it does to a flow.</summary>
    public double SpeedMaximum => IsNoise ? 5 : 30;

    public bool IsFlicker => Model.Kind == DmxEffectKind.Flicker;
    public bool IsChase => Model.Kind == DmxEffectKind.Chase;
    public bool IsBreathe => Model.Kind == DmxEffectKind.Breathe;
    public bool IsRamp => Model.Kind == DmxEffectKind.Ramp;
    public bool IsHit => Model.Kind == DmxEffectKind.Hit;
    public bool HasSpeed => IsFlicker || IsChase || IsNoise;

    /// <summary>The unit SPEED is read in - a chase steps over fixtures rather than switching
    /// lamps, and noise is a pattern drifting without cutting anywhere.</summary>
    public string SpeedCaption => IsChase ? "SPEED (steps/s)" :
        IsNoise ? "SPEED" : "SPEED (changes/s)";

    public IEnumerable<DmxEffectPresets.Preset> Presets => DmxEffectPresets.For(Model.Kind);

    /// <summary>Sets the terms the author chose, and has the engine and the list take them up - the
    /// same change whether the button was pressed or the same values had been typed.</summary>
    internal void ApplyPreset(DmxEffectPresets.Preset voreinstellung)
    {
        if (voreinstellung is null)
            return;
        _seite.Merken($"Applied \"{voreinstellung.Name}\" to effect \"{Name}\"");
        voreinstellung.Apply(Model);
        _seite.Geaendert(true);
        MeldeAlles();
    }

    private void Stelle(Action setzen, [System.Runtime.CompilerServices.CallerMemberName] string? was = null)
    {
        // The undo note is keyed on the effect name and the property, presumably so repeated edits
        // of one field, such as a slider drag, share one key; a different field or effect gets a
        // new key.
        _seite.Merken($"Changed effect \"{Name}\"", $"effekt:{Name}:{was}");
        setzen();
        // A plain value edit reports false here, while a kind change or preset reports true, the
        // case where the engine must take the change up.
        _seite.Geaendert(false);
        Melde(was);
    }

    /// <summary>
    /// Percentages are rounded to whole numbers and kept to 0-100; 42.6 becomes 43 and -5 becomes
    /// 0.
    /// </summary>
    private static double Prozent(double v) => Math.Clamp(Math.Round(v), 0, 100);

    // Every effect carries the same set of terms, each with its own property, so the page can
    // show the fields a kind uses and nothing else.
    /// <summary>The level the effect works around and, for a flicker, falls back to whole.</summary>
    public double Base { get => Model.Base; set => Stelle(() => Model.Base = Prozent(value)); }

    /// <summary>The swing above the base, and the top end for a chase and a ramp.</summary>
    public double Depth { get => Model.Depth; set => Stelle(() => Model.Depth = Prozent(value)); }

    /// <summary>Changes per second for a flicker and a chase, and how fast a breathe goes around.</summary>
    // Two hundredths - fine enough that wherever the drag stops lands near the value the field
    // shows, and that what was settled on can be found again.
    public double Speed
    {
        get => Model.Speed;
        // Speed is kept to 0.05-40 at two decimals; a drag ending at 3.14159 is stored as 3.14.
        set => Stelle(() => Model.Speed = Math.Clamp(Math.Round(value, 2), 0.05, 40));
    }

    /// <summary>How rough Perlin noise's in-between steps are, 0 (a soft sine) to 100 (raw random).</summary>
    public double Roughness { get => Model.Roughness; set => Stelle(() => Model.Roughness = Prozent(value)); }

    /// <summary>Whether the value, once it has moved, stays moved - the mode latch.</summary>
    public bool Locked { get => Model.Locked; set => Stelle(() => Model.Locked = value); }

    /// <summary>The order a chase walks its fixtures in.</summary>
    public DmxChaseDirection Direction { get => Model.Direction; set => Stelle(() => Model.Direction = value); }

    /// <summary>How many fixtures a chase shows at once - each walks Direction on its own.</summary>
    public double Width { get => Model.Width; set => Stelle(() => Model.Width = Math.Clamp(Math.Round(value), 1, 32)); }

    /// <summary>How much a chase's next fixture is already lit before this one has fully faded.</summary>
    public double Fade { get => Model.Fade; set => Stelle(() => Model.Fade = Prozent(value)); }

    /// <summary>How many seconds one pass around a ramp, or one breath, takes.</summary>
    public double Period { get => Model.Period; set => Stelle(() => Model.Period = Math.Clamp(Math.Round(value, 1), 0.1, 120)); }

    /// <summary>What a ramp or a breath starts from - and, on a chase's ends, its bottom.</summary>
    public double Minimum { get => Model.Minimum; set => Stelle(() => Model.Minimum = Prozent(value)); }

    /// <summary>What a ramp or a breath climbs to - and, for a flicker, the ceiling of its
    /// jitter: how far above its base one change may go.</summary>
    public double Maximum { get => Model.Maximum; set => Stelle(() => Model.Maximum = Prozent(value)); }

    /// <summary>How far apart a chase's ends are.</summary>
    public double Spread { get => Model.Spread; set => Stelle(() => Model.Spread = Prozent(value)); }

    /// <summary>Where a one-shot effect starts, in percent.</summary>
    public double From { get => Model.From; set => Stelle(() => Model.From = Prozent(value)); }

    /// <summary>Where it ends, in percent.</summary>
    public double To { get => Model.To; set => Stelle(() => Model.To = Prozent(value)); }

    // Seconds are rounded to a tenth where the slider gets one, so what the page reports back is
    // what is kept - the same the channel fields give for whole percentages.
    public double Duration { get => Model.Duration; set => Stelle(() => Model.Duration = Math.Clamp(Math.Round(value, 1), 0, 600)); }
    public double Attack { get => Model.Attack; set => Stelle(() => Model.Attack = Math.Clamp(Math.Round(value), 0, 5000)); }
    public double Hold { get => Model.Hold; set => Stelle(() => Model.Hold = Math.Clamp(Math.Round(value), 0, 5000)); }

    /// <summary>The hit's time back down after its hold.</summary>
    public double Release { get => Model.Release; set => Stelle(() => Model.Release = Math.Clamp(Math.Round(value), 0, 10000)); }
    /// <summary>
    /// Repeats is already whole, so it is only clamped to 1-50.
    /// </summary>
    public int Repeats { get => Model.Repeats; set => Stelle(() => Model.Repeats = Math.Clamp(value, 1, 50)); }
    public double Gap { get => Model.Gap; set => Stelle(() => Model.Gap = Math.Clamp(Math.Round(value), 0, 5000)); }

    /// <summary>How far a hit's first step reaches past the level under it.</summary>
    public double Peak { get => Model.Peak; set => Stelle(() => Model.Peak = Prozent(value)); }

    /// <summary>Whether its own level is added on top of everything below it - see Model.IgnoreLevel.</summary>
    public bool IgnoreLevel { get => Model.IgnoreLevel; set => Stelle(() => Model.IgnoreLevel = value); }

    /// <summary>How many notes the chords are built from - 1 to 6, a whole number, see Model.Detail.</summary>
    public double Detail { get => Model.Detail; set => Stelle(() => Model.Detail = (int)Math.Clamp(Math.Round(value), 1, 6)); }

    /// <summary>How sharply the dark notes cut - 0.2 a soft blend, 5 nearly a switch, 1 linear.</summary>
    public double Contrast { get => Model.Contrast; set => Stelle(() => Model.Contrast = Math.Clamp(Math.Round(value, 1), 0.2, 5)); }

    /// <summary>How much a group mate's noise agrees, 0 (independent) to 100 (identical), in percent.</summary>
    public double SyncPercent { get => Math.Round(Model.Sync * 100); set => Stelle(() => Model.Sync = Prozent(value) / 100); }

    /// <summary>Full blackouts per minute - 0 disables dropouts outright.</summary>
    public double DropoutsPerMinute { get => Model.DropoutsPerMinute; set => Stelle(() => Model.DropoutsPerMinute = Math.Clamp(Math.Round(value), 0, 300)); }

    /// <summary>How long one dropout lasts, in milliseconds.</summary>
    public double DropoutMs { get => Model.DropoutMs; set => Stelle(() => Model.DropoutMs = Math.Clamp(Math.Round(value), 10, 3000)); }

    /// <summary>The fraction a dropout reaches - 0 none at all, 100 an outright
    /// blackout, see Model.DropoutLevel.</summary>
    public double DropoutLevel { get => Model.DropoutLevel; set => Stelle(() => Model.DropoutLevel = Prozent(value)); }

    /// <summary>A flash's rate, and the share of its interval that is lit.</summary>
    public double StrobeRate { get => Model.StrobeRate; set => Stelle(() => Model.StrobeRate = Math.Clamp(Math.Round(value, 1), 0.1, 25)); }
    public double StrobeDuty { get => Model.StrobeDuty; set => Stelle(() => Model.StrobeDuty = Math.Clamp(Math.Round(value), 1, 95)); }

    /// <summary>How many seconds an effect fades in and out over, to a tenth of a second, and
    /// after how many seconds it stops.</summary>
    public double FadeIn { get => Model.FadeIn; set => Stelle(() => Model.FadeIn = Math.Clamp(Math.Round(value, 1), 0, 60)); }
    public double FadeOut { get => Model.FadeOut; set => Stelle(() => Model.FadeOut = Math.Clamp(Math.Round(value, 1), 0, 60)); }
    public double StopAfter { get => Model.StopAfter; set => Stelle(() => Model.StopAfter = Math.Clamp(Math.Round(value, 1), 0, 3600)); }
}

/// <summary>A side-list entry - a decoder or a loose lamp, the two walk one hierarchy apiece with
/// a lamp underneath the former and next to the latter.</summary>
public abstract class DmxEintrag : DmxZeile
{
    public abstract string Name { get; set; }
}

/// <summary>A decoder - a physical device owning a run of consecutive channels. Selecting it
/// shows that decoder's channels as one surface on the Channels tab (DmxViewModel.DecoderItem);
/// the channel widgets themselves remain DmxFixtureItem, placed once, consulted by both that
/// surface and the Fixtures catalogue - the decoder groups them rather than duplicating any.</summary>
public sealed class DmxDecoderItem : DmxEintrag
{
    private readonly DmxViewModel _seite;
    private string _name;

    public DmxDecoderItem(DmxViewModel seite, string name)
    {
        _seite = seite;
        _name = name;
        LampenEinlesen();
    }

    /// <summary>The channel widgets this decoder owns, in channel order - read in at
    /// construction and again whenever a channel is added or removed.</summary>
    public ObservableCollection<DmxFixtureItem> Lamps { get; } = [];

    public override string Name
    {
        get => _name;
        set
        {
            // The name is taken only when the page accepts the rename, and it is stored trimmed; a
            // null becomes an empty string. Both notifications are sent either way, so a refused
            // name is reset in the field.
            if (_seite.RenameDecoder(this, value))
                _name = (value ?? string.Empty).Trim();
            Melde();
            Melde(nameof(Summary));
        }
    }

    /// <summary>DMX start address, 1-512 - the lowest channel any lamp under this decoder uses.
    /// Setting it moves them all together by the same offset, once.</summary>
    public int Address
    {
        // An empty decoder reports address 1, so the value shown stays within 1-512.
        get => Lamps.Count == 0 ? 1 : Lamps.Min(l => l.Model.Address);
        set
        {
            // The offset is taken from the clamped target, so typing 0 or 600 moves the decoder to
            // 1 or 512; with a lowest address of 10, a target of 4 gives an offset of -6 for every
            // lamp.
            var versatz = Math.Clamp(value, 1, DmxUniverse.Channels) - Address;
            if (versatz == 0 || Lamps.Count == 0)
            {
                Melde();
                return;
            }

            // Refused before anything moves - a partial success (rebasing some of the decoder's
            // lamps but leaving its tallest one run off the end of the universe) reads as a
            // move that happened rather than one refused outright.
            if (Lamps.Max(l => l.Model.LastAddress) + versatz > DmxUniverse.Channels)
            {
                _seite.Meldung($"From address {value} the decoder does not fit - the line ends at 512.");
                Melde();
                return;
            }

            _seite.Merken($"Moved decoder \"{Name}\" to address {Address + versatz}");
            // Every lamp moves by the same offset, so the gaps between a decoder's channels stay
            // as they were; the undo note is taken before the first address changes.
            foreach (var lampe in Lamps)
            {
                lampe.Model.Address += versatz;
                lampe.AdresseGeaendert();
            }
            _seite.WarnungenAuffrischen();
            _seite.Geaendert(true);
            Melde();
            Melde(nameof(Summary));
        }
    }

    public string Summary => Lamps.Count == 0 ? "no channels"
        : $"{Lamps.Count} channels · DMX {Address}-{Lamps.Max(l => l.Model.LastAddress)}";

    public double Live => Lamps.Count == 0 ? 0 : Lamps.Max(l => l.Live);

    /// <summary>True when any channel's role is reachable by nothing - see DmxFixtureItem.LockedIn.</summary>
    public bool HasWarning => Lamps.Any(l => l.HasWarning);

    /// <summary>
    /// The first channel that has a warning supplies the text; it is null when none do.
    /// </summary>
    public string? Warning => Lamps.Select(l => l.Warning).FirstOrDefault(w => !string.IsNullOrEmpty(w));

    internal bool Enthaelt(DmxFixtureItem lampe) => Lamps.Contains(lampe);

    internal void LampenEinlesen()
    {
        Lamps.Clear();
        // Lamps are matched to the page's existing widgets by reference, so no channel widget is
        // built twice; a model with no widget is left out.
        foreach (var f in _seite.Settings.LampsOf(_name))
        {
            var lampe = _seite.Fixtures.FirstOrDefault(z => ReferenceEquals(z.Model, f));
            if (lampe is not null)
                Lamps.Add(lampe);
        }
        Melde(nameof(Summary));
        Melde(nameof(Address));
    }

    internal void LiveAuffrischen(byte[] bild)
    {
        foreach (var lampe in Lamps)
            lampe.LiveKanaele(bild);
        Melde(nameof(Live));
    }

    internal void LiveMelden() => Melde(nameof(Live));

    internal void WarnungAuffrischen()
    {
        Melde(nameof(HasWarning));
        Melde(nameof(Warning));
    }

    internal void AddLamp()
    {
        var letzte = Lamps.LastOrDefault()?.Model;
        // The new lamp goes right after the last lamp's final channel, or on the decoder's address
        // when it has none, where Address reads 1.
        var adresse = letzte is null ? Address : letzte.LastAddress + 1;
        if (adresse > DmxUniverse.Channels)
        {
            _seite.Meldung("The line ends at 512 - no room for another channel.");
            return;
        }
        // The next channel number is one past the highest number read back from the existing lamp
        // names; a name that yields no number counts as 0, and an empty decoder starts at 1.
        var kanal = Lamps.Select(l => DmxFixtureTypes.DecoderChannelOf(l.Name, _name) ?? 0).DefaultIfEmpty(0).Max() + 1;
        // A name already in use anywhere is skipped by counting on, so the new lamp never shares a
        // name with another fixture.
        while (_seite.Settings.IsNameTaken(DmxFixtureTypes.DecoderLampName(_name, kanal)))
            kanal++;
        var name = DmxFixtureTypes.DecoderLampName(_name, kanal);
        var modell = new DmxFixture { Name = name, Device = _name, Type = DmxFixtureTypes.Dimmer, Address = adresse,
            Channels = DmxFixtureTypes.ChannelsOf(DmxFixtureTypes.Dimmer) };
        _seite.Merken($"Added a lamp to \"{_name}\"");
        // The model is inserted right after the decoder's last lamp, so the decoder's channels
        // stay together in the fixture list; with no lamp it goes to the end.
        _seite.Settings.Fixtures.Insert(letzte is null ? _seite.Settings.Fixtures.Count : _seite.Settings.Fixtures.IndexOf(letzte) + 1, modell);
        _seite.Settings.FindGroup(_name)?.Fixtures.Add(name);
        _seite.Fixtures.Add(new DmxFixtureItem(_seite, modell));
        // The lamp list is read in again from the model rather than appended to, so it keeps the
        // order the model gives.
        LampenEinlesen();
        _seite.WarnungenAuffrischen();
        _seite.Geaendert(true);
        _seite.GruppenMitgliederAuffrischen();
        _seite.ZieleNachAussen();
    }

    internal void RemoveLamp(DmxFixtureItem? lampe)
    {
        if (lampe is null || !Lamps.Contains(lampe))
            return;
        // A decoder is never left without a channel, since Address and Summary fall back to
        // placeholder values when it is empty.
        if (Lamps.Count <= 1)
        {
            _seite.Meldung("A decoder needs at least one channel. Delete the decoder instead.");
            return;
        }
        _seite.Merken($"Removed \"{lampe.Name}\" from \"{_name}\"");
        _seite.Settings.Fixtures.Remove(lampe.Model);
        // The lamp's name is removed from every group, matched without regard to case, so no group
        // keeps a member that no longer exists.
        foreach (var gruppe in _seite.Settings.Groups)
            gruppe.Fixtures.RemoveAll(n => string.Equals(n, lampe.Name, StringComparison.OrdinalIgnoreCase));
        _seite.Fixtures.Remove(lampe);
        LampenEinlesen();
        _seite.WarnungenAuffrischen();
        _seite.Geaendert(true);
        _seite.GruppenMitgliederAuffrischen();
        _seite.ZieleNachAussen();
    }
}
