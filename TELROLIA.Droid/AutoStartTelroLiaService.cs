/*
 * When the device finishes booting, the receiver starts the service, which runs a five-second
 * timer; on each tick it checks this process's importance and, if it is not foreground, brings the
 * package's launch activity to the front. The timer is created in OnCreate, started in
 * OnStartCommand and stopped and disposed in OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using Java.Lang;
using System.Timers;
using Xamarin.Forms;

namespace TELROLIA.Droid
{
    // دریافت رویداد بوت شدن سیستم عامل
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Only the boot-completed action starts the service; any other intent delivered to
            // this exported receiver is ignored.
            if (intent.Action == Intent.ActionBootCompleted)
            {
                context.StartService(new Intent(context, typeof(AutoStartTelroLiaService)));
            }
        }
    }

    // سرویس پس زمینه
    [Service(Exported = true)]
    public class AutoStartTelroLiaService : Android.App.Service
    {
        private System.Timers.Timer _timer;

        /// <summary>
        /// Returning null means clients cannot bind, so the service runs only through StartService.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            _timer = new System.Timers.Timer(5000); // تنظیم تایمر برای بررسی هر ۵ ثانیه
            _timer.Elapsed += Timer_Elapsed;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // OnStartCommand runs again on every StartService call, so the Enabled check keeps a
            // repeated start from restarting a running timer; Sticky asks the system to recreate
            // the service after it is killed.
            if (!_timer.Enabled)
            {
                _timer.Start();
            }

            return StartCommandResult.Sticky;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                var appProcessInfo = new ActivityManager.RunningAppProcessInfo();
                // GetMyMemoryState fills the passed object with this process's state, and its
                // Importance decides whether to relaunch.
                ActivityManager.GetMyMemoryState(appProcessInfo);

                if (appProcessInfo.Importance != Importance.Foreground)
                {
                    var intent = PackageManager.GetLaunchIntentForPackage(PackageName);
                    if (intent != null)
                    {
                        // NewTask is needed to start an activity from a service context; SingleTop
                        // and ReorderToFront bring an existing instance forward instead of
                        // stacking a new one.
                        intent.AddFlags(ActivityFlags.NewTask);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        intent.AddFlags(ActivityFlags.ReorderToFront);
                        StartActivity(intent);
                    }
                }
            }
            catch
            {
                // خطا در بررسی وضعیت برنامه را نادیده بگیرید
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The null-conditional calls cover a service destroyed before OnCreate assigned the
            // timer.
            _timer?.Stop();
            _timer?.Dispose();
        }
    }
}
