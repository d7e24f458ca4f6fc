using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DaldeTix.Core.Game;
using DaldeTix.Services;
using DaldeTix.Transport.Devices;

namespace DaldeTix.ViewModels;

/// <summary>
/// One channel in the channel list: name, device and port, the input key or the output's
/// rest value, and the test switch. Every edit goes through the page's view model.
/// </summary>
public sealed class ChannelRow : INotifyPropertyChanged
{
    private readonly ChannelsViewModel _seite;
    private bool _gewaehlt;
    private bool? _zustand;
    private double _probe;

    public ChannelRow(ChannelsViewModel seite, ChannelSettings model, IReadOnlyList<DeviceOption> choices)
    {
        _seite = seite;
        Model = model;
        // Only devices with a port for this kind are offered; the device the channel is on stays.
        Devices = choices.Where(d => d.Id.Length == 0 || d.Id == model.DeviceId || seite.Fits(d.Id, model.Kind)).ToList();
        Ports = seite.PortsOf(model.DeviceId, model.Kind, model.Port);

        SwitchOnCommand = new RelayCommand(_ => _seite.TestSwitch(Model.Name, true));
        SwitchOffCommand = new RelayCommand(_ => _seite.TestSwitch(Model.Name, false));
        DuplicateCommand = new RelayCommand(_ => _seite.DuplicateChannel(this));
        DeleteCommand = new RelayCommand(_ => _seite.DeleteChannel(this));
    }

    public ChannelSettings Model { get; }

    public ICommand SwitchOnCommand { get; }
    public ICommand SwitchOffCommand { get; }
    public ICommand DuplicateCommand { get; }
    public ICommand DeleteCommand { get; }

    public bool IsSelected
    {
        get => _gewaehlt;
        set { if (_gewaehlt == value) return; _gewaehlt = value; Melde(); }
    }

    /// <summary>Renaming goes through the page: the rules and the output setting follow.</summary>
    public string Name
    {
        get => Model.Name;
        set
        {
            if (value != Model.Name) _seite.RenameChannel(this, (value ?? string.Empty).Trim());
            Melde();
        }
    }

    public string KindText => ChannelKinds.Label(Model.Kind);
    public bool IsInput => ChannelKinds.IsInput(Model.Kind);
    public bool IsOutput => !IsInput;
    public bool IsAnalog => Model.Kind == ChannelKind.AnalogOutput;
    public bool IsSwitch => IsOutput && !IsAnalog;

    public IReadOnlyList<DeviceOption> Devices { get; }
    public IReadOnlyList<PortOption> Ports { get; }

    public DeviceOption? SelectedDevice
    {
        get => Devices.FirstOrDefault(d => d.Id == (Model.DeviceId ?? string.Empty)) ?? Devices.FirstOrDefault();
        set
        {
            if (value is null || value.Id == (Model.DeviceId ?? string.Empty)) return;
            // A chosen device takes its first free port for the kind; "none" frees the port.
            var port = value.Id.Length == 0 ? 0
                : _seite.PortsOf(value.Id, Model.Kind, 0).Select(p => p.Port).FirstOrDefault(p => p != 0);
            Merken($"patch channel \"{Model.Name}\"");
            _seite.PatchChannel(this, value.Id, port);
        }
    }

    public PortOption? SelectedPort
    {
        get => Ports.FirstOrDefault(p => p.Port == Model.Port) ?? Ports.FirstOrDefault();
        set
        {
            if (value is null || value.Port == Model.Port) return;
            Merken($"patch channel \"{Model.Name}\"");
            _seite.PatchChannel(this, Model.DeviceId, value.Port);
        }
    }

    // ---- input key ----

    public bool NormallyOpen
    {
        get => Model.NormallyOpen;
        set
        {
            if (value == Model.NormallyOpen) return;
            Merken($"change channel \"{Model.Name}\"");
            Model.NormallyOpen = value;
            _seite.SaveChannel(Model);
            Melde();
        }
    }

    public int DebounceMs
    {
        get => Model.DebounceMs;
        set
        {
            value = Math.Max(0, value);
            if (value == Model.DebounceMs) return;
            Merken($"change channel \"{Model.Name}\"", "entprellen:" + Model.Name);
            Model.DebounceMs = value;
            _seite.SaveChannel(Model);
            Melde();
        }
    }

    // ---- rest value of an output ----

    /// <summary>Only outputs have a rest value; an input never creates an output setting.</summary>
    private OutputSetting? Ruhe => IsOutput ? _seite.OutputSettingOf(Model.Name, Model.Kind) : null;

    public bool DefaultOn
    {
        get => Ruhe?.DefaultValue ?? false;
        set => Ruhewert(s => s.DefaultValue = value);
    }

    public double DefaultPercent
    {
        get => Ruhe?.DefaultPercent ?? 0;
        set => Ruhewert(s => s.DefaultPercent = Math.Clamp(Math.Round(value), 0, 100));
    }

    public bool RestoreAutomatically
    {
        get => Ruhe?.RestoreAutomatically ?? false;
        set => Ruhewert(s => s.RestoreAutomatically = value);
    }

    public int RestoreAfterMilliseconds
    {
        get => Ruhe?.RestoreAfterMilliseconds ?? 0;
        set => Ruhewert(s => s.RestoreAfterMilliseconds = Math.Max(0, value));
    }

    private void Ruhewert(Action<OutputSetting> setzen, [CallerMemberName] string? was = null)
    {
        if (Ruhe is not { } ruhe) return;
        // Quick steps on one field of one channel make one undo step.
        Merken($"change the rest value of \"{Model.Name}\"", $"ruhewert:{Model.Name}:{was}");
        setzen(ruhe);
        _seite.SaveOutputsSoon();
        Melde(was);
    }

    // ---- test and state ----

    /// <summary>The test slider of an analog output; it drives the output directly.</summary>
    public double TestPercent
    {
        get => _probe;
        set
        {
            _probe = Math.Clamp(value, 0, 100);
            _seite.TestLevel(Model.Name, _probe);
            Melde();
        }
    }

    /// <summary>The state the box reported for this channel's port; null before any report.</summary>
    public bool? State => _zustand;

    public string StateText => _zustand switch { true => "on", false => "off", _ => "—" };

    internal void ZustandGemeldet(bool? wert)
    {
        _zustand = wert;
        Melde(nameof(State));
        Melde(nameof(StateText));
    }

    private static void Merken(string was, string? schluessel = null) => GameService.Current.Undo.Remember(was, schluessel);

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
