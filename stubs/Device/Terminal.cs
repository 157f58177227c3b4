// The card terminal stand-in: the device that runs the app, with the terminal's own apps, printer and reader.
using System;
using System.IO;
using Android.Host;

namespace Device
{
    public static class Terminal
    {
        public const string TerminalId = "21004512";
        public const string Serial = "N910-7A31055";

        // Where the printer writes each printed page as a PNG.
        public static string PrinterFolder { get; } = Environment.GetEnvironmentVariable("TERMINAL_PRINTER_DIR") ?? Path.Combine(Path.GetTempPath(), "telrolia-printer");

        public static Reader Reader { get; private set; }

        static int printed, trace = 100000, reference = 700000000;

        public static string NextTrace() => (++trace).ToString();
        public static string NextReference() => (++reference).ToString();

        // The card as the terminal shows and returns it: the first six and the last four digits.
        public static string Mask(string pan) => pan.Substring(0, 6) + "******" + pan.Substring(pan.Length - 4);

        // A card number is 16 digits that pass the Luhn check.
        public static bool IsCard(string pan)
        {
            if (pan.Length != 16 || !ulong.TryParse(pan, out _)) return false;
            int sum = 0;
            for (int i = 0; i < 16; i++)
            {
                int digit = pan[15 - i] - '0';
                if (i % 2 == 1 && (digit *= 2) > 9) digit -= 9;
                sum += digit;
            }
            return sum % 10 == 0;
        }

        // Boots the device with the app and the terminal's apps installed; the app's boot receiver takes it from there.
        public static void Boot(string readerAddress = "http://127.0.0.1:1372/")
        {
            Os.InstallApp(typeof(TELROLIA.App).Assembly, Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            Os.Install("ir.parsmobiledesign.pmdinterface", "2.1", new[] { typeof(PmdActivity) });
            Os.Install("ir.sep.android.smartpos", "3.0", new[] { typeof(SepActivity) });
            Os.Install("com.bpmellat.merchant", "1.0.0", new[] { typeof(MellatActivity) });
            Directory.CreateDirectory(PrinterFolder);
            Os.Printer = (job, png) =>
            {
                var path = Path.Combine(PrinterFolder, $"{++printed:000}-{job}.png");
                File.WriteAllBytes(path, png);
                Screen.Notice("printer: printed " + path);
            };
            Reader = new Reader(readerAddress);
            Os.Boot();
        }
    }
}
