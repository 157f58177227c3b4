/*
 * Drives the app on the terminal through its start paths and guard screens: coming back after boot
 * and after the home key, the setup and exit PIN popups, the internet check before a lookup, and
 * the documents button that the main screen hides during a lookup. Each test begins with Open,
 * then sends commands and waits for screen text through the TerminalTest helpers.
 */
using System.IO;
using System.Threading;
using Android.Content;
using Android.Host;
using TELROLIA.Droid;
using Xunit;

namespace TELROLIA.Tests
{
    // Start, the PIN popups, exit and the internet check, through the app on the device.
    public class DeviceTests : TerminalTest
    {
        public DeviceTests(TerminalFixture fixture) : base(fixture) { }

        [Fact]
        public void Boot_starts_the_app_and_it_comes_back_in_front_after_home()
        {
            Open();
            // Finishing the top activity leaves only the home screen, so the boot broadcast below
            // has to bring MainView back by itself.
            Looper.Invoke(() => Os.Top.Finish());
            Shows("[home]");
            Looper.Invoke(() => new BootReceiver().OnReceive(Android.App.Application.Context, new Intent(Intent.ActionBootCompleted)));
            Shows("MainView", 8);
            // Checking for the home screen right after the key proves the app really left the
            // front before it comes back on its own.
            Do("home");
            Assert.Contains("[home]", Screen.Text);
            Shows("MainView", 8);
        }

        [Fact]
        public void Setup_PIN_opens_ConfigView_and_a_wrong_PIN_is_told()
        {
            Open();
            Do("tap Config", "type Password_Entry 111111", "tap Login");
            Shows("toast: رمز عبور اشتباه است");
            // The same popup takes a second try after a wrong PIN, and once the PIN is accepted no
            // popup is left over ConfigView.
            Do("type Password_Entry 2178821", "tap Login");
            Shows("ConfigView");
            Assert.DoesNotContain("popup", Screen.Text);
        }

        [Fact]
        public void Exit_PIN_closes_the_app_and_it_stays_closed()
        {
            Open();
            Do("tap Power", "type Password_Entry 218");
            Assert.Contains("Login: <خروج>", Screen.Text);
            Do("tap Login");
            Shows("toast: رمز عبور اشتباه است");
            Do("type Password_Entry 217", "tap Login");
            Shows("[home]");
            // The wait gives the app time to come back, as it does after home in the boot test.
            // The home screen and the stopped service show that the exit PIN ends that return too.
            Thread.Sleep(6000);
            Assert.Contains("[home]", Screen.Text);
            Assert.False(Os.IsServiceRunning(typeof(AutoStartTelroLiaService)));
        }

        [Fact]
        public void Without_network_the_internet_check_opens_the_WiFi_settings()
        {
            Open();
            Do("network off");
            LookUp("100100");
            Shows("alert: عدم دسترسی به اینترنت");
            Do("tap تنظیمات شبکه");
            Shows("Wi-Fi settings: the network is off");
            Do("network on", "backkey");
            Shows("MainView");
        }

        [Fact]
        public void Documents_button_shows_in_lookup_mode_only()
        {
            Open();
            Assert.Contains("Asnad_ImageButton", Screen.Text);
            LookUp("100100");
            Shows("AcountName_Entry: [علی رضایی");
            Assert.DoesNotContain("Asnad_ImageButton", Screen.Text);
            Do("tap لغو");
            Shows("Asnad_ImageButton");
        }
    }
}
