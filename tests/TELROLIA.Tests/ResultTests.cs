/*
 * Drives a card sale through PurchaseService against a WebSocket reader and checks how
 * OnActivityResultUtility turns terminal app results into result codes and purchase records. Sale
 * points the shared static MainView.POSConfig at a chosen reader port for one call and then puts
 * the old value back. That lets each test pick a reader: the fixture's own, a one-off HttpListener
 * that answers in two frames, or a free port where nothing listens. The last two tests need no
 * network and call the utility directly with hand-built Intents.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Server;
using TELROLIA.Droid;
using TELROLIA.Droid.Service;
using TELROLIA.View;
using Xunit;

namespace TELROLIA.Tests
{
    // The networked reader sale, and the mapping of the terminal apps' results.
    public class ResultTests : TerminalTest
    {
        public ResultTests(TerminalFixture fixture) : base(fixture) { }

        /// <summary>
        /// An approved terminal result; both the request-code mapping and the two model mappers
        /// read these extras.
        /// </summary>
        static Intent Approved() => new Intent().PutExtra("action", "Purchase").PutExtra("traceNumber", "100001").PutExtra("maskedPan", "603799******1235").PutExtra("ref", "700000001");

        /// <summary>
        /// Temporarily replaces the static POSConfig, so tests that read it in between would see
        /// the test reader's address.
        /// </summary>
        async Task<API.Model.SaleN10Model> Sale(int readerPort)
        {
            var config = MainView.POSConfig;
            // Same nine-entry layout as the .Config file written in TerminalTest.Open: entry 7 is
            // the POS type and entry 8 is the reader URL.
            MainView.POSConfig = new ArrayList { "", "", "", "", "", "", "", "0", $"ws://127.0.0.1:{readerPort}" };
            // The finally block restores the previous configuration even when the purchase throws.
            try { return await new PurchaseService().PurchaseSamanWebSocket("105000", "100000", "1"); }
            finally { MainView.POSConfig = config; }
        }

        [Fact]
        public async Task The_networked_reader_answers_a_sale()
        {
            var sale = await Sale(Fixture.ReaderPort);
            Assert.Equal(("Sale", "00", "105000", "603799******1235"), (sale.trxType, sale.RS, sale.AM, sale.CN));
            Assert.False(string.IsNullOrEmpty(sale.TN));
            Assert.Null(sale.GI);
            // The second argument, not the first, ends up in App.Amount.
            Assert.Equal("100000", App.Amount);
        }

        [Fact]
        public async Task A_long_reply_in_two_frames_is_read_whole()
        {
            var port = FundServer.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Plays the reader: it accepts one WebSocket and reads the request into a 4096-byte
            // buffer before replying.
            var reader = Task.Run(async () =>
            {
                var socket = (await (await listener.GetContextAsync()).AcceptWebSocketAsync(null)).WebSocket;
                await socket.ReceiveAsync(new byte[4096], CancellationToken.None);
                // The 1500-space ER field makes the reply longer than 1000 bytes, so it has to be
                // split.
                var reply = Encoding.UTF8.GetBytes("{\"trxType\":\"Sale\",\"ER\":\"" + new string(' ', 1500) + "\",\"RS\":\"00\",\"AM\":\"105000\"}");
                // endOfMessage false: the client must keep receiving until the second frame before
                // parsing, or the JSON is cut off.
                await socket.SendAsync(reply.AsMemory(0, 1000), WebSocketMessageType.Text, false, CancellationToken.None);
                await socket.SendAsync(reply.AsMemory(1000), WebSocketMessageType.Text, true, CancellationToken.None);
            });
            var sale = await Sale(port);
            // Awaiting the reader before Stop keeps the listener alive until the reply is fully
            // sent.
            await reader;
            listener.Stop();
            Assert.Equal(("00", "105000"), (sale.RS, sale.AM));
        }

        [Fact]
        public async Task Without_a_reader_the_error_comes_back_in_GI()
        {
            // A fresh free port with nothing listening makes the connection fail.
            var sale = await Sale(FundServer.FreePort());
            Assert.False(string.IsNullOrEmpty(sale.GI));
            Assert.Null(sale.RS);
        }

        [Fact]
        public void Activity_results_map_by_request_code_and_result()
        {
            var utility = new OnActivityResultUtility();
            // Set beforehand so the next assertion shows that handling request code 666 clears it.
            PurchaseService.PurchaseAction = true;
            Assert.Equal("0", utility.GetOnActivityResult(666, (Result)0, Approved()).result);
            Assert.False(PurchaseService.PurchaseAction);
            Assert.Equal("-3", utility.GetOnActivityResult(666, (Result)(-3), Approved()).result);
            // Under 666, an Ok result with an empty Intent gives no result code.
            Assert.Null(utility.GetOnActivityResult(666, Result.Ok, new Intent()).result);
            // Request codes 44 and 2 report "-1" on Ok even with an empty Intent, while an unknown
            // code such as 7 gives null.
            Assert.Equal("-1", utility.GetOnActivityResult(44, Result.Ok, new Intent()).result);
            Assert.Null(utility.GetOnActivityResult(44, Result.Canceled, new Intent()).data);
            Assert.Equal("-1", utility.GetOnActivityResult(2, Result.Ok, new Intent()).result);
            Assert.Null(utility.GetOnActivityResult(7, Result.Ok, new Intent()).result);
            Assert.Null(utility.GetOnActivityResult(2, Result.Ok, null).result);
        }

        [Fact]
        public void Terminal_results_become_purchase_records()
        {
            var utility = new OnActivityResultUtility();
            // Both mappers must agree, so each case runs once per mapper.
            foreach (var map in new System.Func<string, Intent, Model.PurchaseModel>[] { utility.SSZTModel, utility.N910Model })
            {
                var approved = map("0", Approved());
                Assert.Equal(("100001", "700000001", "603799******1235"), (approved.TraceNumber, approved.Reference, approved.MaskedPan));
                Assert.Equal("Cancelled", map("-1", new Intent().PutExtra("Message", "Cancelled")).Message);
                Assert.Equal("14", map("-3", new Intent().PutExtra("errorCode", "14")).ErrorCode);
                // A code other than "0", "-1" or "-3" yields no record at all.
                Assert.Null(map("5", Approved()));
            }
        }
    }
}
