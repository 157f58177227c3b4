/*
 * Lists the search results the caller passes in and, when a row is tapped with internet access,
 * stores that row in the static SearchResult before pushing MainView. Without access, it shows an
 * alert that can open Wi-Fi settings through a platform service.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TELROLIA.API.Model;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using TELROLIA.Interface;
using Xamarin.Essentials;

namespace TELROLIA.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentPage
    {
        /// <summary>
        /// Static, so it survives this page; it is set just before MainView is pushed.
        /// </summary>
        internal static SearchModel SearchResult { get;set;}
        public SearchView(ObservableCollection<SearchModel> searchModels)
        {
            InitializeComponent();
            Result_ListView.ItemsSource = searchModels;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.Unfocus();
        }
        /// <summary>
        /// Returning true consumes the hardware back press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        [Obsolete]
        private async void Result_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Offline taps store nothing and navigate nowhere.
            if (await Internet())
            {
                SearchResult = e.Item as SearchModel;
                await App.Navigation.PushAsync(new MainView());
            }
        }

        /// <summary>
        /// Clearing the selection keeps no row highlighted.
        /// </summary>
        private void Result_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// True only for full Internet access; otherwise it returns false even after opening
        /// settings.
        /// </summary>
        private async Task<bool> Internet()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                if (await DisplayAlert("عدم دسترسی به اینترنت", "لطفا اتصالات اینترنت خود را بررسی و مجددا تلاش نمایید", "تنظیمات شبکه", "خیر"))
                {
                    DependencyService.Get<IOpenWIFISetting>().OpenWIFISetting();
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
