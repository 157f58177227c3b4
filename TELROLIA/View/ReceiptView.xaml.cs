/*
 * Shows a deposit receipt bound to the confirmation model, prints it through the platform print
 * service, then opens a new MainView. The 30-second timer, the exit button, a print failure or
 * enough prints can each leave the page, and the Exited flag lets only the first of them navigate.
 */
using System;
using TELROLIA.API.Model;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptView : ContentPage
    {
        DepositConfirmModel Result { get; set; }
        int PrintCount { get; set; }
        bool Exited { get; set; }
        [System.Obsolete]
        public ReceiptView(DepositConfirmModel result)
        {
            InitializeComponent();
            Result = result;
            // The amount is reformatted in place before binding, so both the screen and the
            // printout get the formatted text.
            Result.Amount = TELROLIA.Service.Digit3.Digit(Result.Amount, ",");
            BindingContext = Result;
            // Returning false makes the timer fire only once.
            Device.StartTimer(TimeSpan.FromSeconds(30), () => { 
                Exit(); 
                return false;
            });
            // When config entry 7 is "2", PrintCount starts at 2, so one automatic print raises it
            // to 3 and exits.
            if (MainView.POSConfig[7].ToString() == "2")
            {
                PrintCount = 2;
                Print_Clicked(null, null);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the back button, so Exit is the only way off the page.
            return true;
        }
        [System.Obsolete]
        async void Print_Clicked(object sender, EventArgs e)
        {
            var ret = await DependencyService.Get<TELROLIA.Interface.IPrintInterface>().Print(MainView.POSConfig[5].ToString(), Result.Amount, Result.AccountNumber, Result.AccountName, Result.Date, Result.Column2, Result.Column1, Result.TraceNo, Result.RefNo, Result.Pan);
            if (!ret.Equals("OK"))
            {
                await TELROLIA.Service.Toast.ShowToast(ret, 2, this);
                Exit();
            }
            else
            {
                PrintCount++;
            }
            // Without auto-print, PrintCount starts at 0, so the second successful print exits.
            if (PrintCount >= 2)
            {
                Exit();
            }
        }
        [System.Obsolete]
        void Exit_Clicked(object sender, EventArgs e)
        {
            Exit();
        }


        [System.Obsolete]
        async void Exit()
        {
            if (Exited)
                return;
            Exited = true;
            await App.Navigation.PushAsync(new MainView());
        }
    }
}
