/*
 * Each time the page appears, it fetches records for the constructor's account number and binds
 * them to a list. The outcome is read from VamInfoService.VamInfoResult after the await. On
 * failure, a toast shows the result's error message, or a fixed text when that message is empty,
 * and then the page pops.
 */
using System.Collections.ObjectModel;
using TELROLIA.API.Model;
using TELROLIA.API.Service;
using TELROLIA.Service;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TELROLIA.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VamInfoView : ContentPage
	{
		#region _fields

		//--پارامترهای اطلاعاتی
		private static int _accountNumber;
		#endregion _fields

		#region constructor

		public VamInfoView(string accountNumber)
		{
			InitializeComponent();

            // The field is static, so it is shared across instances; non-numeric text makes
            // Convert.ToInt32 throw.
            _accountNumber = System.Convert.ToInt32(accountNumber);
        }

		#endregion constructor

		#region _events

		/// <summary>
		/// Returning true makes the hardware back button do nothing, so on failure the page is
		/// closed by PopAsync instead.
		/// </summary>
		protected override bool OnBackButtonPressed() => true;

		protected override async void OnAppearing()
        {
            base.OnAppearing();

            ObservableCollection<VamInfoModel> vamInfoModels = await VamInfoService.PostVamInfoAsync(222, _accountNumber, string.Empty);

			if (VamInfoService.VamInfoResult.Result)
            {
                VamInfo_ListView.ItemsSource = vamInfoModels;
			}
			else if (!VamInfoService.VamInfoResult.Result && string.IsNullOrEmpty(VamInfoService.VamInfoResult.ErrorMessage))
            {
                await Toast.ShowToast("ارتباط با سرور امکان پذیر نیست", 2, this);
                await App.Navigation.PopAsync();
			}
			else if (!VamInfoService.VamInfoResult.Result && !string.IsNullOrEmpty(VamInfoService.VamInfoResult.ErrorMessage))
            {
                await Toast.ShowToast(VamInfoService.VamInfoResult.ErrorMessage, 2, this);
                await App.Navigation.PopAsync();
			}
		}
		#endregion _events
	}
}
