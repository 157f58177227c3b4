// Stand-in for the loan fund's server (MobileApi and WebApi), which cannot be had here: builds and starts it on loopback.
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;

namespace Server;

public class LoginRequest { public string User { get; set; } public string Password { get; set; } public string POS { get; set; } }
public class BankRequest { public long UserId { get; set; } public int CommandNo { get; set; } public long AccountNo { get; set; } public string Param1 { get; set; } public string _String { get; set; } }
public class ReceiptRequest
{
    public string title { get; set; } public string PosType { get; set; } public string accountNo { get; set; } public string Amount { get; set; } public string Name { get; set; }
    public string Date { get; set; } public string Time { get; set; } public string RozId { get; set; } public string TraceNo { get; set; } public string RefNo { get; set; }
}

public static class FundServer
{
    /// <summary>FUND_SERVER_STATE, or ~/.telrolia-server/state.json (outside the checkout).</summary>
    public static string DefaultStateFile =>
        Environment.GetEnvironmentVariable("FUND_SERVER_STATE") is { Length: > 0 } env ? env
        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".telrolia-server", "state.json");

    /// <summary>Starts the server on http://127.0.0.1:{port}; the caller stops and disposes it.</summary>
    public static WebApplication Start(int port, string stateFile = null)
    {
        var store = new Store(stateFile ?? DefaultStateFile);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            ContentRootPath = AppContext.BaseDirectory,
            ApplicationName = typeof(FundServer).Assembly.GetName().Name,
            EnvironmentName = "Production"
        });
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
        });
        var app = builder.Build();

        var refused = new { message = "توکن نامعتبر است یا منقضی شده است" };

        app.MapPost("/api/MobileApi/Loginpos", (LoginRequest r) => Results.Json(store.Login(r.User, r.Password, r.POS)));

        // Routing accepts the path with or without the trailing slash the app sends.
        app.MapPost("/api/MobileApi/MobileBank", (HttpRequest http, BankRequest r) =>
            store.TokenValid(http.Headers.Authorization)
                ? Results.Json(store.Command(r.CommandNo, r.AccountNo, r.Param1))
                : Results.Json(refused, statusCode: 401));

        app.MapPost("/WebApi/ImageResid", (HttpRequest http, ReceiptRequest r) =>
            store.TokenValid(http.Headers.Authorization)
                ? Results.Text(Convert.ToBase64String(Receipt.Png(r)), "text/plain")
                : Results.Json(refused, statusCode: 401));

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>A port free on 127.0.0.1 right now.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
