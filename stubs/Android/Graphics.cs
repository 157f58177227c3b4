// Stand-in for Mono.Android's Bitmap, BitmapFactory and Settings, and AndroidX.Print's PrintHelper (the host, not had here).
using System;
using Android.Content;
using Android.Host;

namespace Android.Graphics
{
    public class Bitmap
    {
        internal Bitmap(byte[] png, int width, int height) { Png = png; Width = width; Height = height; }
        internal byte[] Png { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public static class BitmapFactory
    {
        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Decodes a PNG (the format the fund's server draws receipts in); null when the data is no image.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null || length < 24 || !data.AsSpan(offset, 8).SequenceEqual(PngSignature)) return null;
            int Int(int at) => data[offset + at] << 24 | data[offset + at + 1] << 16 | data[offset + at + 2] << 8 | data[offset + at + 3];
            return new Bitmap(data.AsSpan(offset, length).ToArray(), Int(16), Int(20));
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
    }
}

namespace AndroidX.Print
{
    public class PrintHelper
    {
        public PrintHelper(Context context) { }

        // Hands the bitmap to the terminal's printer.
        public void PrintBitmap(string jobName, Android.Graphics.Bitmap bitmap) => Os.Print(jobName, bitmap.Png);
    }
}
