// Stand-in for Mono.Android's Android.App types (the host, not had here); the device's Os drives their lifecycle.
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }
    public enum Importance { Foreground = 100, Visible = 200, Service = 300, Background = 400, Gone = 1000 }

    public class Application : ContextWrapper
    {
        // The application context of the app installed on the device.
        public static Context Context => Os.AppContext;
    }

    public class Activity : ContextWrapper
    {
        internal enum State { New, Resumed, Paused, Stopped, Destroyed }
        internal State Now = State.New;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Os.StartActivity(intent, this, requestCode);
        public virtual void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => Os.Finish(this);

        /// <summary>
        /// OnCreate always gets null here, even for an activity that Android would recreate with
        /// its saved instance state.
        /// </summary>
        internal void Create() { OnCreate(null); OnStart(); OnResume(); Now = State.Resumed; }
        internal void Pause() { if (Now == State.Resumed) { OnPause(); Now = State.Paused; } }
        internal void Stop() { Pause(); if (Now == State.Paused) { OnStop(); Now = State.Stopped; } }
        internal void Restart() { if (Now == State.Stopped) { OnRestart(); OnStart(); } if (Now != State.Resumed) { OnResume(); Now = State.Resumed; } }
        internal void Destroy() { Stop(); if (Now != State.Destroyed) { OnDestroy(); Now = State.Destroyed; } }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public abstract class Service : ContextWrapper
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnCreate() { }
        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
    }

    public class ActivityManager
    {
        public class RunningAppProcessInfo
        {
            public Importance Importance { get; set; }
        }

        // The app's process is in the foreground only while one of its activities is resumed.
        public static void GetMyMemoryState(RunningAppProcessInfo outState)
            => outState.Importance = Os.IsForeground(Os.AppContext.PackageName) ? Importance.Foreground : Importance.Background;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}
