// The start of the card terminal stand-in: the fund's server and the device, with the screen on this console.
using System;
using Android.Host;
using Device;
using Server;

var port = int.Parse(Environment.GetEnvironmentVariable("FUND_SERVER_PORT") ?? "5080");
var server = FundServer.Start(port, FundServer.DefaultStateFile);
Terminal.Boot();
Console.WriteLine($"Terminal {Terminal.Serial} on; the fund's server is at 127.0.0.1:{port}; the printer writes to {Terminal.PrinterFolder}.");
Screen.Run(Console.In, Console.Out);
server.StopAsync().Wait();
