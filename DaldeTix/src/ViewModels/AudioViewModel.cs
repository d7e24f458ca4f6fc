/*
 * View model for an audio settings page: it lists output devices and expected channel counts,
 * saves the user's choice, shows the result of the device check, plays a test tone per speaker and
 * re-applies the output on request. The constructor builds the choices and commands, fills the
 * speaker list and loads the saved setting through Laden. Changing either selection persists it
 * through Speichern, which re-checks and refreshes the status. Uebernehmen reopens the shared
 * mixer on a worker thread and then rebuilds the speakers and status. The flag _laedt keeps
 * Laden's own updates from being saved back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using DaldeTix.Services;

namespace DaldeTix.ViewModels;

/// <summary>
/// An entry with an empty Id and Name is the "Windows default" row that Laden always puts first;
/// Text is what the list shows.
/// </summary>
public sealed record AudioDeviceOption(string Id, string Name, string Text);
/// <summary>
/// Channels 0 means no channel check.
/// </summary>
public sealed record AudioChannelsOption(int Channels, string Text);
/// <summary>
/// Index is the zero-based channel that Pruefton writes to.
/// </summary>
public sealed record AudioSpeaker(int Index, string Text);

public sealed class AudioViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Only the first eight channels get a position name; any further channel is shown by its
    /// number alone.
    /// </summary>
    private static readonly string[] Lautsprecher =
        ["Front left", "Front right", "Center", "Subwoofer", "Rear left", "Rear right", "Side left", "Side right"];

    /// <summary>
    /// Starts as "in order" with no message, so no problem is shown before LageZeigen first runs.
    /// </summary>
    private Tonlage _lage = new(true, string.Empty, 0, string.Empty);
    /// <summary>
    /// Laden sets this in the constructor, before any binding reads it.
    /// </summary>
    private AudioDeviceOption _device = null!;
    private AudioChannelsOption _expected = null!;
    /// <summary>
    /// True while Laden rebuilds the lists, so Speichern does nothing during that time.
    /// </summary>
    private bool _laedt;
    private bool _wendetAn;

    public ObservableCollection<AudioDeviceOption> Devices { get; } = [];
    public ObservableCollection<AudioSpeaker> Speakers { get; } = [];

    /// <summary>Fragt den Anwender, ob trotzdem uebernommen werden soll.</summary>
    public Func<string, string, bool> Confirm { get; set; } = (titel, frage) => Dialog.Fragen(titel, frage, true);

    /// <summary>Nimmt die geänderte Audio-Einstellung in Betrieb.</summary>
    internal Action Wechseln { get; set; } = Tonmischer.NeuOeffnen;

    /// <summary>Liest, ob gerade ein Spiel laeuft.</summary>
    internal Func<bool> SpielLaeuft { get; set; } = () => GameService.Current.IsRunning || GameService.Current.IsProlog;

    public AudioViewModel()
    {
        ExpectedChoices =
        [
            new AudioChannelsOption(0, "Don't check"),
            new AudioChannelsOption(2, "Stereo"),
            new AudioChannelsOption(6, "5.1 (6 channels)"),
            new AudioChannelsOption(8, "7.1 (8 channels)")
        ];

        RefreshCommand = new RelayCommand(_ => Laden());
        OpenWindowsSoundCommand = new RelayCommand(_ =>
        {
            try
            {
                Process.Start(new ProcessStartInfo { FileName = "control.exe", Arguments = "mmsys.cpl,,0", UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Dialog.Melden("Could not open the Windows sound settings", ex.Message);
            }
        });
        // A parameter that is not an AudioSpeaker becomes null, which Anspielen ignores.
        TestSpeakerCommand = new RelayCommand(p => Anspielen(p as AudioSpeaker));
        // The command is disabled while nothing is pending or a switch is running; IsApplying and
        // LageZeigen force WPF to re-query this.
        ApplyCommand = new RelayCommand(_ => Uebernehmen(), _ => HasPendingChange && !IsApplying);
        LautsprecherZeigen();
        // The event may be raised off the UI thread, so LageZeigen is queued on the dispatcher;
        // without a running Application nothing is queued.
        Tonwahl.Geaendert += () => System.Windows.Application.Current?.Dispatcher.BeginInvoke(LageZeigen);
        Laden();
    }

    public IReadOnlyList<AudioChannelsOption> ExpectedChoices { get; }
    public ICommand RefreshCommand { get; }
    public ICommand OpenWindowsSoundCommand { get; }
    public ICommand TestSpeakerCommand { get; }

    public ICommand ApplyCommand { get; }

    public bool IsApplying
    {
        get => _wendetAn;
        private set { _wendetAn = value; Melden(nameof(IsApplying)); CommandManager.InvalidateRequerySuggested(); }
    }

    /// <summary>
    /// Set only by LageZeigen.
    /// </summary>
    public bool HasPendingChange { get; private set; }

    void LautsprecherZeigen()
    {
        Speakers.Clear();

        // Genau so viele Lautsprecher wie der gemeinsame Strom Kanaele hat.
        var anzahl = Tonmischer.Gemeinsam.Kanaele;
        // With 6 channels this gives "1 · Front left" to "6 · Rear right"; with 10 channels,
        // entries 9 and 10 show only "9" and "10".
        for (var i = 0; i < anzahl; i++)
        {
            Speakers.Add(new AudioSpeaker(i, i < Lautsprecher.Length ? $"{i + 1} · {Lautsprecher[i]}" : $"{i + 1}"));
        }
    }

    /// <summary>
    /// async void, so every failure of Wechseln is caught here. The IsApplying check stops a second
    /// run while one is still switching.
    /// </summary>
    internal async void Uebernehmen()
    {
        if (IsApplying) return;

        // Die Karte zu schliessen stoppt im Spiel alle laufenden Klaenge. Also nachfragen.
        if (SpielLaeuft() && !Confirm("Apply while the game is running?", "The sound card is closed and opened again. Every sound that is playing right now stops - a looping ambience stays silent until a rule plays it again.\n\nApply now?"))
        {
            return;
        }

        // Set before the await so that ApplyCommand is disabled and repeated clicks return early.
        IsApplying = true;
        try
        {
            // Reopening runs off the UI thread; the steps after the await continue on the caller's
            // context.
            await Task.Run(Wechseln);
            // Logged only when Wechseln did not throw.
            GameService.Current.WriteLog("Audio output switched: " + Tonwahl.Aufstellung(Tonmischer.Gemeinsam.Kanaele) + ".");
        }
        catch (Exception ex)
        {
            Dialog.Melden("Could not apply the audio settings", ex.Message);
        }
        finally
        {
            IsApplying = false;
        }

        // Die Lage gilt erst nach dem Umbau. Erst dann nachsehen.
        LautsprecherZeigen();
        // These refresh steps also run after a failed switch, so the page shows the state that is
        // actually in place.
        Tonwahl.Nachsehen();
        LageZeigen();
        Hinweise.Current.Auffrischen();
    }
    public AudioDeviceOption SelectedDevice
    {
        get => _device;
        // Every accepted change is saved at once through Speichern.
        set
        {
            // Eine leere Auswahl kann WPF setzen, wenn die aktuelle Karte nicht mehr
            // in der eben neu geladenen Liste ist. Da ist nichts zu speichern.
            if (value is null || ReferenceEquals(_device, value)) return;
            _device = value; Melden(nameof(SelectedDevice));
            Speichern();
        }
    }

    public AudioChannelsOption SelectedExpected
    {
        get => _expected;
        set
        {
            if (value is null || ReferenceEquals(_expected, value)) return;
            _expected = value; Melden(nameof(SelectedExpected));
            Speichern();
        }
    }

    public bool IsOk => _lage.InOrdnung;
    public bool HasProblem => !_lage.InOrdnung;
    public string ProblemText => _lage.Meldung;

    /// <summary>Was der Anwender vom Tonbetrieb sehen soll.</summary>
    public string RunningText =>
        "DaldeTix is playing in " + Tonwahl.Aufstellung(Tonmischer.Gemeinsam.Kanaele)
        + (Tonmischer.Gemeinsam.NurStereoAngenommen ? " - the device did not accept more channels." : ".");

    void Laden()
    {
        _laedt = true;
        try
        {
            var einstellung = Tonwahl.Einstellung;
            var geraete = Tonwahl.Geraete();
            // The current default device only labels the first row.
            var aktuell = geraete.FirstOrDefault(g => g.IstStandard);

            Devices.Clear();
            Devices.Add(new AudioDeviceOption(string.Empty, string.Empty,
                aktuell is null ? "Windows default" : "Windows default - currently " + aktuell.Name));
            foreach (var geraet in geraete)
            {
                Devices.Add(new AudioDeviceOption(geraet.Id, geraet.Name, geraet.Name + " (" + Tonwahl.Aufstellung(geraet.Kanaele) + ")"));
            }

            // Erst ueber die Kennung, dann ueber den Namen.
            var gewaehlt = Devices.FirstOrDefault(d => d.Id == einstellung.DeviceId)
                ?? (string.IsNullOrEmpty(einstellung.DeviceId)
                    ? Devices[0]
                    : Devices.FirstOrDefault(d => d.Name.Length > 0 && string.Equals(d.Name, einstellung.DeviceName, StringComparison.OrdinalIgnoreCase)));

            // Neither Id nor name matched a listed device.
            if (gewaehlt is null)
            {
                // Das Geraet steht nicht in der Liste. Die Wahl von vorher faellt so nicht still
                // auf die Standardkarte zurueck; sichtbar bleibt, dass sie fehlt.
                gewaehlt = new AudioDeviceOption(einstellung.DeviceId, einstellung.DeviceName, einstellung.DeviceName + " (not connected)");
                Devices.Add(gewaehlt);
            }

            // The backing fields are set directly, so the setters, and with them Speichern, do not
            // run.
            _device = gewaehlt;
            // A saved channel count not in the list, such as 4, falls back to "Don't check".
            _expected = ExpectedChoices.FirstOrDefault(c => c.Channels == einstellung.ExpectedChannels) ?? ExpectedChoices[0];
            Melden(nameof(SelectedDevice));
            Melden(nameof(SelectedExpected));
        }
        finally
        {
            _laedt = false;
        }

        // Placed after the finally, so this is skipped if loading threw.
        Tonwahl.Nachsehen();
        LageZeigen();
    }

    void Speichern()
    {
        // Nothing is saved during Laden or before both selections exist.
        if (_laedt || _device is null || _expected is null) return;

        try
        {
            Tonwahl.Speichern(new Toneinstellung { DeviceId = _device.Id, DeviceName = _device.Name, ExpectedChannels = _expected.Channels });
        }
        catch (Exception ex)
        {
            Dialog.Melden("Could not save the audio settings", ex.Message);
            // After a failed save the status is not refreshed.
            return;
        }

        Tonwahl.Nachsehen();
        LageZeigen();
        Hinweise.Current.Auffrischen();
    }

    void LageZeigen()
    {
        // While Tonwahl is not checking, the page always shows no problem.
        _lage = Tonwahl.WirdGeprueft ? Tonwahl.AktuelleLage : new Tonlage(true, string.Empty, 0, string.Empty);
        Melden(nameof(IsOk));
        Melden(nameof(HasProblem));
        Melden(nameof(ProblemText));
        Melden(nameof(RunningText));

        // Compares the saved setting with the current device list; this drives whether
        // ApplyCommand is enabled.
        HasPendingChange = Tonwahl.StehtAus(Tonwahl.Einstellung, Tonwahl.Geraete());
        Melden(nameof(HasPendingChange));
        CommandManager.InvalidateRequerySuggested();
    }

    static void Anspielen(AudioSpeaker? lautsprecher)
    {
        if (lautsprecher is null) return;

        try
        {
            var mischer = Tonmischer.Gemeinsam;
            // A new voice is created for each click and plays through the shared mixer in its
            // format.
            var probe = new Tonstimme(mischer, new Pruefton(mischer.Format, lautsprecher.Index), null, 1d, 0d);
            probe.Play();
        }
        catch (Exception ex)
        {
            Dialog.Melden("Could not play the test tone", ex.Message);
        }
    }

    void Melden(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>Probeton auf genau einem Kanal.</summary>
    internal sealed class Pruefton : NAudio.Wave.ISampleProvider
    {
        readonly int _kanal;
        readonly int _rahmenGesamt;
        int _rahmen;

        public Pruefton(NAudio.Wave.WaveFormat format, int kanal)
        {
            WaveFormat = format;
            // A channel beyond the format is clamped, so index 7 on a stereo format plays on
            // channel 1.
            _kanal = Math.Clamp(kanal, 0, format.Channels - 1);
            // The tone lasts 0.8 s, for example 38400 frames at 48000 Hz.
            _rahmenGesamt = (int)(format.SampleRate * 0.8);
        }

        public NAudio.Wave.WaveFormat WaveFormat { get; }

        public int Read(float[] buffer, int offset, int count)
        {
            var kanaele = WaveFormat.Channels;
            // Only whole frames are written and never past the end. For stereo, count 1001 gives
            // 500 frames. Once all frames are done it returns 0, which ends the tone.
            var rahmen = Math.Min(count / kanaele, _rahmenGesamt - _rahmen);
            // Only the written frames are cleared, so every other channel stays silent.
            Array.Clear(buffer, offset, rahmen * kanaele);
            for (var i = 0; i < rahmen; i++)
            {
                // A 440 Hz sine at amplitude 0.3. Its phase continues from _rahmen, so consecutive
                // reads join without a jump.
                buffer[offset + i * kanaele + _kanal] = (float)(0.3 * Math.Sin(2 * Math.PI * 440 * (_rahmen + i) / WaveFormat.SampleRate));
            }
            _rahmen += rahmen;
            return rahmen * kanaele;
        }
    }
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
}
