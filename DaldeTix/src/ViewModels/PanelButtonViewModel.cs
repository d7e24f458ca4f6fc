using System.Windows.Input;
using DaldeTix.Core.Game;
using DaldeTix.Core.Rules;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>Ein Button des Panels: drückt seine Regel, in der Farbe, die seine Farbregeln sagen.</summary>
public sealed class PanelButtonViewModel : PanelEntryViewModel
{
    private string _farbe = string.Empty;
    private bool _kannDruecken;

    public PanelButtonViewModel(PanelEntry entry) : base(entry)
    {
        PressCommand = new RelayCommand(_ => GameService.Current.Raise(new ButtonPressed(Rule!)));
    }

    public ICommand PressCommand { get; }

    /// <summary>Die Farbe der ersten Farbregel, die gilt, sonst die des Buttons.</summary>
    public string Farbe
    {
        get => _farbe;
        private set => Setze(ref _farbe, value);
    }

    /// <summary>Ob die Regel gerade gedrückt werden kann.</summary>
    public bool KannDruecken
    {
        get => _kannDruecken;
        private set => Setze(ref _kannDruecken, value);
    }

    public override void Refresh(bool live)
    {
        var game = GameService.Current;
        var ausloeser = Rule!.Trigger as PanelButtonTrigger;
        Label = PanelText.Wrap(ausloeser?.LabelOr(Rule.Name) ?? Rule.Name);
        Farbe = Pinsel(ColorRule.Evaluate(ausloeser?.ColorRules, game.State) ?? ausloeser?.Color);
        KannDruecken = game.Engine.CanPress(Rule);
    }
}
