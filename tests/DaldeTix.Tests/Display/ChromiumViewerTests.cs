/*
 * Runs a real headless Chromium against a display engine on loopback. It checks that a page served
 * from the content folder loads the shared script, receives the engine's state and reports a value
 * back. The engine is configured and given its state before the browser starts, so the page's
 * first state callback already carries the chapter. The browser is killed and the temp folder
 * removed whether the checks pass or not. Without Chromium at the fixed path, the test writes a
 * note and returns as passed.
 */
using System.Diagnostics;
using System.Net;
using DaldeTix.Display;
using Xunit.Abstractions;

namespace DaldeTix.Tests.Display;

/// <summary>A real viewer: headless Chromium opens a display's address on loopback.</summary>
public sealed class ChromiumViewerTests(ITestOutputHelper output)
{
    private const string Chromium = "/usr/bin/chromium";

    [Fact]
    public async Task Chromium_shows_the_start_page_which_gets_the_state_and_reports_back()
    {
        if (!File.Exists(Chromium))
        {
            output.WriteLine($"{Chromium} is not installed - the run with a real viewer is skipped.");
            return;
        }

        // Everything the run writes, the page and the browser profile, lives under one temp folder
        // that the finally block deletes.
        var folder = Directory.CreateTempSubdirectory("daldetix-chromium-").FullName;
        var page = Directory.CreateDirectory(Path.Combine(folder, "content", "hello")).FullName;
        // The page reports the chapter back as soon as a state carrying one arrives.
        File.WriteAllText(Path.Combine(page, "index.html"), """
            <!DOCTYPE html><script src="/daldetix.js"></script>
            <script>DaldeTix.onState(function (v) { if (v.chapter) DaldeTix.report('chapter', v.chapter); });</script>
            """);

        var settings = new DisplaySettings { Port = 0 };
        settings.Displays.Add(new DisplayDevice { Name = "Hall", StartPage = "hello" });
        using var engine = new DisplayEngine { DiscoveryAddress = IPAddress.Loopback, ContentFolder = () => Path.Combine(folder, "content") };
        var reported = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Only Hall's chapter report completes the task. Continuations run asynchronously so the
        // engine's thread is not held by the awaiting test.
        engine.Reported += (display, name, value) => { if (display == "Hall" && name == "chapter") reported.TrySetResult(value); };
        engine.Update(settings);
        engine.Start();
        engine.SetState(new Dictionary<string, string> { ["chapter"] = "Lab" });

        var start = new ProcessStartInfo(Chromium) { RedirectStandardError = true, RedirectStandardOutput = true };
        // A throwaway profile and disabled background services keep the browser to the one page.
        // The last argument is the display's own address on the engine's port.
        foreach (var flag in new[] { "--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
                     "--disable-background-networking", "--disable-component-update", "--disable-sync",
                     "--user-data-dir=" + Path.Combine(folder, "profile"),
                     DisplayEngine.AddressFor("127.0.0.1", engine.Port, settings.Displays[0]) })
            start.ArgumentList.Add(flag);

        using var browser = Process.Start(start)!;
        // Both output streams are drained in the background so the browser never blocks on a full
        // pipe.
        browser.BeginErrorReadLine();
        browser.BeginOutputReadLine();
        try
        {
            Assert.Equal("Lab", await reported.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            // Exactly one viewer, the browser, is connected to Hall.
            Assert.Equal(1, engine.ConnectionCount("Hall"));
        }
        finally
        {
            // Killing the whole process tree ends Chromium's helper processes too, so none holds
            // the folder open when it is deleted.
            browser.Kill(entireProcessTree: true);
            await browser.WaitForExitAsync().WaitAsync(TimeSpan.FromSeconds(10));
            Directory.Delete(folder, true);
        }
    }
}
