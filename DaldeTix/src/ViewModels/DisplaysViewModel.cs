/*
 * Backs the displays settings page. Each configured DisplayDevice is wrapped in a DisplayItem.
 * Edits run Merken for undo, change the settings, call Speichern, then usually post a notice.
 * Between Attach and Detach, a one-second timer polls the display engine to keep each item's
 * status, connected devices and addresses current. While the pairing dialog is open, it also
 * updates the list of waiting devices. MonitorChoices lives here and all items share it; pairing a
 * monitor to one display takes it from any other. Einlesen rebuilds the items from the settings
 * and runs on Attach and after an undo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DaldeTix.Core.Rules;
using DaldeTix.Display;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// Ein anzeigbarer Monitor. Das Label ist fertig zusammengesetzt, damit das Dropdown es nur noch zeigt.
/// </summary>
public sealed class MonitorChoice(string deviceName, string label)
{
    /// <summary>Nicht gekoppelt: ein Gerät im Netzwerk.</summary>
    public const string NotPaired = "";

    /// <summary>
    /// Null becomes empty, which is the same as NotPaired.
    /// </summary>
    public string DeviceName { get; } = deviceName ?? string.Empty;
    public string Label { get; } = label;

    public override string ToString() => Label;

    /// <summary>
    /// Device names compare case-insensitively, and the hash lowercases to match, so differently
    /// cased names of one monitor are one entry.
    /// </summary>
    public override bool Equals(object? obj)
        => obj is MonitorChoice b && string.Equals(b.DeviceName, DeviceName, StringComparison.OrdinalIgnoreCase);

    public override int GetHashCode() => DeviceName.ToLowerInvariant().GetHashCode();
}

public sealed class DisplaysViewModel : INotifyPropertyChanged
{
    private readonly GameService _game = GameService.Current;
    /// <summary>
    /// Ticks only between Attach and Detach; each tick runs LiveAuffrischen.
    /// </summary>
    private readonly DispatcherTimer _live;
    private string _host;
    private DisplayItem? _gewaehlt;
    private bool _koppeln;
    private PairingItem? _gewaehltesGeraet;
    /// <summary>
    /// True between BeginMove and EndMove, so a drag records one undo step and saves once.
    /// </summary>
    private bool _ziehen;

    /// <summary>
    /// "Nicht gekoppelt" und alle Monitore außer dem des eigenen Fensters.
    /// </summary>
    public ObservableCollection<MonitorChoice> MonitorChoices { get; } = [];

    public ObservableCollection<DisplayItem> Displays { get; } = [];
    public ObservableCollection<PairingItem> PairingDevices { get; } = [];

    public DisplaysViewModel()
    {
        _live = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        _live.Tick += (_, _) => LiveAuffrischen();

        // Most commands take the bound item as parameter; one of the wrong type becomes null,
        // which each of these handlers ignores.
        AddCommand = new RelayCommand(_ => Hinzufuegen());
        DeleteCommand = new RelayCommand(p => Loeschen(p as DisplayItem));
        CopyCommand = new RelayCommand(p => Kopieren(p as string));
        ShowPanelCommand = new RelayCommand(p => Senden(p as DisplayItem, DisplayCommandKind.Page, "@panel"));
        BlackCommand = new RelayCommand(p => Senden(p as DisplayItem, DisplayCommandKind.Black, string.Empty));
        ReloadCommand = new RelayCommand(p => Senden(p as DisplayItem, DisplayCommandKind.Reload, string.Empty));

        StartPairingCommand = new RelayCommand(_ => IsPairingOpen = true);
        CancelPairingCommand = new RelayCommand(_ => IsPairingOpen = false);
        ConfirmPairingCommand = new RelayCommand(_ => Koppeln());
        ReleaseCommand = new RelayCommand(p => Loesen(p as ConnectedDeviceItem));

        // Without any local address, the URLs still need a host, so "localhost" is used; the first
        // address becomes the initial host.
        Hosts = DisplayEngine.LocalAddresses().ToList();
        if (Hosts.Count == 0)
            Hosts.Add("localhost");

        _host = Hosts[0];
        Einlesen();
    }

    internal DisplayService Dienst => _game.Display;
    internal DisplaySettings Settings => Dienst.Settings;

    // ===========================================================
    // Lebenszyklus
    // ===========================================================

    public void Attach()
    {
        // Removing before adding keeps a single subscription however often Attach is called.
        _game.Undo.Restored -= UndoGeholt;
        _game.Undo.Restored += UndoGeholt;

        PickLists.Current.RefreshDisplayPages();
        // Read in again: an undo while the page was hidden may have replaced the settings.
        Einlesen();
        _live.Start();
    }

    public void Detach()
    {
        _game.Undo.Restored -= UndoGeholt;
        _live.Stop();
    }

    /// <summary>
    /// Nach Rückgängig wird die Seite neu eingelesen.
    /// </summary>
    private void UndoGeholt(object? sender, EventArgs e)
        => Dispatcher.CurrentDispatcher.BeginInvoke(Einlesen, DispatcherPriority.Background);

    /// <summary>
    /// Each editing path calls this before it changes the settings and Speichern after, so one undo
    /// step covers one user action.
    /// </summary>
    internal void Merken(string was) => _game.Undo.Remember(was);

    internal void Speichern() => Dienst.Save();

    // ===========================================================
    // Einstellungen
    // ===========================================================

    public bool IsEnabled
    {
        get => Settings.Enabled;
        set
        {
            // An unchanged value writes no undo step and no log line.
            if (Settings.Enabled == value)
                return;

            Merken(value ? "Switched Displays on" : "Switched Displays off");
            Settings.Enabled = value;
            Speichern();
            _game.WriteLog(value ? "Displays switched on." : "Displays switched off.");

            Melde();
            // Refreshes at once rather than on the next tick, so a start error shows immediately.
            LiveAuffrischen();
        }
    }

    public string Port
    {
        get => Settings.Port.ToString(CultureInfo.InvariantCulture);
        set
        {
            var text = (value ?? string.Empty).Trim();

            // NumberStyles.None accepts digits only. " 8080 " passes after Trim, while "+8080",
            // "8,080" and "80" (below 1024) are rejected.
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var port)
                || port is < 1024 or > 65535)
            {
                Meldung("The port must be a number between 1024 and 65535.");
                // Announcing Port again makes the text box re-read the stored port and drop the
                // rejected text.
                Melde();
                return;
            }

            if (port == Settings.Port)
                return;

            Merken("Changed the display port");
            Settings.Port = port;
            Speichern();

            Melde();
            Meldung($"Port {port}. Devices that were connected need the new address.");
            LiveAuffrischen();
        }
    }

    public string? Message { get; private set; }

    internal void Meldung(string? text)
    {
        Message = text;
        Melde(nameof(Message));
    }

    /// <summary>
    /// Welche Monitore noch frei sind. Der des eigenen Fensters wird übersprungen.
    /// </summary>
    public void RefreshMonitors()
    {
        // With no main window the name is null, and no monitor is skipped, since no device name
        // equals null.
        var eigener = Monitors.Of(Application.Current?.MainWindow)?.DeviceName;
        var frei = Monitors.List()
            .Where(m => !string.Equals(m.DeviceName, eigener, StringComparison.OrdinalIgnoreCase))
            .ToList();

        var neu = new List<MonitorChoice>
        {
            new(MonitorChoice.NotPaired, "Not paired - a device in the network")
        };
        neu.AddRange(frei.Select(m => new MonitorChoice(m.DeviceName, m.Label)));

        // Monitore, an denen ein Bildschirm hängt, die aber nicht mehr angeschlossen sind
        foreach (DaldeTix.Display.DisplayDevice d
                 in Settings.Displays.Where(d => !string.IsNullOrEmpty(d.Monitor)
                                          && neu.All(c => !c.Equals(new MonitorChoice(d.Monitor, null)))))
        {
            // The Where runs lazily while this loop adds to neu. So when two displays name the
            // same missing monitor, the second sees the first's entry, and only one "(not
            // connected)" line appears. The throwaway MonitorChoice works because Equals looks
            // only at the device name.
            neu.Add(new MonitorChoice(d.Monitor, $"{d.Monitor} (not connected)"));
        }

        // Cleared and refilled rather than replaced, because every item hands this same collection
        // instance to its bindings.
        MonitorChoices.Clear();
        foreach (MonitorChoice c in neu) MonitorChoices.Add(c);

        // Each item re-reads its selected monitor against the new entries.
        foreach (DisplayItem d in Displays)
            d.MonitorAuffrischen();
    }

    public ICommand RefreshMonitorsCommand => new RelayCommand(_ => RefreshMonitors());

    /// <summary>
    /// Koppelt einen Bildschirm an einen Monitor. Hatte schon ein anderer Bildschirm diesen Monitor,
    /// wird jener entkoppelt.
    /// </summary>
    internal void KoppelnAn(DisplayItem zeile, MonitorChoice wahl)
    {
        // An empty DeviceName means unpairing. Picking the monitor the display already has does
        // nothing; a null current monitor counts as empty, so choosing "Not paired" for an
        // unpaired display is a no-op too.
        if (wahl == null || string.Equals(wahl.DeviceName, zeile.Model.Monitor ?? string.Empty, StringComparison.OrdinalIgnoreCase))
            return;

        Merken(wahl.DeviceName.Length == 0
            ? "Unpaired \"" + zeile.Name + "\""
            : "Paired \"" + zeile.Name + "\" with a monitor");

        // A monitor belongs to one display only: another display that has it is unpaired before
        // this one takes it.
        DisplayDevice? verdraengt = wahl.DeviceName.Length == 0
            ? null
            : Settings.Displays.FirstOrDefault(d => d != zeile.Model && string.Equals(d.Monitor, wahl.DeviceName, StringComparison.OrdinalIgnoreCase));

        if (verdraengt != null)
            verdraengt.Monitor = string.Empty;

        zeile.Model.Monitor = wahl.DeviceName;
        Speichern();

        // Der Bildschirm, der ihn eben noch hatte, hat ihn verloren
        foreach (DisplayItem anderer in Displays)
            anderer.MonitorAuffrischen();

        // The notice is chosen in order: unpairing, taking a monitor from another display, paired
        // while Displays are on, paired while off.
        Meldung(wahl.DeviceName.Length == 0
            ? "\"" + zeile.Name + "\" is a device in the network again."
            : verdraengt != null ? $"\"{zeile.Name}\" now shows on {wahl.Label}. \"{verdraengt.Name}\" was on it before and is not paired any more."
            : IsEnabled ? $"\"{zeile.Name}\" now shows on {wahl.Label}."
            : $"\"{zeile.Name}\" is paired with {wahl.Label}. It opens when “Use Displays” is on.");
    }

    // ===========================================================
    // Bildschirme
    // ===========================================================

    /// <summary>Die Adressen dieses Rechners, unter denen die Bildschirme ihn erreichen können.</summary>
    public List<string> Hosts { get; }

    public string Host
    {
        get => _host;
        set
        {
            // Blank or unchanged hosts are ignored; a new host changes every item's addresses and
            // QR codes.
            if (string.IsNullOrWhiteSpace(value) || value == _host)
                return;

            _host = value;
            Melde();

            foreach (DisplayItem d in Displays)
                d.AdresseAuffrischen();
        }
    }

    /// <summary>
    /// Der Port, unter dem der Sender gerade zu erreichen ist. Ist der Sendeteil aus, gilt der
    /// gespeicherte.
    /// </summary>
    internal int AktuellerPort => Dienst.Engine.IsRunning ? Dienst.Engine.Port : Settings.Port;

    /// <summary>
    /// Uses the running engine's port while it runs, which can differ from the saved port.
    /// </summary>
    internal string UrlFuer(DisplayDevice d, bool kiosk) => DisplayEngine.AddressFor(_host, AktuellerPort, d, kiosk);

    /// <summary>
    /// Die Adresse, unter der die Displays-App geladen wird.
    /// </summary>
    internal string AppUrl => $"http://{_host}:{AktuellerPort}/display-app";

    internal bool AppAvailable => File.Exists(DisplayService.AppFilePath);

    // ===========================================================
    // Bildschirme bearbeiten
    // ===========================================================

    public DisplayItem? SelectedDisplay
    {
        get => _gewaehlt;
        set
        {
            // Keeps the items' IsSelected flags in step: the old item is cleared, the new one set,
            // and HasDisplay follows.
            if (ReferenceEquals(_gewaehlt, value))
                return;

            if (_gewaehlt != null)
                _gewaehlt.IsSelected = false;

            _gewaehlt = value;

            if (_gewaehlt != null)
                _gewaehlt.IsSelected = true;

            Melde();
            Melde(nameof(HasDisplay));
        }
    }

    public bool HasDisplay => SelectedDisplay != null;

    public void Einlesen()
    {
        // The selection is restored by name because the items are rebuilt as new objects. If that
        // name is gone, the first display is chosen, or none when the list is empty.
        var gewaehlt = SelectedDisplay?.Name;

        Displays.Clear();
        foreach (DisplayDevice d in Settings.Displays)
            Displays.Add(new DisplayItem(this, d));

        SelectedDisplay = Displays.FirstOrDefault(d => d.Name == gewaehlt) ?? Displays.FirstOrDefault();
        RefreshMonitors();

        Melde(nameof(IsEnabled));
        Melde(nameof(Port));
        LiveAuffrischen();
    }

    internal void LiveAuffrischen()
    {
        foreach (DisplayItem d in Displays)
            d.LiveAuffrischen(Dienst.Engine);

        WartendeNachfuehren();

        // A start error while enabled but not running takes precedence over a window problem; with
        // neither, the current message stays.
        if (Settings.Enabled && !Dienst.Engine.IsRunning && !string.IsNullOrEmpty(Dienst.Engine.StartError))
            Meldung(Dienst.Engine.StartError);
        else if (Settings.Enabled && !string.IsNullOrEmpty(Dienst.WindowProblem))
            Meldung(Dienst.WindowProblem);
    }

    public ICommand AddCommand { get; }
    public ICommand DeleteCommand { get; }
    public ICommand CopyCommand { get; }
    public ICommand ShowPanelCommand { get; }
    public ICommand BlackCommand { get; }
    public ICommand ReloadCommand { get; }

    private void Hinzufuegen()
    {
        var d = new DisplayDevice { Name = Settings.NewName("Display") };
        Merken("Added display \"" + d.Name + "\"");

        Settings.Displays.Add(d);
        Speichern();

        var zeile = new DisplayItem(this, d);
        // The item is appended after the settings entry, so both lists keep the same order.
        Displays.Add(zeile);
        SelectedDisplay = zeile;

        Meldung("Added \"" + d.Name + "\". Open its address on the device that should be this display.");
    }

    private void Loeschen(DisplayItem? zeile)
    {
        if (zeile == null)
            return;

        Merken("Deleted display \"" + zeile.Name + "\"");

        // The index is taken before removal so the selection can stay at that position. Deleting
        // index 2 of three leaves two, and Math.Min(2, 1) selects index 1. Deleting the only
        // display gives Math.Min(0, -1) = -1, and ElementAtOrDefault returns null.
        var index = Displays.IndexOf(zeile);
        Settings.Displays.Remove(zeile.Model);
        Speichern();

        Displays.Remove(zeile);
        SelectedDisplay = Displays.ElementAtOrDefault(Math.Min(index, Displays.Count - 1));

        // Counted by name after the display is gone, to warn about rules that still refer to it.
        var uses = Dienst.CountUses(zeile.Name);
        Meldung(uses > 0
            ? $"Deleted \"{zeile.Name}\". {uses} place(s) in the rules still point to it - Undo brings it back."
            : "Deleted \"" + zeile.Name + "\". Undo brings it back.");
    }

    /// <summary>
    /// Umbenennen. Schreibt die Stellen in den Regeln gleich mit um, die an dem Namen hängen.
    /// </summary>
    internal bool Umbenennen(DisplayItem zeile, string neu)
    {
        neu = (neu ?? string.Empty).Trim();

        string alt = zeile.Model.Name;
        // Empty or identical names return false without a notice. This identity check is
        // case-sensitive, while the duplicate check below ignores case and skips this display, so
        // "display 1" can replace "Display 1".
        if (neu.Length == 0 || neu == alt)
            return false;

        if (Settings.Displays.Any(d => d != zeile.Model && string.Equals(d.Name, neu, StringComparison.OrdinalIgnoreCase)))
        {
            Meldung("\"" + neu + "\" is already the name of another display.");
            return false;
        }

        Merken("Renamed display \"" + alt + "\"");
        zeile.Model.Name = neu;
        // Rules that use the old name are rewritten within the same undo step.
        Dienst.RenameInRules(alt, neu);
        Speichern();

        return true;
    }

    private void Senden(DisplayItem? zeile, DisplayCommandKind art, string datei)
    {
        if (zeile == null)
            return;

        // Test commands are sent only while Displays are on.
        if (!IsEnabled)
        {
            Meldung("Switch on “Use Displays” to test.");
            return;
        }

        Dienst.Engine.Send(new DisplayCommand(zeile.Name, art, datei, "", "", false, 100d, false));
    }

    private void Kopieren(string? text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        try
        {
            // Clipboard.SetText throws ExternalException when the clipboard cannot be opened,
            // which the catch turns into a notice.
            Clipboard.SetText(text);
            Meldung("Address copied.");
        }
        catch (System.Runtime.InteropServices.ExternalException)
        {
            // Die Ablage ist manchmal belegt (Remote-Sitzung, ein anderes Programm).
            Meldung("The clipboard is busy - try again.");
        }
    }

    // ===========================================================
    // Koppeln
    // ===========================================================

    public ICommand StartPairingCommand { get; }
    public ICommand CancelPairingCommand { get; }
    public ICommand ConfirmPairingCommand { get; }
    public ICommand ReleaseCommand { get; }

    /// <summary>Die wartenden Geräte erst zeigen, wenn man koppeln will.</summary>
    public bool IsPairingOpen
    {
        get => _koppeln;
        set
        {
            if (_koppeln == value)
                return;

            _koppeln = value;

            // Opening or closing drops any selected device and resyncs the list. While closed, the
            // list empties, because no devices are taken from the engine.
            SelectedPairing = null;
            WartendeNachfuehren();
            Melde();
        }
    }

    public PairingItem? SelectedPairing
    {
        get => _gewaehltesGeraet;
        set
        {
            if (ReferenceEquals(_gewaehltesGeraet, value))
                return;

            _gewaehltesGeraet = value;
            Melde();
            Melde(nameof(CanPair));
        }
    }

    public bool CanPair => SelectedPairing != null && SelectedDisplay != null;

    public bool HasNoWaitingDevice => PairingDevices.Count == 0;

    private void WartendeNachfuehren()
    {
        if (Dienst?.Engine == null)
            return;

        // Waiting devices are listed only while the dialog is open and the engine runs.
        IReadOnlyList<WaitingDevice> wartend = _koppeln && Dienst.Engine.IsRunning
            ? Dienst.Engine.WaitingDevices
            : [];

        // Erst was weg ist, dann was dazukommt: die Reihenfolge bleibt, wie das Gerät sich gemeldet hat
        for (int i = PairingDevices.Count - 1; i >= 0; i--)
            if (wartend.All(w => w.Id != PairingDevices[i].Id))
                PairingDevices.RemoveAt(i);

        foreach (WaitingDevice w in wartend)
        {
            // Known entries stay; one whose name or address changed is replaced in place, so it
            // keeps its position.
            PairingItem? vorhanden = PairingDevices.FirstOrDefault(p => p.Id == w.Id);
            if (vorhanden == null)
                PairingDevices.Add(new PairingItem(w));
            else if (vorhanden.Name != w.Name || vorhanden.Address != w.Address)
                PairingDevices[PairingDevices.IndexOf(vorhanden)] = new PairingItem(w);
        }

        // Die Auswahl gilt nur, solange das Gerät noch wartet
        if (SelectedPairing != null && PairingDevices.All(p => p.Id != SelectedPairing.Id))
            SelectedPairing = null;

        // Both are derived from the list and the selection, so they are announced after every
        // sync.
        Melde(nameof(HasNoWaitingDevice));
        Melde(nameof(CanPair));
    }

    private void Koppeln()
    {
        PairingItem? geraet = SelectedPairing;
        DisplayItem? zeile = SelectedDisplay;
        if (geraet == null || zeile == null)
            return;

        // The dialog closes only when Pair succeeds; otherwise the list is resynced from the
        // engine before the notice.
        if (Dienst.Engine.Pair(geraet.Id, zeile.Name))
        {
            IsPairingOpen = false;
            Meldung($"\"{geraet.Name}\" is now \"{zeile.Name}\". It opens in a moment.");
        }
        else
        {
            // Es ist in der Zwischenzeit gegangen oder hat sich neu gemeldet; die Engine ist die
            // Wahrheit, nicht der Dialog
            WartendeNachfuehren();
            Meldung("\"" + geraet.Name + "\" is gone - is the app still open? Open it again and try once more.");
        }
    }

    private void Loesen(ConnectedDeviceItem? geraet)
    {
        if (geraet == null)
            return;

        // The notice depends on whether Release still found the client.
        Meldung(Dienst.Engine.Release(geraet.ClientId)
            ? $"\"{geraet.Name}\" let go of \"{geraet.Display}\". The app waits to be paired again; a browser keeps showing the page."
            : "\"" + geraet.Name + "\" is not connected any more.");
    }

    // ===========================================================
    // Ziehen zum Sortieren
    // ===========================================================

    public void BeginMove()
    {
        // A second BeginMove during the same drag records nothing.
        if (_ziehen) return;
        _ziehen = true;
        Merken("Reordered displays");
    }

    public void EndMove()
    {
        if (_ziehen)
        {
            _ziehen = false;
            // Saved once per drag; EndMove without BeginMove does nothing.
            Speichern();
        }
    }

    /// <summary>
    /// Hands the shared reorder helper the visible items, the settings list, and the mapping from
    /// an item to its DisplayDevice.
    /// </summary>
    public void MoveDisplay(DisplayItem a, DisplayItem b, bool danach)
        => DmxViewModel.Verschieben(Displays, Settings.Displays, a, b, danach, z => z.Model);

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Melde([CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// A device that is discovered but not yet shown.
public sealed class PairingItem
{
    public PairingItem(WaitingDevice device)
    {
        Id = device.Id;
        Name = device.Name;
        Address = device.Address;
        // Built once from the WaitingDevice; a changed name or address is picked up by replacing
        // the item, not by updating it.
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
        // A device that reports a DeviceId counts as running the Display App; otherwise it is a
        // browser.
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
            // Umbenennen may reject the name. The notices below make the binding re-read
            // Model.Name, so a rejected name snaps back to the stored one.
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
            value = (value ?? string.Empty).Trim();
            // After trimming, an unchanged start page records no undo step.
            if (value == Model.StartPage)
            {
                return;
            }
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
            // Unpaired displays describe their start page; a blank one means the display starts
            // black.
            if (string.IsNullOrEmpty(Model.Monitor))
            {
                return string.IsNullOrWhiteSpace(Model.StartPage)
                    ? "starts black"
                    : "starts with " + Model.StartPage;
            }
            var choice = MonitorChoices.FirstOrDefault(c => c.DeviceName == Model.Monitor);
            // Falls back to the raw device name when no entry has exactly that name.
            return "on " + (choice?.Label ?? Model.Monitor);
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<MonitorChoice> MonitorChoices => _seite.MonitorChoices;

    public MonitorChoice SelectedMonitor
    {
        // Returns null when the stored monitor is not among MonitorChoices; a null Monitor matches
        // the NotPaired entry.
        get => MonitorChoices.FirstOrDefault(c => c.DeviceName.Equals(Model.Monitor ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        set
        {
            // The page decides; the notices after it let the combo box show what was actually
            // stored, even when nothing changed.
            _seite.KoppelnAn(this, value);
            Melde(nameof(SelectedMonitor));
            Melde(nameof(Summary));
        }
    }

    public bool IsPaired => !string.IsNullOrEmpty(Model.Monitor);

    /// <summary>
    /// Called after any monitor change, since unpairing another display changes this one's
    /// selection and status too.
    /// </summary>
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

    /// <summary>
    /// Raised on a host change and on every tick. The QR getters rebuild only when their text
    /// changed, so an unchanged address costs little.
    /// </summary>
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
            // A new bitmap is made only when the address differs from the one last encoded.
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
        // While the engine is stopped, the list is synced against an empty one, so every entry is
        // removed.
        IReadOnlyList<DaldeTix.Display.ConnectedDevice> connected = engine.IsRunning ? engine.DevicesOf(Model.Name) : new List<DaldeTix.Display.ConnectedDevice>();

        // Removing backwards keeps the remaining indices valid while RemoveAt shifts later
        // entries.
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
                // Only a name change replaces an entry, swapped in place so its position stays.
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
        // The count is set before Status because the Status setter announces StatusText, which
        // reads it.
        _geraete = engine.IsRunning ? engine.ConnectionCount(Model.Name) : 0;
        // A running engine with 2 connections gives "online" and "Connected - 2 devices"; running
        // with none gives "offline"; stopped gives "idle".
        Status = !engine.IsRunning
            ? "idle"
            : _geraete > 0 ? "online" : "offline";
        // Announced again because the count can change while Status stays "online", and the setter
        // then returns without a notice.
        Melde(nameof(StatusText));
        AdresseAuffrischen();
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void Melde([System.Runtime.CompilerServices.CallerMemberName] string name = null) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
}
