/*
 * Settings page that fills its fields from stored "Config" values, lets the user edit them, and
 * sends them to the server through ConfigService only when the device has internet access. Restore
 * runs in the constructor after the POS type list is filled, so a stored index can select an item.
 * Leaving the page pushes the main view, and the hardware back button is swallowed.
 */
using System;
using System.Threading.Tasks;
using TELROLIA.Service;

using Xamarin.Essentials;
using TELROLIA.Interface;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ConfigView : ContentPage
    {
        private readonly ConfigService Service;
        [Obsolete]
        public ConfigView()
        {
            InitializeComponent();
            // The picker items must be added before Restore runs, because SelectedIndex refers to
            // these positions.
            PosType.Items.Add("SSZT");
            PosType.Items.Add("Saman");
            PosType.Items.Add("Mellat");
            PosType.Items.Add("Saman Static");
            Service = new ConfigService();
            Restore();
        }
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // Each time the page disappears, a new MainView is pushed onto the app-wide navigation
            // stack.
            await App.Navigation.PushAsync(new MainView());
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the back button cannot close this page.
            return true;
        }
        [Obsolete]
        private async void SaveConfig_Clicked(object sender, EventArgs e)
        {
            // Nothing is posted when Internet returns false. The POS type is sent as its picker
            // index in text, for example "1" for Saman.
            if (await Internet())
                await Service.PostConfig(Server_Entry.Text,port_Entry.Text,  UserName_Entry.Text,Password_Entry.Text,
                    POS_Entry.Text, Name_Entry.Text, AccountNumber_Entry.Text, PosType.SelectedIndex.ToString(),PosAddress.Text,this);
        }
       
        [Obsolete]
        void Restore()
        {
            var (IsLoad, Values) = StreamService.Reader("Config");
            if (IsLoad)
            {
                Server_Entry.Text = Values[0].ToString();
                port_Entry.Text = Values[1].ToString();
                UserName_Entry.Text = Values[2].ToString();
                Password_Entry.Text = Values[3].ToString();
                POS_Entry.Text = Values[4].ToString();
                Name_Entry.Text = Values[5].ToString();
                // Stored configs may hold fewer values, so fields after the sixth are read only
                // when present.
                if(Values.Count>6)
                AccountNumber_Entry.Text = Values[6].ToString();
                if (Values.Count > 7)
                {
                    // The stored index text is parsed back into the picker position that
                    // SaveConfig_Clicked saved.
                    PosType.SelectedIndex = Convert.ToInt16(Values[7].ToString());
                    PosAddress.Text = Values[8].ToString();
                }
                else { PosType.SelectedIndex =0 ; }
                // An empty stored address falls back to the local websocket default.
                if(string.IsNullOrEmpty(PosAddress.Text)) { PosAddress.Text = "ws://127.0.0.1:1372"; }
            }
            else { PosType.SelectedIndex = 0; PosAddress.Text = "ws://127.0.0.1:1372"; }
        }
      
        private async Task<bool> Internet()
        {
            // Only full internet access counts as connected.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // DisplayAlert returns true for the first button, which opens the Wi-Fi settings
                // through the platform service. False is returned either way.
                if (await DisplayAlert("عدم دسترسی به اینترنت", "لطفا اتصالات اینترنت خود را بررسی و مجددا تلاش نمایید", "تنظیمات شبکه", "خیر"))
                    DependencyService.Get<IOpenWIFISetting>().OpenWIFISetting();
                return false;
            }
            else return true;
        }
        
    }
}
