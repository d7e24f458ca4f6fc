using DaldeTix.Dmx;

namespace DaldeTix.ViewModels;

/// <summary>
/// A lamp on the DMX line: a fixture of its own or one channel of a decoder. It shows its name,
/// address and live level, and warns when it shares addresses with another fixture.
/// </summary>
public sealed class DmxFixtureItem : DmxEintrag
{
    private readonly DmxViewModel _seite;

    public DmxFixtureItem(DmxViewModel seite, DmxFixture model)
    {
        _seite = seite;
        Model = model;
    }

    public DmxFixture Model { get; }

    /// <summary>Renaming goes through the page, which carries the name into groups, scenes and rules.</summary>
    public override string Name
    {
        get => Model.Name;
        set { _seite.RenameFixture(this, value); Melde(); Melde(nameof(Summary)); }
    }

    public string Type => Model.Type;

    /// <summary>The first DMX address, 1-512; the fixture's last channel must still fit on the line.</summary>
    public int Address
    {
        get => Model.Address;
        set
        {
            var adresse = Math.Clamp(value, 1, DmxUniverse.Channels - (Model.LastAddress - Model.Address));
            if (adresse == Model.Address)
            {
                Melde();
                return;
            }
            _seite.Merken($"Moved \"{Name}\" to address {adresse}");
            Model.Address = adresse;
            AdresseGeaendert();
            _seite.WarnungenAuffrischen();
            _seite.Geaendert(true);
        }
    }

    public string Summary => Model.Channels.Count <= 1
        ? $"{Model.Type} · DMX {Model.Address}"
        : $"{Model.Type} · DMX {Model.Address}-{Model.LastAddress}";

    /// <summary>The live level in percent, read from the frame the engine sends.</summary>
    public double Live { get; private set; }

    public bool HasWarning => Warning != null;

    /// <summary>Which fixtures share an address with this one; null when none does.</summary>
    public string? Warning
    {
        get
        {
            var andere = _seite.Settings.OverlapsWith(Model).Select(f => f.Name).ToList();
            return andere.Count == 0 ? null : "Shares DMX addresses with " + string.Join(", ", andere) + ".";
        }
    }

    internal void AdresseGeaendert()
    {
        Melde(nameof(Address));
        Melde(nameof(Summary));
    }

    internal void WarnungAuffrischen()
    {
        Melde(nameof(HasWarning));
        Melde(nameof(Warning));
    }

    /// <summary>
    /// The level from the frame: the intensity channel where there is one, else the brightest
    /// channel.
    /// </summary>
    internal void LiveKanaele(byte[] bild)
    {
        double wert = 0;
        for (var i = 0; i < Model.Channels.Count; i++)
        {
            var stelle = Model.Address - 1 + i;
            if (stelle < 0 || stelle >= bild.Length) continue;
            if (Model.HasIntensity && Model.Channels[i].Role != DmxChannelRole.Intensity) continue;
            wert = Math.Max(wert, bild[stelle]);
        }
        var neu = Math.Round(wert / 255 * 100);
        if (neu == Live) return;
        Live = neu;
        Melde(nameof(Live));
    }
}
