// Runs the fund's server stand-in alone: dotnet run --project stubs/Server [PORT]
namespace Server;

internal static class Program
{
    static void Main(string[] args)
    {
        var text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("FUND_SERVER_PORT");
        var port = int.TryParse(text, out var p) ? p : 5080;
        var stateFile = FundServer.DefaultStateFile;
        using var app = FundServer.Start(port, stateFile);
        Console.WriteLine($"Fund server listening on http://127.0.0.1:{port}/ (state file {stateFile}); Ctrl+C stops it.");
        app.WaitForShutdown();
    }
}
