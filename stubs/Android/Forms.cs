// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsAppCompatActivity), which is only in the
// package's MonoAndroid build: it runs the Forms app on the device's main thread and shows it on its screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            IsInitialized = true;
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Alerts a page raises are queued for the text screen to show, whereas Xamarin.Forms
            // on Android opens a dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(Screen.Alerts, Page.AlertSignalName, (page, alert) => Screen.Alerts.Add(alert));
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// The dictionary is empty here, so none of the system styles that Xamarin.Forms on
            /// Android supplies are defined.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Ticker : Internals.Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => Looper.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.IsMainThread;
            /// <summary>
            /// Always Light here, whereas the Android platform reports the device's dark or light
            /// mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);
            public Internals.Ticker CreateTicker() => new Ticker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => GetHash(input);
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// These two throw here, while on Android Xamarin.Forms gives isolated storage and
            /// opens the URI in another app.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => (Context as Android.App.Activity)?.Finish();
            /// <summary>
            /// Always an empty request here, while the Android platform measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            // Android's sizes in sp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, NamedSize.Header => 14, _ => 14,
            };

            // Runs the callback on the main thread after each interval while it returns true.
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        enum Lifecycle { OnCreate, OnStart, OnResume, OnPause, OnStop, OnRestart, OnDestroy }
        Lifecycle previous, current;

        internal Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            // As the renderers do: a page that comes on screen gets its platform and appears, the one it covers disappears.
            Page Top(NavigationPage navigation, int depth) => ((INavigationPageController)navigation).Peek(depth);
            void Show(Page page) { page.IsPlatformEnabled = true; page.SendAppearing(); }
            if (application.MainPage is NavigationPage navigation)
            {
                var controller = (INavigationPageController)navigation;
                controller.PushRequested += (s, e) => { var covered = Top(navigation, 1); Looper.Post(() => { covered?.SendDisappearing(); Show(e.Page); }); };
                controller.PopRequested += (s, e) => { var uncovered = Top(navigation, 1); Looper.Post(() => { e.Page.SendDisappearing(); Show(uncovered); }); };
                navigation.CurrentPage.IsPlatformEnabled = true;
            }
            Looper.Post(() => Show(application.MainPage));
        }

        // Xamarin.Forms on Android: create then start sends Start, pause then stop sends Sleep, restart then start sends Resume.
        void Change(Lifecycle state)
        {
            previous = current;
            current = state;
            if (Application == null) return;
            if (previous == Lifecycle.OnCreate && current == Lifecycle.OnStart) Application.SendStart();
            else if (previous == Lifecycle.OnRestart && current == Lifecycle.OnStart) Application.SendResume();
            else if (previous == Lifecycle.OnPause && current == Lifecycle.OnStop) Application.SendSleep();
        }

        protected override void OnCreate(Bundle savedInstanceState) => Change(Lifecycle.OnCreate);
        protected override void OnStart() => Change(Lifecycle.OnStart);
        protected override void OnResume() => Change(Lifecycle.OnResume);
        protected override void OnPause() => Change(Lifecycle.OnPause);
        protected override void OnStop() => Change(Lifecycle.OnStop);
        protected override void OnRestart() => Change(Lifecycle.OnRestart);
        // The window goes, and the popups and alerts on it with it.
        protected override void OnDestroy()
        {
            Change(Lifecycle.OnDestroy);
            Xamarin.CommunityToolkit.UI.Views.Popup.Shown.Clear();
            Screen.Alerts.Clear();
        }

        public override void OnBackPressed()
        {
            if (Application?.MainPage?.SendBackButtonPressed() ?? false) return;
            base.OnBackPressed();
        }
    }
}
