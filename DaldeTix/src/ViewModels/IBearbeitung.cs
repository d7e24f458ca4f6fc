namespace DaldeTix.ViewModels;

/// <summary>
/// Something being edited that is told after every change, so it can save and refresh.
/// </summary>
public interface IBearbeitung
{
    void Changed();
}
