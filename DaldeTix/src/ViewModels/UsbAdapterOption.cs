using System.ComponentModel;

namespace DaldeTix.ViewModels;

/// <summary>
/// One USB adapter in the DMX page's choice list.
/// Unlike the other option items this one implements INotifyPropertyChanged, so
/// a later label change shows up in the list.
/// </summary>
public sealed class UsbAdapterOption : INotifyPropertyChanged
{
    private string _label;

    public UsbAdapterOption(string value, string label)
    {
        Value = value;
        _label = label;
    }

    public string Value { get; }

    public string Label
    {
        get => _label;
        set
        {
            // Setting the same label raises no event, so the list does not refresh for nothing.
            if (_label == value)
            {
                return;
            }
            _label = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Label)));
        }
    }

    /// <summary>
    /// Returning the label lets a plain combo box show the text without a display path.
    /// </summary>
    public override string ToString() => Label;

    public event PropertyChangedEventHandler PropertyChanged;
}
