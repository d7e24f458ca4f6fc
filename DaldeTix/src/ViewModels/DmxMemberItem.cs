namespace DaldeTix.ViewModels;

/// <summary>A member of a DMX group, by name, with its live level.</summary>
public sealed class DmxMemberItem : DmxZeile
{
    private double _live;

    public DmxMemberItem(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>The member's intensity as the engine has it now, in percent.</summary>
    public double Live
    {
        get => _live;
        set
        {
            if (_live == value) return;
            _live = value;
            Melde();
        }
    }
}
