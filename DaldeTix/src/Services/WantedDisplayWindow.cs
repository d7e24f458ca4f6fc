namespace DaldeTix.Services;

/// <summary>Was auf einem Ausgabegerät laufen soll - Schlüssel wie im Server (DisplayDevice.Key).</summary>
public sealed record WantedDisplayWindow(string Key, string Url, string Monitor);
