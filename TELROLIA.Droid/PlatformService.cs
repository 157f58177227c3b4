using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Print;
using TELROLIA.API.Service;
using TELROLIA.Interface;
using TELROLIA.View;
using Xamarin.Forms;

[assembly: Dependency(typeof(TELROLIA.Droid.PlatformService))]
[assembly: Dependency(typeof(TELROLIA.Droid.Service.PurchaseService))]

namespace TELROLIA.Droid
{
    /// <summary>
    /// The device services the shared pages ask for through DependencyService.
    /// </summary>
    public class PlatformService : IStartAutoStartTelroLiaService, IStopAutoStartTelroLiaService, ICloseApp, IOpenWIFISetting, IPrintInterface
    {
        static Intent AutoStartIntent => new Intent(Android.App.Application.Context, typeof(AutoStartTelroLiaService));

        public void StartAutoStartTelroLiaService() => Android.App.Application.Context.StartService(AutoStartIntent);

        public void StopAutoStartTelroLiaService() => Android.App.Application.Context.StopService(AutoStartIntent);

        // The auto-start service is stopped first, so it does not bring the closed app back.
        public void CloseApp()
        {
            StopAutoStartTelroLiaService();
            ((Activity)Forms.Context).Finish();
        }

        public void OpenWIFISetting() => Forms.Context.StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));

        /// <summary>
        /// Has the server draw the receipt, then prints it; returns "OK" or the error's message.
        /// </summary>
        public async Task<string> Print(string name, string amount, string accountNumber, string accountName, string date, string hour, string id, string TraceNo, string RefNo, string pan)
        {
            try
            {
                var image = await APIService.APIgetResidImage(name, MainView.POSConfig[7].ToString(), accountNumber, amount, accountName, date, hour, id, TraceNo, RefNo);
                var bytes = Convert.FromBase64String(image);
                var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                new PrintHelper(Forms.Context).PrintBitmap("Resid " + id, bitmap);
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
