/*
 * Runs a point-of-sale deposit screen with two modes. In lookup mode the user enters an account
 * number and confirms it; in payment mode the user enters an amount and a description, and a card
 * purchase is started. The static POSConfig list is read from the stored "Config" file; it
 * supplies the terminal values sent on each session refresh and picks the purchase route.
 * Confirming looks the account up, and first refreshes the session when the expiry stored in
 * "Result" has passed. A found holder name is parked in FoundAccountName, and Visible consumes it
 * to switch to payment mode. A pick made on SearchView is taken back in OnAppearing and triggers
 * an automatic confirm, and Cancel returns the page to lookup mode.
 */
using Newtonsoft.Json;
using TELROLIA.API.Model;
using TELROLIA.API.Service;
using TELROLIA.Interface;
using TELROLIA.Service;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MainView : ContentPage
    {
        /// <summary>
        /// Positional list read from the "Config" file. Index 4 is sent as the terminal name, 5
        /// fills Name_Label, 6 is a default account number, 7 selects the purchase route, and 0 to
        /// 8 are passed to PostConfig when the session is refreshed.
        /// </summary>
        public static System.Collections.ArrayList POSConfig;

        /// <summary>
        /// Set in Pay_Clicked only after a successful announcement; being static, it stays readable
        /// after this page is gone.
        /// </summary>
        public static string PurchaseResult { get; set; }
        public static string OrderID { get; set; }
        /// <summary>
        /// Copied from the entries just before the announcement is posted.
        /// </summary>
        internal static string AccountNumber { get; set; }
        internal static string AccountName { get; set; }
        /// <summary>
        /// Hand-off slot between a successful lookup and Visible, which reads it and resets it to
        /// null.
        /// </summary>
        private static string FoundAccountName { get; set; }
        /// <summary>
        /// Holds the result of TakeSearchResult. It must be false again before Confirms_Clicked
        /// runs, because that method does nothing while Res is true.
        /// </summary>
        private bool Res { get; set; }
        /// <summary>
        /// First entry of the "POS" file, shown under the form and appended as the last field of
        /// each announcement string; it stays null when the file is absent.
        /// </summary>
        private string POS_Serial { get; set; }
        /// <summary>
        /// Result of the last account lookup. Pay_Clicked reads Kind and A_Mnd from element 0 to
        /// cap loan payments.
        /// </summary>
        private static ObservableCollection<SearchByAcountNumberModel> SearchByAcountNumberModel { get; set; }
        public MainView()
        {
            InitializeComponent();

            // All three entries route the Enter key to one handler, which picks confirm or pay
            // from the current mode.
            AcountNumber_Entry.Completed += (object sender, EventArgs e) => EntryCompleted(sender, e);
            Amount_Entry.Completed += (object sender, EventArgs e) => EntryCompleted(sender, e);
            Des_Entry.Completed += (object sender, EventArgs e) => EntryCompleted(sender, e);

            if (File.Exists(AndroidPath.GetPath(".POS")))
            {
                (bool posRead, ArrayList posFile) = StreamService.Reader("POS");
                if (posRead)
                {
                    // Only the first line of the POS file is used as the serial.
                    POS_Serial = posFile[0].ToString();
                    POSSerial.Text = POS_Serial;
                }
            }

            (bool configRead, ArrayList data) = StreamService.Reader("Config");
            if (configRead)
                POSConfig = data;

            Version.Text = $"Version : {VersionTracking.CurrentVersion}";
        }
        /// <summary>
        /// Error-display constructor: it only builds the layout and shows the message. It does not
        /// wire the entries or read the POS or config files.
        /// </summary>
        public MainView(string command201Error)
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(command201Error))
                this.Show(command201Error);
        }
        protected override async void OnAppearing()
        {
            // Returns before base.OnAppearing when the config is missing or has fewer than 7
            // values, so nothing is prefilled or confirmed; a five-value config stops here.
            if (POSConfig == null || POSConfig.Count < 7)
                return;
            base.OnAppearing();

            // In lookup mode the account entry is emptied and focused before any prefill below.
            if (!Grids.IsVisible)
            {
                AcountNumber_Entry.Text = string.Empty;
                AcountNumber_Entry.Focus();
            }
            // Returning from SearchView leaves a picked result behind. TakeSearchResult consumes it
            // and reports true, which drives an automatic confirm.
            Res = await this.TakeSearchResult();

            // Res is cleared first so the guard in Confirms_Clicked lets this automatic confirm
            // through.
            if (Res)
            {
                Res = false;
                Confirms_Clicked(null, null);
            }
            else if (!Grids.IsVisible && !string.IsNullOrEmpty(POSConfig[6].ToString()))
            {
                // Prefills the default account from POSConfig[6]. It auto-confirms only when the
                // space-free length is neither 10 nor 11: a 13-digit account is confirmed at once,
                // while a 10- or 11-digit value waits, since AccountNumberValidation would send
                // such a value to PostSearch.
                AcountNumber_Entry.Text = POSConfig[6].ToString();
                if (AcountNumber_Entry.Text.Trim().Replace(" ", "").Length != 10 && AcountNumber_Entry.Text.Trim().Replace(" ", "").Length != 11)
                    Confirms_Clicked(null, null);
            }
            // The terminal name is shown, then hidden again when the page is already in payment
            // mode.
            Name_Label.Text = POSConfig[5].ToString();
            Name_Label.IsVisible = true;
            if (Grids.IsVisible)
            {
                Name_Label.IsVisible = false;
                Version.IsVisible = false;
            }
        }

        /// <summary>
        /// Confirm_Button visible marks lookup mode and Grids visible marks payment mode; if
        /// neither is visible, Enter does nothing.
        /// </summary>
        public void EntryCompleted(object sender, EventArgs e)
        {
            if (Confirm_Button.IsVisible)
                Confirms_Clicked(null, null);
            else if (Grids.IsVisible)
                Pay_Clicked(null, null);
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so it never leaves this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        private async void Config_Clicked(object sender, EventArgs e)
        {
            // The config popup opens with false and only when the device is online.
            if (await this.Internet())
                App.Navigation.ShowPopup(new LoginView(false));
        }
        /// <summary>
        /// Commas are stripped before the numeric check and before Digit3.Digit rebuilds the text
        /// with "," separators. The text is written back only when it differs, so the handler does
        /// not keep reassigning the text it just produced.
        /// </summary>
        private void Amount_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Amount_Entry.Text) && Amount_Entry.Text.Replace(",", "").IsNumeric())
            {
                string text = Digit3.Digit(Amount_Entry.Text.Replace(" ", "").Replace(",", ""), ",");
                if (!Amount_Entry.Text.Equals(text))
                    Amount_Entry.Text = text;
            }
        }

        [Obsolete]
        private async void Confirms_Clicked(object sender, EventArgs e)
        {
            // Checks run in order: empty, blank after removing spaces, non-numeric, fewer than 4
            // digits, more than 18 digits. The first check that fails shows a toast and stops.
            if (await this.Internet() && !Res)
            {
                if (string.IsNullOrEmpty(AcountNumber_Entry.Text))
                    await Toast.ShowToast("شماره حساب مقصد را وارد کنید", 2, this);
                else if (string.IsNullOrEmpty(AcountNumber_Entry.Text.Trim().Replace(" ", "")))
                    await Toast.ShowToast("شماره حساب مقصد را وارد کنید", 2, this);
                else if (!AcountNumber_Entry.Text.IsNumeric())
                    await Toast.ShowToast("لطفا شماره حساب معتبر وارد کنید", 2, this);
                else if (AcountNumber_Entry.Text.Trim().Replace(" ", "").Length < 4)
                    await Toast.ShowToast("لطفا شماره حساب معتبر وارد کنید", 2, this);
                else if (AcountNumber_Entry.Text.Trim().Replace(" ", "").Length > 18)
                    await Toast.ShowToast("لطفا شماره حساب معتبر وارد کنید", 2, this);
                else
                {
                    (bool sessionRead, ArrayList session) = StreamService.Reader("Result");
                    if (sessionRead)
                    {
                        // session[2] is read as an expiry time. While it is in the future the
                        // lookup runs directly; otherwise PostConfig refreshes the session, and
                        // the lookup runs only if that refresh succeeds.
                        if (Convert.ToDateTime(session[2].ToString()) > DateTime.Now)
                        {
                            await this.AccountNumberValidation();
                        }
                        else
                        {
                            ConfigService config = new ConfigService();
                            if (await config.PostConfig(POSConfig[0].ToString(), POSConfig[1].ToString(), POSConfig[2].ToString(), POSConfig[3].ToString(), POSConfig[4].ToString(), POSConfig[5].ToString(), POSConfig[6].ToString(), POSConfig[7].ToString(), POSConfig[8].ToString(), this))
                                await this.AccountNumberValidation();
                        }
                        // The number is cleared and restored around Focus, so the entry ends
                        // focused with the same text.
                        string accountNumber = this.AcountNumber_Entry.Text;

                        this.AcountNumber_Entry.Text = string.Empty;
                        this.AcountNumber_Entry.Focus();
                        this.AcountNumber_Entry.Text = accountNumber;
                        // Visible changes mode only if the lookup set FoundAccountName; the amount
                        // entry is focused either way.
                        await this.Visible();

                        this.Amount_Entry.Focus();
                    }
                    else
                    {
                        await Toast.ShowToast("خطا در خواندن اطلاعات از دستگاه", 2, this);
                    }
                }
            }
        }

        private async void Pay_Clicked(object sender, EventArgs e)
        {
            if (await this.Internet())
            {
                // Amount checks: empty, blank after removing spaces and commas, non-numeric, and
                // below the 10,000 minimum. For example, "9,999" becomes 9999 and is rejected.
                if (string.IsNullOrEmpty(Amount_Entry.Text))
                    await Toast.ShowToast("لطفا مبلغ را وارد کنید", 2, this);
                else if (string.IsNullOrEmpty(Amount_Entry.Text.Trim().Replace(" ", "").Replace(",", "")))
                    await Toast.ShowToast("لطفا مبلغ را وارد کنید", 2, this);
                else if (!Amount_Entry.Text.Replace(",", "").IsNumeric())
                    await Toast.ShowToast("لطفا مبلغ معتبر را وارد کنید", 2, this);
                else if (Convert.ToInt64(Amount_Entry.Text.Trim().Replace(" ", "").Replace(",", "")) < 10000)
                    await Toast.ShowToast("حداقل مبلغ 10,000 ریال میباشد", 2, this);
                else
                {
                    // Loan accounts (Kind 6) cannot be paid beyond the remaining balance A_Mnd.
                    // With A_Mnd 500000, an amount of "600,000" shows a toast and stops.
                    if (SearchByAcountNumberModel[0].Kind == 6 && Convert.ToInt64(Amount_Entry.Text.Replace(",", "").Trim().Replace(" ", "")) > SearchByAcountNumberModel[0].A_Mnd)
                    {
                        await Toast.ShowToast($"مبلغ وارد شده بیشتر از مانده وام ({Digit3.Digit(SearchByAcountNumberModel[0].A_Mnd.ToString(), ",")} ریال) میباشد", 2, this);
                        return;
                    }

                    AccountNumber = AcountNumber_Entry.Text;
                    AccountName = AcountName_Entry.Text;
                    string posName = POSConfig[4].ToString();

                    // Asks for the fee with code 632 and the string
                    // "name;amount;0;holder;description;;serial", where the fee field is still 0.
                    string Karmozd = await DepositAnnouncementService.GetKarmozd(632, Convert.ToInt64(AcountNumber_Entry.Text), posName + ";" + Amount_Entry.Text.Replace(",", "") + ";0;" + AcountName_Entry.Text + ";" + Des_Entry.Text + ";;" + POS_Serial);

                    long Mainamount = Convert.ToInt64(Amount_Entry.Text.Replace(",", ""));
                    // Prefixing "0" makes an empty fee parse as 0. A fee of "5000" on an amount of
                    // 100,000 gives a charged amount of 105000, while Mainamount stays 100000.
                    long amount = Convert.ToInt64("0" + Karmozd) + Convert.ToInt64(Amount_Entry.Text.Replace(",", ""));

                    // Posts the announcement with code 200, this time with the returned fee in the
                    // third field.
                    ObservableCollection<DepositAnnouncementModel> data = await DepositAnnouncementService.PostDepositAnnouncement(200, Convert.ToInt64(AcountNumber_Entry.Text), posName + ";" + Mainamount + ";" + Karmozd + ";" + AcountName_Entry.Text + ";" + Des_Entry.Text + ";;" + POS_Serial);
                    if (DepositAnnouncementService.DepositAnnouncementResult.Result)
                    {
                        // After a successful announcement, the auto-start service is stopped
                        // before the card purchase begins.
                        DependencyService.Get<IStopAutoStartTelroLiaService>().StopAutoStartTelroLiaService();
                        OrderID = data[0].OrderId.ToString();
                        // POSConfig[7] picks the route: "0" uses Purchase, "1" or "3" uses
                        // PurchaseSaman, and "2" uses PurchaseMellat. Any other value starts no
                        // purchase, but OrderID has already been set.
                        if (POSConfig[7].ToString() == "0")
                            PurchaseResult = await DependencyService.Get<IPurchaseInterface>().Purchase(amount.ToString(), Mainamount.ToString(), data[0].OrderId.ToString());
                        else if (POSConfig[7].ToString() == "1" || POSConfig[7].ToString() == "3")
                            PurchaseResult = await DependencyService.Get<IPurchaseInterface>().PurchaseSaman(amount.ToString(), Mainamount.ToString(), data[0].OrderId.ToString());
                        else
                            if (POSConfig[7].ToString() == "2")
                            PurchaseResult = await DependencyService.Get<IPurchaseInterface>().PurchaseMellat(amount.ToString(), Mainamount.ToString(), data[0].OrderId.ToString());
                    }
                    else if (!DepositAnnouncementService.DepositAnnouncementResult.Result && string.IsNullOrEmpty(DepositAnnouncementService.DepositAnnouncementResult.ErrorMessage))
                    {
                        // A failure without an error message shows Column1 of the first returned
                        // row, if it has text; a failure with a message shows that message.
                        if (!string.IsNullOrEmpty(data[0].Column1.ToString()))
                            await Toast.ShowToast(data[0].Column1.ToString(), 2, this);
                    }
                    else if (!DepositAnnouncementService.DepositAnnouncementResult.Result && !string.IsNullOrEmpty(DepositAnnouncementService.DepositAnnouncementResult.ErrorMessage))
                        await Toast.ShowToast(DepositAnnouncementService.DepositAnnouncementResult.ErrorMessage, 2, this);
                }
            }
        }
        /// <summary>
        /// Consumes the static SearchView.SearchResult. It fills the account number and, for a loan
        /// (A_Kind 6), also the balance and date. If a loan has no balance, it clears the pick and
        /// returns false. Otherwise it stores "CustName (AccName)" in FoundAccountName and clears
        /// the pick, so a later OnAppearing cannot reuse it.
        /// </summary>
        private async Task<bool> TakeSearchResult()
        {
            if (SearchView.SearchResult != null)
            {
                AcountNumber_Entry.Text = SearchView.SearchResult.A_Accx.ToString();
                if (SearchView.SearchResult.A_Kind == 6)
                {
                    (string amount, string date) = await VamAmount(SearchView.SearchResult.A_Accx.ToString());
                    if (!string.IsNullOrEmpty(amount))
                    {
                        Amount_Entry.Text = amount;
                        Date_Entry.Text = date;
                    }
                    else
                    {
                        SearchView.SearchResult = null;
                        return false;
                    }
                }

                FoundAccountName = SearchView.SearchResult.CustName + " (" + SearchView.SearchResult.AccName + ")";
                SearchView.SearchResult = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Calls PostVamAsync with code 12 and returns Amount and Gst_Date from the first row. On
        /// failure both stay empty after a toast, and callers test the amount for emptiness.
        /// </summary>
        private async Task<(string, string)> VamAmount(string accountNumber)
        {
            ObservableCollection<VamModel> getVamData = await VamService.PostVamAsync(12, Convert.ToInt64(accountNumber), "");
            string amount = string.Empty;
            string date = string.Empty;
            if (VamService.VamResult.Result)
            {
                amount = getVamData[0].Amount.ToString();
                date = getVamData[0].Gst_Date.ToString();
            }
            else if (!VamService.VamResult.Result && string.IsNullOrEmpty(VamService.VamResult.ErrorMessage))
                await Toast.ShowToast("وام تسویه شده است", 2, this);
            else if (!VamService.VamResult.Result && !string.IsNullOrEmpty(VamService.VamResult.ErrorMessage))
                await Toast.ShowToast(VamService.VamResult.ErrorMessage, 2, this);
            return (amount, date);
        }
        private async Task AccountNumberValidation()
        {
            // Looks the account up with code 86. The outcomes are found, not found with no
            // message, and failed with a message.
            SearchByAcountNumberModel = await SearchByAcountNumberService.PostSearchByAcountNumber(86, Convert.ToInt64(AcountNumber_Entry.Text), "");
            if (SearchByAcountNumberService.SearchByAcountNumberResult.Result)
            {
                // For a loan, the amount is prefilled with the balance; because Amount_Entry is
                // then non-empty, Visible also shows the date row.
                if (SearchByAcountNumberModel[0].Kind == 6)
                {
                    (string amount, string date) = await VamAmount(AcountNumber_Entry.Text);
                    if (!string.IsNullOrEmpty(amount))
                    {
                        Amount_Entry.Text = amount;
                        Date_Entry.Text = date;
                    }
                    else
                    {
                        // A loan with no readable balance clears the number and leaves
                        // FoundAccountName unset, so Visible keeps the page in lookup mode.
                        AcountNumber_Entry.Text = string.Empty;
                        return;
                    }
                    AcountNumber_Entry.Focus();
                }
                // For example, CustName "A" and AccName "B" give "A (B)", which Visible moves into
                // AcountName_Entry.
                FoundAccountName = SearchByAcountNumberModel[0].CustName + " (" + SearchByAcountNumberModel[0].AccName + ")";
            }
            else if (!SearchByAcountNumberService.SearchByAcountNumberResult.Result && string.IsNullOrEmpty(SearchByAcountNumberService.SearchByAcountNumberResult.ErrorMessage))
            {
                this.AcountName_Entry.Text = string.Empty;
                // When an account is not found, a 10- or 11-digit value goes to PostSearch after
                // the same session-expiry check; any other length gets a not-found toast.
                if (this.AcountNumber_Entry.Text.Trim().Replace(" ", "").Length == 10 || this.AcountNumber_Entry.Text.Trim().Replace(" ", "").Length == 11)
                {
                    (bool sessionRead, ArrayList session) = StreamService.Reader("Result");
                    if (sessionRead)
                    {
                        if (Convert.ToDateTime(session[2].ToString()) > DateTime.Now)
                        {
                            await this.PostSearch();
                        }
                        else
                        {
                            ConfigService config = new ConfigService();
                            if (await config.PostConfig(POSConfig[0].ToString(), POSConfig[1].ToString(), POSConfig[2].ToString(), POSConfig[3].ToString(), POSConfig[4].ToString(), POSConfig[5].ToString(), POSConfig[6].ToString(), POSConfig[7].ToString(), POSConfig[8].ToString(), this))
                                await this.PostSearch();

                        }
                    }
                    else
                    {
                        await Toast.ShowToast("مشکل در خواندن اطلاعات از دستگاه", 2, this);
                    }
                }
                else
                    await Toast.ShowToast("حسابی یافت نشد", 2, this);
            }
            else if (!SearchByAcountNumberService.SearchByAcountNumberResult.Result && !string.IsNullOrEmpty(SearchByAcountNumberService.SearchByAcountNumberResult.ErrorMessage))
            {
                // A failure with a message blanks the holder name and shows the message.
                this.AcountName_Entry.Text = null;
                await Toast.ShowToast(SearchByAcountNumberService.SearchByAcountNumberResult.ErrorMessage, 2, this);
            }
        }
        /// <summary>
        /// Switches the page to payment mode only when a holder name was found. It consumes
        /// FoundAccountName, so a failed lookup changes nothing.
        /// </summary>
        private Task Visible()
        {
            if (!string.IsNullOrEmpty(FoundAccountName))
            {
                AcountName_Entry.Text = FoundAccountName;
                FoundAccountName = null;
                Confirm_Button.IsVisible = false;
                Asnad_ImageButton.IsVisible = false;
                Config_ImageButton.IsVisible = false;
                Power_ImageButton.IsVisible = false;
                Search_ImageButton2.IsVisible = true;
                AcountNumber_Entry.IsReadOnly = true;
                AountName_StackLayout.IsVisible = true;
                Amount_StackLayout.IsVisible = true;
                Des_StackLayout.IsVisible = true;
                Grids.IsVisible = true;
                Frame1.HasShadow = false;
                Frame2.HasShadow = false;
                Name_Label.IsVisible = false;
                POSSerial.IsVisible = false;
                Version.IsVisible = false;
                // The date row appears only when Amount_Entry already has text, which the loan
                // paths set.
                if (!string.IsNullOrEmpty(Amount_Entry.Text))
                    Date_StackLayout.IsVisible = true;
            }
            // All the work above is synchronous, so a completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reverses Visible, restoring lookup mode and clearing all four entries. FoundAccountName
        /// is left untouched.
        /// </summary>
        private void Cancel()
        {
            Confirm_Button.IsVisible = true;
            Asnad_ImageButton.IsVisible = true;
            Config_ImageButton.IsVisible = true;
            Power_ImageButton.IsVisible = true;
            Search_ImageButton2.IsVisible = false;
            AcountNumber_Entry.IsReadOnly = false;
            AountName_StackLayout.IsVisible = false;
            Amount_StackLayout.IsVisible = false;
            Des_StackLayout.IsVisible = false;
            Grids.IsVisible = false;
            Frame1.HasShadow = true;
            Frame2.HasShadow = true;
            AcountNumber_Entry.Text = null;
            AcountName_Entry.Text = null;
            Amount_Entry.Text = null;
            Des_Entry.Text = null;
            Name_Label.IsVisible = true;
            POSSerial.IsVisible = true;
            Version.IsVisible = true;
            if (Date_StackLayout.IsVisible)
                Date_StackLayout.IsVisible = false;
        }
        private async void Show(string message)
        {
            await DisplayAlert("خطا", message, "تایید");
        }
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            this.Cancel();
            // After the reset the default account is refilled, but unlike OnAppearing this does
            // not auto-confirm.
            if (!string.IsNullOrEmpty(POSConfig[6].ToString()))
                AcountNumber_Entry.Text = POSConfig[6].ToString();
        }
        private async void VamInfo(object sender, EventArgs e)
        {
            if (await this.Internet())
            {
                // Opens the loan information page for whatever text is currently in the account
                // entry.
                await App.Navigation.PushAsync(new VamInfoView(AcountNumber_Entry.Text));
            }
        }
        private void Exit_Clicked(object sender, EventArgs e)
        {
            // Opens LoginView with true and, unlike Config_Clicked, does not check the connection
            // first.
            App.Navigation.ShowPopup(new LoginView(true));
        }
        private async Task<bool> Internet()
        {
            // Anything short of full internet access returns false, after optionally opening the
            // Wi-Fi settings; callers then abort.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                if (await DisplayAlert("عدم دسترسی به اینترنت", "لطفا اتصالات اینترنت خود را بررسی و مجددا تلاش نمایید", "تنظیمات شبکه", "خیر"))
                {
                    DependencyService.Get<IOpenWIFISetting>().OpenWIFISetting();
                }
                return false;
            }
            return true;

        }
        private async Task PostSearch()
        {
            // Searches with code 32 using the entered value. On success SearchView opens, and its
            // pick comes back through SearchView.SearchResult and OnAppearing. Here a null
            // message, not an empty one, selects the not-found toast.
            ObservableCollection<SearchModel> search = await SearchService.PostSearchAsync(32, Convert.ToInt64(AcountNumber_Entry.Text), "");

            if (SearchService.SearchResult.Result)
                await App.Navigation.PushAsync(new SearchView(search));
            else if (!SearchService.SearchResult.Result && SearchService.SearchResult.ErrorMessage == null)
                await Toast.ShowToast("حسابی با شماره موبایل / کد ملی وارد شده یافت نشد", 2, this);
            else if (!SearchService.SearchResult.Result && SearchService.SearchResult.ErrorMessage != null)
                await Toast.ShowToast(SearchService.SearchResult.ErrorMessage, 2, this);
        }
        private async void Asnad_Clicked(object sender, EventArgs e)
        {
            if (await this.Internet())
            {
                // The AsnadView page is opened only when the device is online.
                await App.Navigation.PushAsync(new AsnadView());
            }
        }
    }
}
