namespace DaldeTix.ViewModels;

/// <summary>
/// One entry of a choice list: the value and the text the list shows.
/// </summary>
public sealed class Option<T>
{
    public Option(T value, string label)
    {
        Value = value;
        Label = label;
    }

    public T Value { get; }
    public string Label { get; }
    /// <summary>
    /// ToString returns the label, so a list without a display path still shows readable text.
    /// </summary>
    public override string ToString() => Label;
}
