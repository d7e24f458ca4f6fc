using System.Collections.ObjectModel;
using System.ComponentModel;
using DaldeTix.Core.Game;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>View model for editing a Marker item. <c>Item.Name</c>
/// carries the referenced name and <c>Item.Label</c> carries the text shown
/// on the panel next to the row.</summary>
public sealed class MarkerItemEditorViewModel : INotifyPropertyChanged
{
    private readonly Action _onChanged;

    public MarkerItemEditorViewModel(PanelItem item, Action onChanged)
    {
        Item = item;
        _onChanged = onChanged;
    }

    public PanelItem Item { get; }

    /// <summary>
    /// Returns the shared collection itself, so names added to it appear in the picker without a
    /// notification here.
    /// </summary>
    public ObservableCollection<string> MarkerNames
        => PickLists.Current.VariableNames;

    /// <summary>The referenced marker name. Empty values are ignored.</summary>
    public string Marker
    {
        get => Item.Name;
        set
        {
            // Null or empty is ignored, so clearing the picker never erases the stored name.
            if (string.IsNullOrEmpty(value) || value == Item.Name) return;
            Item.Name = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Marker)));
            _onChanged();
        }
    }

    /// <summary>Text shown on the panel next to the row.</summary>
    public string Text
    {
        get => Item.Label;
        set
        {
            // Unlike Marker, an empty caption is accepted; only null is ignored.
            if (value == null || value == Item.Label) return;
            Item.Label = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            _onChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
