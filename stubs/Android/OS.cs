// Stand-in for Mono.Android's Android.OS types (the host, not had here).
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Only these two codes exist here, while Android's enum names every release.
    /// </summary>
    public enum BuildVersionCodes { NMr1 = 25, S = 31 }

    public class Build
    {
        public class VERSION
        {
            // The terminal runs Android 7.1.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.NMr1;
        }
    }

    public interface IBinder { }

    public class Bundle
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value as string : null;
        public int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
    }
}
