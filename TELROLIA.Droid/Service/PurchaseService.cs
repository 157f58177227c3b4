/*
 * Starts a card payment on an Android point-of-sale device, either by launching one of three
 * payment apps through an intent or by sending a sale request over a WebSocket and parsing the
 * reply. Each intent method follows the same steps. It builds the intent, checks with
 * IntentIsAvailableUtility that an activity can handle it, adds the payment extras, starts it for
 * a result with its own request code, then stores mainAmount in App.Amount. Their returned string
 * only reports whether the launch worked, since the payment outcome arrives later in the
 * activity's result callback. PurchaseResult and PurchaseAction are static, so every instance
 * shares them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Newtonsoft.Json;
using TELROLIA.API.Model;
using TELROLIA.Interface;
using TELROLIA.View;
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TELROLIA.Droid.Service
{
    public class PurchaseService : IPurchaseInterface
    {
        /// <summary>
        /// Last status string: "OK" after launching or sending, "Intent Not Available" when no app
        /// matches, or an exception message.
        /// </summary>
        public static string PurchaseResult { get; set; } = "";
        /// <summary>
        /// Set to true at the start of each intent purchase and not reset anywhere in this class.
        /// </summary>
        public static bool PurchaseAction { get; set; } = false;

        /// <summary>
        /// Because the property is static, finalizing any instance clears the result seen by every
        /// caller.
        /// </summary>
        ~PurchaseService()
        {
            PurchaseResult = null;
        }

        /// <summary>
        /// The amount is sent to the app as a string extra; purchaseId is not passed on.
        /// </summary>
        public async Task<string> PurchaseSaman(string amount, string mainAmount, string purchaseId)
        {
            PurchaseAction = true;
            try
            {

                // GetLaunchIntentForPackage returns null when the app is not installed, which
                // IsAvailable reports as "Intent Not Available".
                using (var intent = Application.Context.PackageManager.GetLaunchIntentForPackage("ir.sep.android.smartpos"))
                {
                    IntentIsAvailableUtility iaUtil = new IntentIsAvailableUtility();

                    if (iaUtil.IsAvailable(intent))
                    {
                        //Payment type set
                        await Task.Run(() =>
                        {
                            intent.PutExtra("TransType", 1);
                            intent.PutExtra("ResNum", Guid.Empty.ToString());
                            intent.PutExtra("Amount", amount);
                            intent.PutExtra("AppId", "1");
                            // The explicit component targets the app's ThirdPartyActivity rather
                            // than its launcher entry, and request code 44 identifies this reply
                            // in the activity's result callback.
                            intent.SetComponent(new ComponentName("ir.sep.android.smartpos", "ir.sep.android.smartpos.ThirdPartyActivity"));
                            intent.SetFlags(ActivityFlags.None);
                            // Forms.Context must be an Activity; otherwise the cast throws and the
                            // catch returns the exception message.
                            var activity = (Activity)Xamarin.Forms.Forms.Context;
                            activity.StartActivityForResult(intent, 44);
                        });

                        // Reached as soon as the activity has started, so "OK" means launched, not
                        // paid.
                        App.Amount = mainAmount;

                        PurchaseResult = "OK";
                    }
                    else
                    {
                        PurchaseResult = "Intent Not Available";
                    }

                }
            }
            catch (System.Exception ex)
            {
                PurchaseResult = ex.Message;
            }

            return PurchaseResult;

        }

        public async Task<string> PurchaseMellat(string amount, string mainAmount, string purchaseId)
        {
            PurchaseAction = true;
            try
            {
                string _packageName = "com.bpmellat.merchant";

                // The package name is used as the intent action, so availability depends on an
                // installed activity declaring that action.
                Intent intent = new Intent(_packageName);

                String jsonBody;

                IntentIsAvailableUtility iaUtil = new IntentIsAvailableUtility();

                if (iaUtil.IsAvailable(intent))
                {
                    // Built by concatenation, so purchaseId (sent as sessionId) and amount go in
                    // as-is and must not contain quote or backslash characters for the JSON to
                    // stay valid.
                    jsonBody =
                      "{\"applicationId\":1000,\"printPaymentDetails\":false,\"saveDetail\":false,\"sessionId\":\"" +
                          purchaseId +
                      "\",\"totalAmount\":\"" +
                  amount + "\",\"transactionType\":\"PURCHASE\",\"versionName\":\"1.0.0\",\"merchantMessage\":\"salam\"}";

                    await Task.Run(() =>
                    {
                        intent.PutExtra("PaymentData", jsonBody);

                        intent.SetFlags(ActivityFlags.None);

                        Activity activity = (Activity)Xamarin.Forms.Forms.Context;

                        // Request code 2 distinguishes this app's reply from the other payment
                        // paths.
                        activity.StartActivityForResult(intent, 2);

                    });

                    App.Amount = mainAmount;

                    PurchaseResult = "OK";
                }
                else
                {
                    PurchaseResult = "Intent Not Available";
                }

            }
            catch (System.Exception ex)
            {
                PurchaseResult = ex.Message;
            }

            return PurchaseResult;
        }

        public async Task<string> Purchase(string amount, string mainAmount, string purchaseId)
        {
            PurchaseAction = true;
            try
            {
                var package = "ir.parsmobiledesign.pmdinterface";

                // Unlike the Mellat path, this uses the package's launch intent, and its extras
                // use the keys that app reads, with request code 666.
                using (var intent = Application.Context.PackageManager.GetLaunchIntentForPackage(package))
                {

                    IntentIsAvailableUtility iaUtil = new IntentIsAvailableUtility();

                    if (iaUtil.IsAvailable(intent))
                    {
                        //Payment type set
                        await Task.Run(() =>
                        {
                            intent.PutExtra("amount", amount);
                            intent.PutExtra("PurchaseID", purchaseId);
                            intent.PutExtra("action", "Purchase");
                            intent.SetFlags(ActivityFlags.None);
                            var activity = (Activity)Xamarin.Forms.Forms.Context;
                            activity.StartActivityForResult(intent, 666);
                        });

                        App.Amount = mainAmount;

                        PurchaseResult = "OK";
                    }
                    else
                    {
                        PurchaseResult = "Intent Not Available";
                    }

                }
            }
            catch (System.Exception ex)
            {
                PurchaseResult = ex.Message;
            }

            return PurchaseResult;
        }

        public async Task<SaleN10Model> PurchaseSamanWebSocket(string amount, string mainAmount, string purchaseId)
        {
            // The server address comes from index 8 of MainView.POSConfig; a missing or malformed
            // entry throws here, outside the try, so the exception reaches the caller.
            Uri serverUri = new Uri(MainView.POSConfig[8].ToString());

            // Created before the try so the catch can put the error text in GI even when no reply
            // was received.
            var sale = new SaleN10Model();

            try
            {
                using (ClientWebSocket webSocket = new ClientWebSocket())
                {
                    // Connect to the WebSocket server
                    await webSocket.ConnectAsync(serverUri, CancellationToken.None);
                    Console.WriteLine(" **** WebSocket connection opened **** ");

                    // If the socket is not open, sale stays the empty model, yet the method still
                    // sets App.Amount and records "OK".
                    if (webSocket.State == WebSocketState.Open)
                    {
                        // Only the amount varies per request; the other fields are fixed, and
                        // amount is inserted unescaped.
                        var mssgBody = "{\"companyName\":\"Jalderex\",\"RequestType\":\"Sale\",\"AM\":\"" + amount + "\",\"PaymentType\":\"CARD\",\"ID\":\"\",\"GovID\":\"\",\"SC\":\"4020\"}";

                        var messageBuffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(mssgBody));
                        await webSocket.SendAsync(messageBuffer, WebSocketMessageType.Text, true, CancellationToken.None);

                        // Receive a message from the WebSocket server
                        var receiveBuffer = new ArraySegment<byte>(new byte[1024]);

                        // The reply may be longer than the buffer or come in several frames, so it
                        // is read until the end of the message.
                        var received = new System.IO.MemoryStream();
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await webSocket.ReceiveAsync(receiveBuffer, CancellationToken.None);
                            received.Write(receiveBuffer.Array, 0, result.Count);
                        } while (!result.EndOfMessage);
                        string receivedMessage = Encoding.UTF8.GetString(received.ToArray());

                        Console.WriteLine("Received message: " + receivedMessage);

                        // The parsed reply replaces the empty model; its field names must match
                        // SaleN10Model for values to be filled.
                        sale = JsonConvert.DeserializeObject<SaleN10Model>(receivedMessage);
                    }

                }

                App.Amount = mainAmount;

                PurchaseResult = "OK";
            }
            catch (Exception ex)
            {
                // On failure the method returns the model with GI holding the exception message,
                // and PurchaseResult keeps its previous value.
                sale.GI = ex.Message;
            }

            return sale;
        }


    }

    public class IntentIsAvailableUtility
    {
        /// <summary>
        /// Returns true only for a non-null intent that at least one installed activity resolves,
        /// queried with no flags.
        /// </summary>
        public bool IsAvailable(Intent intent)
        {
            if (intent != null &&
              Application.Context.PackageManager.QueryIntentActivities(intent, 0).Count != 0)
                return true;

            return false;
        }
    }


}
