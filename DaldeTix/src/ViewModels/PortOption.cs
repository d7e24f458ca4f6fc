namespace DaldeTix.ViewModels;

/// <summary>A port in a channel row's choice list; port 0 stands for "none".</summary>
public sealed record PortOption(int Port, string Label)
{
    public override string ToString() => Label;
}
