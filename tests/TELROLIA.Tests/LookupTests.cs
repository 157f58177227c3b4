using System;
using System.Diagnostics;
using System.IO;
using Android.Host;
using Xunit;

namespace TELROLIA.Tests
{
    // Setup, lookup and installments, through the app on the device against the fund's server.
    public class LookupTests : TerminalTest
    {
        public LookupTests(TerminalFixture fixture) : base(fixture) { }

        void OpenConfigView()
        {
            Do("tap Config", "type Password_Entry 217882", "tap Login");
            Shows("ConfigView");
        }

        /// <summary>
        /// Enters every setup field and saves. The port defaults to the fixture's server, and
        /// passing another port lets a test point the app elsewhere. PosType 2 is the Mellat entry,
        /// and its address points at the fixture's reader.
        /// </summary>
        void Fill(string user, string password, int? port = null)
        {
            Do("type Server_Entry 127.0.0.1", "type port_Entry " + (port ?? Fixture.ServerPort), "type UserName_Entry " + user, "type Password_Entry " + password,
                "type POS_Entry 1", "type Name_Entry صندوق آزمایشی", "pick PosType 2", "type PosAddress ws://127.0.0.1:" + Fixture.ReaderPort, "tap ذخیره");
        }

        [Fact]
        public void Setup_saves_settings_and_session_and_shows_them_again()
        {
            Open(configured: false);
            OpenConfigView();
            Fill("operator", "1234");
            Shows("toast: عملیات با موفقیت انجام شد");
            // The saved file keeps the nine settings in entry order, with an empty line between
            // the name and the POS type.
            Assert.Equal(new[] { "127.0.0.1", Fixture.ServerPort.ToString(), "operator", "1234", "1", "صندوق آزمایشی", "", "2", "ws://127.0.0.1:" + Fixture.ReaderPort },
                File.ReadAllLines(FilePath(".Config")));
            var session = File.ReadAllLines(FilePath(".Result"));
            Assert.Equal("66", session[1]);
            Assert.True(Convert.ToDateTime(session[2]) > DateTime.Now.AddMinutes(50));
            Do("back");
            Shows("Name_Label: صندوق آزمایشی");
            OpenConfigView();
            var screen = Shows("UserName_Entry: [operator]");
            Assert.Contains("PosType: 0:SSZT 1:Saman [2:Mellat]", screen);
        }

        [Fact]
        public void Setup_tells_an_empty_field_and_a_refused_login()
        {
            Open(configured: false);
            OpenConfigView();
            Assert.Contains("PosType: [0:SSZT] 1:Saman", Screen.Text);
            Assert.Contains("PosAddress: [ws://127.0.0.1:1372]", Screen.Text);
            Do("tap ذخیره");
            Shows("toast: لطفا آدرس سرور را وارد کنید");
            Fill("operator", "9999");
            Shows("toast: نام کاربری یا رمز عبور اشتباه است");
            // A save against the port from Silent must come back in under three seconds with the
            // address or port message rather than hold the screen.
            var (silent, port) = Silent();
            var watch = Stopwatch.StartNew();
            Fill("operator", "1234", port);
            Assert.True(watch.Elapsed.TotalSeconds < 3, "the screen waited for the server");
            Shows("toast: آدرس سرور / پورت اشتباه است");
            silent.Stop();
            // None of the three failed saves may leave a settings file behind.
            Assert.False(File.Exists(FilePath(".Config")));
        }

        [Fact]
        public void An_account_shows_its_holder_after_logging_in_again()
        {
            Open();
            LookUp("100100");
            var screen = Shows("AcountName_Entry: [علی رضایی (قرض الحسنه جاری)] read-only");
            Assert.Contains("Amount_Entry: [] (مبلغ + کارمزد)", screen);
            // Only a loan shows a due date, so an account lookup must not.
            Assert.DoesNotContain("Date_Entry", screen);
            Assert.True(Convert.ToDateTime(File.ReadAllLines(FilePath(".Result"))[2]) > DateTime.Now);
        }

        [Fact]
        public void A_loan_fills_the_amount_and_due_date_and_lists_its_installments()
        {
            Open();
            LookUp("600100");
            // The expected date and amount come from the server's command 12. Store answers it
            // with the first installment not fully paid and what is left of it, so the test
            // follows the saved state as payments in other tests change it.
            var next = Fund(12, 600100)[0];
            var screen = Shows($"Date_Entry: {next.GetProperty("Gst_Date")} (tap)");
            Assert.Contains($"Amount_Entry: [{next.GetProperty("Amount").GetInt64():#,0}]", screen);
            Do("tap Date_Entry");
            screen = Shows("row 4:");
            Assert.Contains("VamInfo_ListView: 5 rows", screen);
            // Tapping the date lists every installment of the loan, paid or not, with row 0 the
            // first one.
            Assert.Contains("row 0: شماره قسط | 1 | تاریخ سررسید | 1405/08/01 | مبلغ قسط | 2000000", screen);
        }

        [Fact]
        public void A_national_ID_lists_the_accounts_and_the_pick_comes_back_with_its_holder()
        {
            Open();
            // Store's search matches the number against both national IDs and mobiles and lists
            // that customer's accounts and loans. Picking a row must fill in the holder and lock
            // the number.
            LookUp("2741234568");
            Shows("Result_ListView");
            var screen = Shows("row 0: 100200");
            Assert.Contains("مریم احمدی", screen);
            Do("row 0");
            Shows("AcountName_Entry: [مریم احمدی");
            Assert.Contains("AcountNumber_Entry: [100200] read-only", Screen.Text);
        }

        [Fact]
        public void Unknown_short_and_empty_numbers_are_told()
        {
            Open();
            LookUp("100999");
            Shows("toast: حسابی یافت نشد");
            LookUp("123");
            Shows("toast: لطفا شماره حساب معتبر وارد کنید");
            LookUp("");
            Shows("toast: شماره حساب مقصد را وارد کنید");
            LookUp("0912000000");
            Shows("toast: حسابی با شماره موبایل / کد ملی وارد شده یافت نشد");
            var (silent, port) = Silent();
            // POSConfig[1] holds the port, as in the saved settings order, so only this lookup is
            // sent to the port from Silent.
            View.MainView.POSConfig[1] = port.ToString();
            var watch = Stopwatch.StartNew();
            LookUp("100100");
            Assert.True(watch.Elapsed.TotalSeconds < 3, "the screen waited for the server");
            Shows("toast: Value cannot be null");
            silent.Stop();
        }
    }
}
