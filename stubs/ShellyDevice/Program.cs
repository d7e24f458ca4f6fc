// A stand-in for a Shelly device - not the real thing. See ShellyDeviceServer.
// Usage: ShellyDevice <port> [1|2] [--password] [output keys, e.g. switch:0 light:0 rgbw:0]
using ShellyStub;

var port = args.Length > 0 ? int.Parse(args[0]) : 8081;
var generation = args.Length > 1 && int.TryParse(args[1], out var g) ? g : 2;
var keys = args.Skip(1).Where(a => a.Contains(':')).ToArray();

await using var server = new ShellyDeviceServer(port, generation, keys) { RequirePassword = args.Contains("--password") };
await server.StartAsync();
Console.WriteLine($"Stand-in Shelly (Gen{generation}: {string.Join(", ", server.Outputs.Keys)}) on http://{server.Host} - Ctrl+C ends it.");
var ende = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; ende.TrySetResult(); };
await ende.Task;
