using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Eine Anzeige des Panels: ein Eingang, ein Ausgang, ein Marker oder ein Text, in der Farbe
/// der ersten Farbregel, die gilt, sonst in ihrer Farbe, solange sie brennt.
/// </summary>
public sealed class PanelIndicatorViewModel : PanelEntryViewModel
{
    private string _farbe = string.Empty;

    public PanelIndicatorViewModel(PanelEntry entry) : base(entry) { }

    public string Farbe
    {
        get => _farbe;
        private set => Setze(ref _farbe, value);
    }

    public override void Refresh(bool live)
    {
        var state = GameService.Current.State;
        Label = PanelText.Wrap(Item.LabelOrName);
        Value = Item.Source == IndicatorSource.Marker ? state.Variables.Get(Item.Name) : string.Empty;
        Farbe = Pinsel(ColorRule.Evaluate(Item.ColorRules, state) ?? (Item.IsLit(state) ? Item.Color : null));
    }
}
