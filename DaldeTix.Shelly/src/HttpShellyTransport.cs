using System.Net;

namespace DaldeTix.Shelly;

/// <summary>
/// Talks to a Shelly over HTTP on the local network, with a timeout of two
/// seconds per request.
/// </summary>
public sealed class HttpShellyTransport : IShellyTransport, IDisposable
{
    private readonly HttpClient _http = new() { Timeout = TimeSpan.FromSeconds(2) };

    public async Task<string> GetAsync(string host, string pathAndQuery, CancellationToken cancellationToken)
    {
        var address = host.Contains("://", StringComparison.Ordinal) ? host.TrimEnd('/') : "http://" + host.Trim().TrimEnd('/');
        using var antwort = await _http.GetAsync(address + pathAndQuery, cancellationToken).ConfigureAwait(false);

        // Checked before EnsureSuccessStatusCode, so a password-protected device gets a message
        // saying what to do rather than a bare 401.
        if (antwort.StatusCode == HttpStatusCode.Unauthorized)
            throw new HttpRequestException("The device asks for a password. Switch the password off on the device.");

        antwort.EnsureSuccessStatusCode();
        return await antwort.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
    }

    public void Dispose() => _http.Dispose();
}
