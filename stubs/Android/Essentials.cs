// Stand-in for Xamarin.Essentials' Android members: its served netstandard build throws for these.
using System.Collections.Generic;
using Android.Host;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None here, while Essentials can also report Local, ConstrainedInternet
        /// or Unknown.
        /// </summary>
        public static NetworkAccess NetworkAccess => Os.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class VersionTracking
    {
        static readonly List<string> versions = new List<string>();

        public static void Track()
        {
            if (!versions.Contains(CurrentVersion)) versions.Add(CurrentVersion);
        }

        public static string CurrentVersion => Os.VersionName(Android.App.Application.Context.PackageName);
    }
}
