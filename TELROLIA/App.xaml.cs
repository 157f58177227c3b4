/*
 * Builds the app's navigation stack on MainView and, each time the app resumes, finishes a card
 * purchase that MainView flagged as "OK". It reads the payment activity's result code and Intent
 * through a dependency service and parses them with a parser chosen by the POS type in
 * MainView.POSConfig[7]. A successful purchase is posted as a deposit confirmation, which leads
 * either to a ReceiptView or back to MainView with a message after the data is stored. On every
 * resume MainView.PurchaseResult is cleared and the auto-start service is started again.
 */
using Android.Content;
using TELROLIA.API.Service;
using TELROLIA.Interface;
using TELROLIA.Model;
using TELROLIA.Service;
using TELROLIA.View;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELROLIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Captured in the constructor from the root NavigationPage, so it stays null until App
        /// exists; OnResume pushes all its pages through it.
        /// </summary>
        public static INavigation Navigation { get; set; }
        /// <summary>
        /// Shared static value read in OnResume as the amount field of the deposit confirmation;
        /// nothing in this class assigns it.
        /// </summary>
        public static string Amount { get; set; }

        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new MainView());
            // Must follow the MainPage assignment, because Navigation is taken from the
            // NavigationPage built on the line above.
            Navigation = MainPage.Navigation;
            VersionTracking.Track();
        }

        /// <summary>
        /// Because this is async void, exceptions raised after an await do not reach any caller.
        /// </summary>
        protected async override void OnResume()
        {
            // Only the exact value "OK" enters the purchase flow; any other value skips to the
            // clearing step near the end of the method.
            if (MainView.PurchaseResult == "OK")
            {
                if (MainView.PurchaseResult != null)
                {
                    // The flag is cleared before the awaits below, so a second resume during
                    // posting sees null and does not process the same result again.
                    MainView.PurchaseResult = null;
                }
                // The tuple holds the result code string and the returned Intent. If either is
                // null, the user is sent back to a fresh MainView.
                var (resultCode, data) = DependencyService.Get<IOnActivityResultInterface>().GetOnActivityResult();
                if (resultCode != null && data != null)
                {
                    // POSConfig[7] selects the parser branch. For example, "2" gives Pos 2, which
                    // is the JSON branch. A value outside 0 to 3 makes the parser return null,
                    // which also leads back to MainView.
                    int Pos = Convert.ToInt16(MainView.POSConfig[7].ToString());
                    var Result = GetOnActivityResultService(Pos, resultCode, data);
                    if (Result != null)
                    {
                        if (Result.Success == "OK")
                        {
                            var PosSerial = Result.PosSerial;
                            var JsonInput = new string[] { PosSerial };
                            // The serial is written only when it is non-empty, so an empty or
                            // missing serial does not replace a stored one.
                            if (!string.IsNullOrEmpty(PosSerial)) { StreamService.Writer("POS", JsonInput, false); }
                            var Description = MainView.POSConfig[4].ToString();
                            // Field order matters because the code below reads fields by index: 0
                            // is parsed as Int64, 1 is the name, and 3 is the amount. The post
                            // sends fields 2 to 8 joined with ';', for example
                            // "desc;1000;order;rrn;trace;pan;serial".
                            var DepositConfirm = new string[] { MainView.AccountNumber, MainView.AccountName, Description, Amount, MainView.OrderID, Result.RRN, Result.TraceNumber, Result.MaskedPan, Result.PosSerial };
                            /********Post Deposite********/
                            var Post = await DepositConfirmService.PostDepositConfirm(201, Convert.ToInt64(DepositConfirm[0]), DepositConfirm[2] + ';' + DepositConfirm[3] + ';' + DepositConfirm[4] + ';' + DepositConfirm[5] + ';' + DepositConfirm[6] + ';' + DepositConfirm[7] + ';' + DepositConfirm[8]);
                            // Success is read from the static
                            // DepositConfirmService.DepositConfirmResult, not from Post. Post[0]
                            // is then filled in with the local transaction details before the
                            // receipt is shown.
                            if (DepositConfirmService.DepositConfirmResult.Result)
                            {
                                var PersianDate = new Service.Calendar();
                                // The receipt date is the current time converted by
                                // Service.Calendar.Persian.
                                Post[0].Date = PersianDate.Persian(DateTime.Now);
                                Post[0].AccountNumber = DepositConfirm[0];
                                Post[0].AccountName = DepositConfirm[1];
                                Post[0].Amount = DepositConfirm[3];
                                Post[0].TraceNo = Result.TraceNumber;
                                // RefNo takes Reference, not RRN; RRN was only used in the posted
                                // string.
                                Post[0].RefNo = Result.Reference;
                                Post[0].Pan = Result.MaskedPan;
                                await Navigation.PushAsync(new ReceiptView(Post[0]));
                            }
                            else
                            {
                                // When the post is rejected, all nine fields are stored under
                                // "Pay" with the flag true, and MainView is reopened with an
                                // explanatory message.
                                StreamService.Writer("Pay", DepositConfirm, true);
                                await Navigation.PushAsync(new MainView("ارسال سند با موفقیت انجام نشد. لطفا در قسمت اسناد مجددا تلاش نمایید"));
                            }
                        }
                        else
                        {
                            // A parsed result without Success "OK", such as a cancel or an error
                            // code, returns to MainView without posting anything.
                            await Navigation.PushAsync(new MainView());
                        }
                    }
                    else
                    {
                        await Navigation.PushAsync(new MainView());
                    }
                }
                else
                {
                    await Navigation.PushAsync(new MainView());
                }
            }

            // This step runs on every resume, so a PurchaseResult other than "OK" is also cleared.
            if (MainView.PurchaseResult != null)
            {
                MainView.PurchaseResult = null;
            }
            // Called on every resume whatever path was taken, after any awaited navigation above
            // has finished.
            DependencyService.Get<IStartAutoStartTelroLiaService>().StartAutoStartTelroLiaService();
        }

        /// <summary>
        /// Converts the payment Intent into a PurchaseModel according to the POS type. Success is
        /// set to "OK" only for a successful transaction, which is the only case OnResume posts.
        /// </summary>
        private static PurchaseModel GetOnActivityResultService(int Pos, string resultCode, Intent data)
        {
            PurchaseModel Result = null;
            #region OrixPax
            if (Pos == 0)
            {
                // Only "0" sets Success. For "-1", "-2" and "-3" the model is filled with
                // diagnostic fields but Success stays null. Any other code leaves Result null.
                switch (resultCode)
                {
                    case "0":
                        #region Success
                        Result = new PurchaseModel
                        {
                            Success = "OK",
                            TerminalNo = data.GetStringExtra("terminalNo"),
                            MerchantId = data.GetStringExtra("merchantId"),
                            PosSerial = data.GetStringExtra("posSerial"),
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            TraceNumber = data.GetStringExtra("traceNumber"),
                            RRN = data.GetStringExtra("RRN"),
                            Reference = data.GetStringExtra("ref"),
                            Amount = data.GetStringExtra("amount"),
                            TxnDate = data.GetStringExtra("txnDate"),
                            TxnTime = data.GetStringExtra("txnTime"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                        };
                        #endregion
                        break;
                    case "-1":
                        #region UserCancel
                        Result = new PurchaseModel
                        {
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                            Message = data.GetStringExtra("Message"),
                        };
                        #endregion
                        break;
                    case "-2":
                        #region DeviceError
                        Result = new PurchaseModel
                        {
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                        };
                        #endregion
                        break;
                    case "-3":
                        #region NonSuccess
                        Result = new PurchaseModel
                        {
                            ErrorCode = data.GetStringExtra("errorCode"),
                            ErrorDescription = data.GetStringExtra("errorDescription"),
                            TerminalNo = data.GetStringExtra("terminalNo"),
                            MerchantId = data.GetStringExtra("merchantId"),
                            PosSerial = data.GetStringExtra("posSerial"),
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            TraceNumber = data.GetStringExtra("traceNumber"),
                            RRN = data.GetStringExtra("RRN"),
                            Reference = data.GetStringExtra("ref"),
                            Amount = data.GetStringExtra("amount"),
                            TxnDate = data.GetStringExtra("txnDate"),
                            TxnTime = data.GetStringExtra("txnTime"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                        };
                        #endregion
                        break;
                }
            }
            #endregion
            #region Parsian & Shasta
            else if (Pos == 1 || Pos == 3)
            {
                // Pos 1 and 3 share one extras layout. A missing "State" defaults to -1 and counts
                // as failure. TerminalId fills both TerminalNo and PosSerial.
                Result = new PurchaseModel
                {
                    Success = (data.GetIntExtra("State", -1) == 0 ? "OK" : ""),
                    TerminalNo = data.GetStringExtra("TerminalId"),
                    PosSerial = data.GetStringExtra("TerminalId"),
                    TraceNumber = data.GetStringExtra("TraceNumber"),
                    Reference = data.GetStringExtra("RefNum"),
                    Amount = data.GetStringExtra("Amount"),
                    TxnDate = data.GetStringExtra("DateTime"),
                    MaskedPan = data.GetStringExtra("Pan"),
                    result = data.GetStringExtra("result"),
                };
            }
            #endregion
            #region RayanPourYasDM
            else if (Pos == 2)
            {
                // The result arrives as a single JSON string in the "PaymentResult" extra, and
                // each field is pulled out with Numeric.JsonValue. The retrieval reference number
                // is stored as TraceNumber.
                string rawData = data.Extras.GetString("PaymentResult");
                Result = new PurchaseModel
                {
                    Success = (Convert.ToInt32(Numeric.JsonValue(rawData, "resultCode")) == 0 ? "OK" : ""),
                    TerminalNo = Numeric.JsonValue(rawData, "terminalID"),
                    PosSerial = Numeric.JsonValue(rawData, "terminalID"),
                    TraceNumber = Numeric.JsonValue(rawData, "retrievalReferencedNumber"),
                    Reference = Numeric.JsonValue(rawData, "referenceID"),
                    Amount = Numeric.JsonValue(rawData, "transactionAmount"),
                    TxnDate = Numeric.JsonValue(rawData, "dateOfTransaction"),
                    MaskedPan = Numeric.JsonValue(rawData, "maskedCardNumber"),
                    result = Numeric.JsonValue(rawData, "resultCode"),
                };
            }
            #endregion
            // Null when Pos matches no branch, or when Pos is 0 and the result code is not one of
            // the four listed.
            return (Result);
        }
    }
}
