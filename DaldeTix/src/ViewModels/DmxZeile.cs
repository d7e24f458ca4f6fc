using System.ComponentModel;

namespace DaldeTix.ViewModels;

public abstract class DmxZeile : INotifyPropertyChanged
{
    private bool _gewaehlt;

    public event PropertyChangedEventHandler PropertyChanged;
    protected void Melde([System.Runtime.CompilerServices.CallerMemberName] string name = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    /// <summary>Tells the bindings that every property changed.</summary>
    protected void MeldeAlles() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));

    /// <summary>
    /// Whether this row is selected in its list.
    /// </summary>
    public bool IsSelected
    {
        get => _gewaehlt;
        set
        {
            // Reselecting a row that is already selected raises no event, so selection changes
            // that bounce back and forth stay quiet.
            if (_gewaehlt == value)
            {
                return;
            }
            _gewaehlt = value;
            Melde();
        }
    }
}
