// Stand-in for Mono.Android's Android.Content types (the host, not had here).
using System;
using System.Collections.Generic;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public virtual string PackageName { get; internal set; }
        public virtual PM.PackageManager PackageManager => Os.PackageManager;

        public virtual ComponentName StartService(Intent service) => Os.StartService(service);
        public virtual bool StopService(Intent name) => Os.StopService(name);
        public virtual void StartActivity(Intent intent) => Os.StartActivity(intent, null, -1);
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum ActivityFlags
    {
        None = 0,
        ReorderToFront = 0x20000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public class ComponentName
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : IDisposable
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        public Intent() { }
        public Intent(string action) { Action = action; }
        /// <summary>
        /// The component takes the .NET full type name here, while Mono.Android names the Java
        /// class registered for the type.
        /// </summary>
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext.PackageName, type.FullName); }

        public string Action { get; set; }
        public ComponentName Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>
        /// Never null here, while Android's Intent has no extras bundle until one is put.
        /// </summary>
        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras.Values[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras.GetInt(name, defaultValue);
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        /// <summary>
        /// Does nothing here, whereas in Mono.Android disposing releases the Java object behind the
        /// intent.
        /// </summary>
        public void Dispose() { }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class ResolveInfo { }

    public class PackageManager
    {
        public virtual Intent GetLaunchIntentForPackage(string packageName) => Os.LaunchIntent(packageName);

        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
            => Os.Resolve(intent).ConvertAll(type => new ResolveInfo());
    }
}
