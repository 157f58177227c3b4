/*
 * Starts the Forms app and relays results from activities it launched: OnCreate initializes
 * Essentials and Forms before LoadApplication, OnActivityResult reduces each result through
 * OnActivityResultUtility into the static LastResult, and OnActivityResultService, registered with
 * the Forms DependencyService, hands that pair to shared code.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using TELROLIA.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(TELROLIA.Droid.MainActivity.OnActivityResultService))]

namespace TELROLIA.Droid
{
    [Activity(Label = "TELROLIA", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        // The last result a payment app returned; App.OnResume reads it through IOnActivityResultInterface.
        static (string, Intent) LastResult;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Each result replaces the previous one, so readers only ever see the latest.
            LastResult = new OnActivityResultUtility().GetOnActivityResult(requestCode, resultCode, data);
        }

        public class OnActivityResultService : IOnActivityResultInterface
        {
            /// <summary>
            /// Gives (null, null) until a result has arrived, and the same pair again on every
            /// later call.
            /// </summary>
            public (string, Intent) GetOnActivityResult() => LastResult;
        }
    }
}
