namespace DaldeTix.ViewModels;

/// <summary>A device in a channel row's choice list; an empty id stands for "none".</summary>
public sealed record DeviceOption(string Id, string Name)
{
    public override string ToString() => Name;
}
