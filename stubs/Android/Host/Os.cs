// Stand-in for the Android system of the terminal: installed packages, intent resolution, the activity back
// stack with Android 7's lifecycle order, services, the boot broadcast, the network switch and the printer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Host
{
    public static class Os
    {
        public const string StorageRoot = "/storage/emulated/0/Android/data/";

        class Package : ContextWrapper
        {
            public string VersionName;
            public List<Type> Types = new List<Type>();
        }

        static readonly Dictionary<string, Package> packages = new Dictionary<string, Package>();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static bool home = true;

        internal static readonly PackageManager PackageManager = new PackageManager();
        internal static Context AppContext { get; private set; }

        // The Wi-Fi switch that Connectivity reads; the Wi-Fi settings screen turns it on and off.
        public static bool NetworkOn { get; set; } = true;

        // The terminal's printer: it gets each printed job's name and PNG.
        public static Action<string, byte[]> Printer { get; set; }

        // The activity on top of the back stack, or null while the launcher shows.
        public static Activity Top => home ? null : stack.LastOrDefault();

        public static string VersionName(string package) => packages[package].VersionName;

        // Installs a package; its activities, receivers and services are the given types with Android's attributes.
        public static void Install(string name, string versionName, IEnumerable<Type> types)
        {
            var package = new Package { PackageName = name, VersionName = versionName };
            package.Types.AddRange(types.Where(t => t.IsDefined(typeof(ActivityAttribute)) || t.IsDefined(typeof(ServiceAttribute)) || t.IsDefined(typeof(BroadcastReceiverAttribute))));
            packages[name] = package;
        }

        // Installs the app from its assembly and its AndroidManifest.xml (package name and versionName).
        public static void InstallApp(Assembly assembly, string manifestPath)
        {
            var manifest = XDocument.Load(manifestPath).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Install((string)manifest.Attribute("package"), (string)manifest.Attribute(android + "versionName"), assembly.GetTypes());
            AppContext = packages[(string)manifest.Attribute("package")];
        }

        // Boots the device: the main thread, the storage folder, then BOOT_COMPLETED to the exported receivers.
        public static void Boot()
        {
            Install("com.android.settings", "7.1", new[] { typeof(WifiSettingsActivity) });
            Directory.CreateDirectory(StorageRoot);
            Looper.Start();
            Looper.Invoke(() =>
            {
                foreach (var package in packages.Values)
                    foreach (var type in package.Types.Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Exported == true && Accepts(t, Intent.ActionBootCompleted)))
                        ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(package, new Intent(Intent.ActionBootCompleted));
            });
        }

        static bool Accepts(Type type, string action) => type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action));

        static Package PackageOf(Type type) => packages.Values.First(p => p.Types.Contains(type));

        static string ClassName(Type type) => type.GetCustomAttribute<ActivityAttribute>()?.Name ?? type.FullName;

        internal static Intent LaunchIntent(string packageName)
        {
            if (!packages.TryGetValue(packageName, out var package)) return null;
            var launcher = package.Types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return launcher == null ? null : new Intent("android.intent.action.MAIN").SetComponent(new ComponentName(packageName, ClassName(launcher)));
        }

        // The activities (or services) that an intent names by its component, or else by its action.
        internal static List<Type> Resolve(Intent intent)
        {
            var all = packages.Values.SelectMany(p => p.Types);
            if (intent.Component != null)
                return all.Where(t => packages[intent.Component.PackageName].Types.Contains(t) && ClassName(t) == intent.Component.ClassName).ToList();
            return all.Where(t => t.IsSubclassOf(typeof(Activity)) && intent.Action != null && Accepts(t, intent.Action)).ToList();
        }

        // Starts an activity as Android does: the caller's code goes on first, the lifecycle follows on the main thread.
        internal static void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            var type = Resolve(intent).FirstOrDefault(t => t.IsSubclassOf(typeof(Activity)))
                ?? throw new Java.Lang.Exception("ActivityNotFoundException: No Activity found to handle " + (intent.Component?.ClassName ?? intent.Action));
            Looper.Post(() =>
            {
                var previous = Top;
                var existing = stack.FirstOrDefault(a => a.GetType() == type);
                if (existing != null && (intent.Flags & (ActivityFlags.ReorderToFront | ActivityFlags.SingleTop)) != 0)
                {
                    if (existing == previous) return;
                    previous?.Pause();
                    stack.Remove(existing);
                    stack.Add(existing);
                    home = false;
                    existing.Restart();
                }
                else
                {
                    var activity = (Activity)Activator.CreateInstance(type);
                    activity.PackageName = PackageOf(type).PackageName;
                    activity.Intent = intent;
                    activity.Caller = caller;
                    activity.RequestCode = requestCode;
                    previous?.Pause();
                    stack.Add(activity);
                    home = false;
                    activity.Create();
                }
                previous?.Stop();
            });
        }

        // Finishes an activity: it pauses, its caller gets the result and comes back, then it stops and is destroyed.
        internal static void Finish(Activity activity)
        {
            Looper.Post(() =>
            {
                if (!stack.Contains(activity)) return;
                bool onTop = activity == Top;
                activity.Pause();
                stack.Remove(activity);
                if (stack.Count == 0) home = true;
                if (activity.Caller != null && stack.Contains(activity.Caller) && activity.RequestCode >= 0)
                    activity.Caller.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (onTop) Top?.Restart();
                activity.Destroy();
            });
        }

        // The home key: the activity in front goes to the background and the launcher shows.
        public static void Home() => Looper.Invoke(() => { Top?.Stop(); home = true; });

        // The hardware back key goes to the activity in front.
        public static void BackKey() => Looper.Invoke(() => Top?.OnBackPressed());

        internal static bool IsForeground(string packageName) => Top?.Now == Activity.State.Resumed && Top.PackageName == packageName;

        internal static ComponentName StartService(Intent intent)
        {
            var type = Resolve(intent).First(t => t.IsSubclassOf(typeof(Service)));
            Looper.Post(() =>
            {
                if (!services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type);
                    service.PackageName = PackageOf(type).PackageName;
                    services[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, 1);
            });
            return intent.Component;
        }

        internal static bool StopService(Intent intent)
        {
            var type = Resolve(intent).First(t => t.IsSubclassOf(typeof(Service)));
            Looper.Post(() => { if (services.Remove(type, out var service)) service.OnDestroy(); });
            return true;
        }

        public static bool IsServiceRunning(Type type) => Looper.Invoke(() => services.ContainsKey(type));

        internal static void Print(string jobName, byte[] png) => Printer?.Invoke(jobName, png);
    }
}
