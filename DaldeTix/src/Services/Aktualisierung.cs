using System.IO;
using System.Text.Json;
using Velopack;
using Velopack.Sources;

namespace DaldeTix.Services;

/// <summary>
/// Neue Versionen über Velopack. Woher sie kommen, ist eine Einstellung dieses Rechners
/// (<see cref="Datei"/>, Feld <c>Feed</c>: eine Web-Adresse oder ein Ordner); im Code steht keine.
/// </summary>
public static class Aktualisierung
{
    public static string Datei => Path.Combine(AppPaths.BaseFolder, "Update.json");

    /// <summary>Die laufende Version.</summary>
    public static string Version =>
        AppPaths.InstallierteVersion ?? typeof(Aktualisierung).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";

    /// <summary>Die eingestellte Quelle der Updates; null, wenn keine eingestellt ist.</summary>
    public static IUpdateSource? EchteQuelle()
    {
        string? feed = null;
        try
        {
            if (File.Exists(Datei))
                feed = JsonSerializer.Deserialize<Einstellung>(File.ReadAllText(Datei))?.Feed?.Trim();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException) { }
        if (string.IsNullOrEmpty(feed)) return null;
        return Uri.TryCreate(feed, UriKind.Absolute, out var adresse) && (adresse.Scheme == Uri.UriSchemeHttp || adresse.Scheme == Uri.UriSchemeHttps)
            ? new SimpleWebSource(adresse)
            : new SimpleFileSource(new DirectoryInfo(feed));
    }

    /// <summary>
    /// Sieht nach einer neueren Version; gibt es eine, fragt es, lädt sie und startet neu.
    /// </summary>
    /// <param name="aufWunsch">Im Menü gefragt: dann wird auch gemeldet, wenn es nichts gibt.</param>
    /// <param name="fortschritt">Download-Fortschritt in Prozent.</param>
    public static async Task PruefenAsync(IUpdateSource? quelle, bool aufWunsch, Action<int> fortschritt)
    {
        if (quelle is null)
        {
            if (aufWunsch)
                Dialog.Melden("DaldeTix update", "No update address is set. Put it as \"Feed\" into\n" + Datei);
            return;
        }

        var verwalter = new UpdateManager(quelle);
        if (!verwalter.IsInstalled)
        {
            if (aufWunsch) Dialog.Melden("DaldeTix update", "Updates work only in an installed DaldeTix.");
            return;
        }

        var neu = await verwalter.CheckForUpdatesAsync();
        if (neu is null)
        {
            if (aufWunsch) Dialog.Melden("DaldeTix update", $"DaldeTix {Version} is up to date.");
            return;
        }

        if (!Dialog.Fragen("DaldeTix update",
                $"DaldeTix {neu.TargetFullRelease.Version} is available (this is {Version}).\n\nDownload it and restart DaldeTix now?"))
            return;
        await verwalter.DownloadUpdatesAsync(neu, fortschritt);
        verwalter.ApplyUpdatesAndRestart(neu.TargetFullRelease);
    }

    private sealed class Einstellung
    {
        public string? Feed { get; set; }
    }
}
