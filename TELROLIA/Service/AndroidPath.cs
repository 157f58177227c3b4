/*
 * Prefixes a file name with a fixed external-storage folder chosen by the device's Android
 * version.
 */
using Android.OS;

namespace TELROLIA.Service
{
    static class AndroidPath
    {
        internal static string GetPath(string fileName)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S) return "/storage/emulated/0/Download/" + fileName;
            return "/storage/emulated/0/Android/data/" + fileName;
        }
    }
}
