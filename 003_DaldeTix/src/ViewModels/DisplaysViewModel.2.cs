using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using DaldeTix.Services;
using DaldeTix.Display;

namespace DaldeTix.ViewModels;

/// A device that is discovered but not yet shown.
public sealed class PairingItem
{
    public PairingItem(WaitingDevice device)
    {
        Id = device.Id;
        Name = device.Name;
        Address = device.Address;
        Detail = $"Display App {device.Version} - {device.Model} @ {device.Address}";
    }

    public string Id { get; }
    public string Name { get; }
    public string Address { get; }
    public string Detail { get; }
}

/// A device that is showing a monitor right now.
public sealed class ConnectedDeviceItem
{
    public ConnectedDeviceItem(ConnectedDevice device)
    {
        ClientId = device.ClientId;
        Name = device.Name;
        Display = device.Display;
        // A null or empty DeviceId both count as a browser; any other value marks the Display App.
        IsApp = !string.IsNullOrEmpty(device.DeviceId);
        Detail = (IsApp ? "Display App" : "Browser") + " @ " + device.Address;
    }

    public long ClientId { get; }
    public string Name { get; }
    public string Display { get; }

    /// True when the device runs the Display App rather than a browser.
    public bool IsApp { get; }
    public string Detail { get; }
}

/// <summary>
/// One output screen card. It wraps the model and routes edits through the page view model, then
/// raises change events for everything derived from the edited value.
/// </summary>
public sealed class DisplayItem : System.ComponentModel.INotifyPropertyChanged
{
    private readonly DisplaysViewModel _seite;

    public DisplayItem(DisplaysViewModel seite, DisplayDevice model)
    {
        _seite = seite;
        Model = model;
    }

    public DisplayDevice Model { get; }

    public bool IsSelected { get; set; }

    /// <summary>
    /// Renaming goes through the view model because other things hang onto the
    /// name.
    /// </summary>
    public string Name
    {
        get => Model.Name;
        set
        {
            // There is no equality check here, so Name and Summary are raised even when the name
            // is set to itself.
            _seite.Umbenennen(this, value);
            Melde(nameof(Name));
            Melde(nameof(Summary));
        }
    }

    public string StartPage
    {
        get => Model.StartPage;
        set
        {
            // Null becomes empty and surrounding spaces are dropped before comparing. An edit that
            // only adds spaces records and saves nothing.
            value = (value ?? string.Empty).Trim();
            if (value == Model.StartPage)
            {
                return;
            }
            // Merken runs before the model changes and Speichern after it, with the old value
            // still in place at Merken.
            _seite.Merken($"Changed the start page of \"{Name}\"");
            Model.StartPage = value;
            _seite.Speichern();
            Melde(nameof(StartPage));
            Melde(nameof(Summary));
        }
    }

    /// <summary>The pages a display can start on, for the combo box suggestions.</summary>
    public IEnumerable<string> Pages => PickLists.Current.DisplayPages;

    /// <summary>One line about this display's configuration, shown under its name.</summary>
    public string Summary
    {
        get
        {
            // A paired monitor wins over the start page. A blank start page reads as black.
            if (string.IsNullOrEmpty(Model.Monitor))
            {
                return string.IsNullOrWhiteSpace(Model.StartPage)
                    ? "starts black"
                    : "starts with " + Model.StartPage;
            }
            // This match is case-sensitive. A monitor whose name differs only in case falls back
            // to the raw name.
            var choice = MonitorChoices.FirstOrDefault(c => c.DeviceName == Model.Monitor);
            return "on " + (choice?.Label ?? Model.Monitor);
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<MonitorChoice> MonitorChoices => _seite.MonitorChoices;

    public MonitorChoice SelectedMonitor
    {
        // A null Monitor is compared as empty. When no choice matches, the getter returns null.
        get => MonitorChoices.FirstOrDefault(c => c.DeviceName.Equals(Model.Monitor ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        set
        {
            _seite.KoppelnAn(this, value);
            Melde(nameof(SelectedMonitor));
            Melde(nameof(Summary));
        }
    }

    public bool IsPaired => !string.IsNullOrEmpty(Model.Monitor);

    internal void MonitorAuffrischen()
    {
        Melde(nameof(SelectedMonitor));
        Melde(nameof(IsPaired));
        Melde(nameof(Summary));
        Melde(nameof(StatusText));
    }

    /// <summary>The page to open on a device for this display.</summary>
    public string Url => _seite.UrlFuer(Model, false);

    /// <summary>Same page in kiosk mode, for devices that should run nothing else.</summary>
    public string KioskUrl => _seite.UrlFuer(Model, true);

    internal void AdresseAuffrischen()
    {
        Melde(nameof(Url));
        Melde(nameof(KioskUrl));
        Melde(nameof(AppUrl));
        Melde(nameof(AppQr));
        Melde(nameof(ConnectQr));
    }

    /// <summary>What to enter on a tablet with the Display App installed.</summary>
    public string AppUrl => _seite.AppUrl;
    public bool AppAvailable => _seite.AppAvailable;

    /// <summary>
    /// Both QR codes encode only the address and are rebuilt when it changes.
    /// </summary>
    private string _appText;
    private BitmapSource _appQr;
    private string _connectText;
    private BitmapSource _connectQr;

    public BitmapSource AppQr
    {
        get
        {
            // The code is rebuilt only when the text differs. The repeated calls made on every
            // tick reuse the cached image. A null address with nothing cached returns null.
            if (_appText != AppUrl)
            {
                _appText = AppUrl;
                _appQr = QrCodes.Make(_appText);
            }
            return _appQr;
        }
    }

    public BitmapSource ConnectQr
    {
        get
        {
            if (_connectText != Url)
            {
                _connectText = Url;
                _connectQr = QrCodes.Make(_connectText);
            }
            return _connectQr;
        }
    }

    /// <summary>online/offline/idle, set by the view model from the live state.</summary>
    private string _status = "idle";

    public string Status
    {
        get => _status;
        private set
        {
            if (_status == value)
            {
                return;
            }
            _status = value;
            Melde(nameof(Status));
            Melde(nameof(StatusText));
        }
    }

    /// <summary>
    /// The status in words rather than colours.
    /// </summary>
    public string StatusText => Status switch
    {
        "online" => _geraete == 1 ? "Connected" : $"Connected - {_geraete} devices",
        "offline" => IsPaired
            ? "Paired with a monitor - the window opens in a moment"
            : "Waiting for a device - open the address below on it",
        _ => "Displays are switched off",
    };

    /// <summary>Set from the running engine's client count.</summary>
    private int _geraete;

    /// <summary>
    /// True when nothing is connected, so the card can say so and offer the address.
    /// </summary>
    public bool HasNoDevice => Devices.Count == 0;

    /// <summary>
    /// Keeps the device list in sync with the engine. Only actual changes produce
    /// collection events.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<ConnectedDeviceItem> Devices { get; } = new System.Collections.ObjectModel.ObservableCollection<ConnectedDeviceItem>();

    private void GeraeteNachfuehren(DaldeTix.Display.DisplayEngine engine)
    {
        // A stopped engine is treated as an empty list, so every row gets removed.
        IReadOnlyList<DaldeTix.Display.ConnectedDevice> connected = engine.IsRunning ? engine.DevicesOf(Model.Name) : new List<DaldeTix.Display.ConnectedDevice>();

        // Iterating backwards keeps RemoveAt from shifting rows that have not been checked yet.
        for (int i = Devices.Count - 1; i >= 0; i--)
        {
            if (connected.All(d => d.ClientId != Devices[i].ClientId))
            {
                Devices.RemoveAt(i);
            }
        }
        foreach (var device in connected)
        {
            var found = Devices.FirstOrDefault(d => d.ClientId == device.ClientId);
            if (found == null)
            {
                Devices.Add(new ConnectedDeviceItem(device));
            }
            else if (found.Name != device.Name)
            {
                Devices[Devices.IndexOf(found)] = new ConnectedDeviceItem(device);
            }
        }
        Melde(nameof(HasNoDevice));
    }

    /// <summary>
    /// Called on the ticking timer. Drives the Online/Offline state from the
    /// engine while it runs.
    /// </summary>
    internal void LiveAuffrischen(DaldeTix.Display.DisplayEngine engine)
    {
        GeraeteNachfuehren(engine);
        // The count is zero while stopped. StatusText reads it as one device "Connected" and three
        // devices "Connected - 3 devices".
        _geraete = engine.IsRunning ? engine.ConnectionCount(Model.Name) : 0;
        Status = !engine.IsRunning
            ? "idle"
            : _geraete > 0 ? "online" : "offline";
        // This is raised even when Status stays "online", because the device count can change on
        // its own, for example from 2 to 3.
        Melde(nameof(StatusText));
        // The address is refreshed on every tick, and the QR caches keep that from regenerating
        // images.
        AdresseAuffrischen();
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void Melde([System.Runtime.CompilerServices.CallerMemberName] string name = null) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
}

public sealed class DmxOption<T>
{
    public DmxOption(T value, string label)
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
