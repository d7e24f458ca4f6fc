using System.Collections.ObjectModel;
using System.Windows;
using DaldeTix.Core.Rules;

namespace DaldeTix.Services;

/// <summary>
/// Das Protokoll des Programms: jede Meldung mit Uhrzeit als Zeile, für die Anzeige gesammelt
/// (auf dem Thread des Fensters). Die ältesten Zeilen fallen ab <see cref="Hoechstens"/> weg.
/// </summary>
public sealed class MessageLog : IMessageLog
{
    public const int Hoechstens = 1000;

    public ObservableCollection<string> Entries { get; } = new();

    public void Write(string message)
    {
        var zeile = $"{DateTime.Now:HH:mm:ss}  {message}";
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess()) Eintragen(zeile);
        else dispatcher.BeginInvoke(() => Eintragen(zeile));
    }

    private void Eintragen(string zeile)
    {
        Entries.Add(zeile);
        while (Entries.Count > Hoechstens) Entries.RemoveAt(0);
    }
}
