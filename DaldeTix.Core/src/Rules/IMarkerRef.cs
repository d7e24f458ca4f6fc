using System.ComponentModel;

namespace DaldeTix.Core.Rules;

/// <summary>
/// Eine Stelle, deren <see cref="Variable"/> auf einen Marker zeigen kann.
/// Umbenennen arbeitet auf dieser Fläche, damit Regeln und Panel-Steine
/// denselben Code teilen.
/// </summary>
public interface IMarkerRef : INotifyPropertyChanged
{
    /// <summary>
    /// Both may be null when a place names no marker.
    /// </summary>
    string? Variable { get; set; }
    string? Value { get; set; }
}
