/*
 * Lists locally stored payment records and lets the user either submit one to the deposit-confirm
 * service or discard it. PayLoad reads the ".Pay" store through StreamService as a flat list in
 * which every nine consecutive values form one PayModel, then binds the collection to the list
 * view. Tapping a record checks connectivity, posts the record's fields and, on success, rewrites
 * the store without it and opens a receipt. The context-menu action does the same rewrite without
 * posting, then reloads. Both rewrites are built from the shared model collection, so it must
 * match the file as last loaded.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TELROLIA.Interface;
using TELROLIA.Model;
using TELROLIA.Service;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AsnadView : ContentPage
    {
        /// <summary>
        /// In-memory copy of the stored records, bound as the list's source and used as the source
        /// of truth when the store is rewritten.
        /// </summary>
        readonly ObservableCollection<PayModel> model = new ObservableCollection<PayModel>();
        public AsnadView()
        {
            InitializeComponent();
            PayLoad();
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so this page can only be left through
        /// the navigations below.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Runs from the constructor and again after a delete; clearing first keeps a reload from
        /// duplicating rows. A missing file shows an alert and pushes MainView, but a failed read
        /// leaves the list empty with no message.
        /// </summary>
        async void PayLoad()
        {
            model.Clear();
            if (File.Exists(AndroidPath.GetPath(".Pay")))
            {
                (bool IsRead, ArrayList ArrList) = StreamService.Reader("Pay");
                if (IsRead)
                {
                    // A count that is not a multiple of nine cannot be split into whole records,
                    // so it is handled like having no records at all.
                    if (ArrList.Count % 9 == 0)
                    {
                        for (int PayCount = ArrList.Count / 9, IndexPay = 1; IndexPay <= PayCount; IndexPay++)
                        {
                            // Record IndexPay occupies nine consecutive slots, e.g. IndexPay = 2
                            // gives indexes 9 through 17; the field order here must match the
                            // order written back by the rewrites below.
                            int[] Pos = new int[] { 9 * IndexPay - 9, 9 * IndexPay - 8, 9 * IndexPay - 7, 9 * IndexPay - 6, 9 * IndexPay - 5, 9 * IndexPay - 4, 9 * IndexPay - 3, 9 * IndexPay - 2, 9 * IndexPay - 1 };
                            model.Add(new PayModel()
                            {
                                AccountNumber = ArrList[Pos[0]].ToString(),
                                AccountName = ArrList[Pos[1]].ToString(),
                                Pos = ArrList[Pos[2]].ToString(),
                                Amount = Digit3.Digit(ArrList[Pos[3]].ToString(), ","),
                                OrderID = ArrList[Pos[4]].ToString(),
                                RRN = ArrList[Pos[5]].ToString(),
                                TraceNumber = ArrList[Pos[6]].ToString(),
                                MaskedPan = ArrList[Pos[7]].ToString(),
                                PosSerial = ArrList[Pos[8]].ToString()
                            });
                        }
                        Pay_ListView.ItemsSource = model;
                    }
                    else
                    {
                        await DisplayAlert("اسناد", "سندی یافت نشد", "تایید");
                        await App.Navigation.PushAsync(new MainView());
                    }
                }
            }
            else
            {
                await DisplayAlert("اسناد", "سندی یافت نشد", "تایید");
                await App.Navigation.PushAsync(new MainView());
            }
        }
        async void Pay_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (await Internet())
            {
                PayModel SelectedItemMenu = e.Item as PayModel;
                // The record goes out as a single semicolon-joined string with the display commas
                // removed from the amount, e.g. "1,250" is sent as "1250". Convert.ToInt64 throws
                // if the account number is not numeric.
                ObservableCollection<API.Model.DepositConfirmModel> DepositConfirm_Model = await API.Service.DepositConfirmService.PostDepositConfirm(201, Convert.ToInt64(SelectedItemMenu.AccountNumber), SelectedItemMenu.Pos + ";" + SelectedItemMenu.Amount.Replace(",", "") + ";" + SelectedItemMenu.OrderID + ";" + SelectedItemMenu.RRN + ";" + SelectedItemMenu.TraceNumber + ";" + SelectedItemMenu.MaskedPan + ";" + SelectedItemMenu.PosSerial);
                // Success is read from the service's static result rather than from the returned
                // collection, and only then is element 0 filled in for the receipt.
                if (API.Service.DepositConfirmService.DepositConfirmResult.Result)
                {
                    Calendar calendar = new Calendar();
                    DepositConfirm_Model[0].Date = calendar.Persian(DateTime.Now);
                    DepositConfirm_Model[0].AccountNumber = SelectedItemMenu.AccountNumber;
                    DepositConfirm_Model[0].AccountName = SelectedItemMenu.AccountName;
                    DepositConfirm_Model[0].Amount = SelectedItemMenu.Amount.Replace(",", "");
                    // The store is deleted and rebuilt by appending each remaining record; if the
                    // tapped record was the only one, no Writer call runs and the file stays
                    // absent.
                    File.Delete(AndroidPath.GetPath(".Pay"));
                    for (int Index_Model = 0; Index_Model < model.Count; Index_Model++)
                    {
                        // Matching is by OrderID, so every record sharing the tapped record's
                        // OrderID is dropped, not just the tapped row.
                        if (!SelectedItemMenu.OrderID.Equals(model[Index_Model].OrderID))
                        {
                            string[] PayArray = new string[]
                            {
                                model[Index_Model].AccountNumber,
                                model[Index_Model].AccountName,
                                model[Index_Model].Pos,
                                model[Index_Model].Amount.Replace(",",""),
                                model[Index_Model].OrderID,
                                model[Index_Model].RRN,
                                model[Index_Model].TraceNumber,
                                model[Index_Model].MaskedPan,
                                model[Index_Model].PosSerial
                            };
                            StreamService.Writer("Pay", PayArray, true);
                        }
                    }
                    await App.Navigation.PushAsync(new ReceiptView(DepositConfirm_Model[0]));
                }
                else
                {
                    await Toast.ShowToast("ارسال سند موفقیت آمیز نبود", 2, this);
                }
            }
        }
        /// <summary>
        /// Clearing the selection keeps the tapped row from staying highlighted; the actual work
        /// happens in Pay_ItemTapped.
        /// </summary>
        void Pay_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// Returns false when there is no internet access, after optionally opening the Wi-Fi
        /// settings through the platform service if the user accepts the prompt.
        /// </summary>
        async Task<bool> Internet()
        {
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
        private void MenuItem_Clicked(object sender, EventArgs e)
        {
            PayModel SelectedItemMenu = (sender as MenuItem).CommandParameter as PayModel;
            // Uses the same delete-and-append rewrite as a successful submit, with commas stripped
            // from amounts so the reload can format them again.
            File.Delete(AndroidPath.GetPath(".Pay"));
            for (int Index_Model = 0; Index_Model < model.Count; Index_Model++)
            {
                if (!SelectedItemMenu.OrderID.Equals(model[Index_Model].OrderID))
                {
                    string[] PayArray = new string[]
                    {
                        model[Index_Model].AccountNumber,
                        model[Index_Model].AccountName,
                        model[Index_Model].Pos,
                        model[Index_Model].Amount.Replace(",",""),
                        model[Index_Model].OrderID,
                        model[Index_Model].RRN,
                        model[Index_Model].TraceNumber,
                        model[Index_Model].MaskedPan,
                        model[Index_Model].PosSerial
                    };
                    StreamService.Writer("Pay", PayArray, true);
                }
            }
            // Reloading rereads the rewritten file, so when nothing remains it shows the
            // no-records alert and returns to MainView.
            PayLoad();
        }
    }
}
