using System.Windows.Input;

namespace DaldeTix.ViewModels;

/// <summary>
/// One block of what a group can take in: a decoder with its lamps, or the single fixtures.
/// Its button brings the whole block into the group, or takes it out when all are in.
/// </summary>
public sealed class DmxWahlBlock : DmxZeile
{
    private readonly DmxGroupItem _gruppe;
    private int _drin;

    public DmxWahlBlock(DmxGroupItem gruppe, string title, bool device, List<string> namen)
    {
        _gruppe = gruppe;
        Title = title;
        IsDevice = device;
        Namen = namen;
        ToggleCommand = new RelayCommand(_ => _gruppe.Setzen(Namen, !AllIn));
    }

    public string Title { get; }

    /// <summary>True for a decoder's block, false for the single fixtures.</summary>
    public bool IsDevice { get; }

    public List<string> Namen { get; }

    public bool AllIn => Namen.Count > 0 && _drin == Namen.Count;

    public string State => AllIn ? "all in" : _drin == 0 ? "none in" : $"{_drin} of {Namen.Count} in";

    public string ActionText => AllIn ? "Remove all" : "Add all";

    public ICommand ToggleCommand { get; }

    /// <summary>Counts which of the block's names are in the group now.</summary>
    internal void Auffrischen(HashSet<string> inGruppe)
    {
        _drin = Namen.Count(inGruppe.Contains);
        Melde(nameof(AllIn));
        Melde(nameof(State));
        Melde(nameof(ActionText));
    }
}
