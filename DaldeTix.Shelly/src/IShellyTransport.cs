/*
 * Fetches the text answer for a path and query from one host.
 */
using System.Net.Http.Headers;

namespace DaldeTix.Shelly;

public interface IShellyTransport
{
    Task<string> GetAsync(string host, string pathAndQuery, CancellationToken cancellationToken);
}
