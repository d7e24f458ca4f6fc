using System.ComponentModel;

namespace DaldeTix.ViewModels;

/// <summary>
/// Die Seite Spiellogik: Kapitel, Regeln, Panels und Merker der Show.
/// </summary>
public class GamelogicViewModel : INotifyPropertyChanged
{
    /// <summary>Nach Rückgängig/Wiederholen: die Seite neu aus der Show laden.</summary>
    public void NachDemZurueck()
    {
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
