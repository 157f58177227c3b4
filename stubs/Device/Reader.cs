// Stand-in for the networked card reader that PurchaseService.PurchaseSamanWebSocket talks to: a WebSocket
// server that answers a Sale request with the sale it made with the card presented to it.
using System;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Device
{
    public class Reader
    {
        readonly HttpListener listener = new HttpListener();

        // The card presented to the reader.
        public string Card { get; set; } = "6037991234561235";

        public Reader(string address)
        {
            listener.Prefixes.Add(address);
            listener.Start();
            _ = Serve();
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                _ = Answer(context);
            }
        }

        async Task Answer(HttpListenerContext context)
        {
            if (!context.Request.IsWebSocketRequest) { context.Response.StatusCode = 400; context.Response.Close(); return; }
            var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            var buffer = new byte[4096];
            while (socket.State == WebSocketState.Open)
            {
                var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (received.MessageType == WebSocketMessageType.Close) { await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); break; }
                var request = JsonDocument.Parse(buffer.AsMemory(0, received.Count)).RootElement;
                string Field(string name) => request.TryGetProperty(name, out var value) ? value.GetString() : "";
                object reply = Field("RequestType") == "Sale"
                    ? new { trxType = "Sale", RS = "00", RC = "00", AM = Field("AM"), CN = Terminal.Mask(Card), RN = Terminal.NextReference(), TN = Terminal.NextTrace(), SN = Terminal.Serial, TO = Terminal.TerminalId, DT = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), SC = Field("SC") }
                    : new { trxType = Field("RequestType"), RS = "12", RC = "12", ER = "Unknown request" };
                await socket.SendAsync(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        }
    }
}
