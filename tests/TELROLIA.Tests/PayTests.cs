/*
 * Runs payments through the lookup, the card app chosen by the POS type, the fund server's order
 * and posting commands, and the receipt screen. It then reads the server's balances back through
 * Fund to see what moved. A payment whose posting fails is kept as a nine-line record in the .Pay
 * file, which the documents list shows, sends again or deletes. Tests that reach the receipt leave
 * it with Exit, and a server stopped by a test is started again in a finally block.
 */
using System.IO;
using System.Linq;
using Android.Host;
using Device;
using Xunit;

namespace TELROLIA.Tests
{
    // Pay, receipt and print, and documents, through the app, the terminal's card apps and printer, and the fund's server.
    public class PayTests : TerminalTest
    {
        const string Card = "6037991234561235";

        public PayTests(TerminalFixture fixture) : base(fixture) { }

        /// <summary>
        /// Reads A_Mnd from the server's command 86. Store gives an account's balance and a loan's
        /// total still owed, so a payment raises the first and lowers the second.
        /// </summary>
        long Owed(long account) => Fund(86, account)[0].GetProperty("A_Mnd").GetInt64();

        void StartPayment(string account, string amount, string cardApp)
        {
            LookUp(account);
            Shows("AcountName_Entry: [");
            if (amount != null) Do("type Amount_Entry " + amount);
            Do("tap پرداخت");
            Shows(cardApp);
        }

        // Leaves the receipt, so that its 30-second timer does not bring a MainView over a later test.
        static void Exit()
        {
            Do("tap خروج");
            Shows("Confirm_Button");
        }

        [Theory]
        [InlineData(0, "100200", "PMD card payment: 105000 rials", 100000)]
        [InlineData(1, "600100", "Saman card payment: 1010000 rials", -1000000)]
        public void A_card_payment_is_confirmed_on_the_server_and_shown_on_the_receipt(int posType, string account, string cardApp, long moved)
        {
            Open(posType);
            var before = Owed(long.Parse(account));
            // Substring picks the amount: 100000 when the account is credited and 1000000 when the
            // loan is paid. The card app asks for more than that (105000, 1010000), but the server
            // moves only the ordered amount.
            StartPayment(account, "1000000".Substring(0, moved > 0 ? 6 : 7), cardApp);
            Do("card " + Card);
            var receipt = Shows("ReceiptView");
            receipt = Shows("label: ثبت:");
            Assert.Contains($"label: {System.Math.Abs(moved):#,0}", receipt);
            Assert.Contains("label: " + account, receipt);
            // Store's posting adds the amount to an account, or spreads it over the loan's unpaid
            // installments from the first. Either way Owed changes by exactly the moved amount.
            Assert.Equal(before + moved, Owed(long.Parse(account)));
            Exit();
        }

        [Fact]
        public void Too_small_empty_and_above_the_loan_amounts_are_told()
        {
            Open();
            LookUp("600100");
            Shows("Amount_Entry: [");
            // An empty amount, one below the minimum and one above the loan's remaining total are
            // each refused before any card app opens.
            Do("type Amount_Entry ", "tap پرداخت");
            Shows("toast: لطفا مبلغ را وارد کنید");
            Do("type Amount_Entry 9999", "tap پرداخت");
            Shows("toast: حداقل مبلغ 10,000 ریال میباشد");
            Do("type Amount_Entry 99000000", "tap پرداخت");
            Shows("toast: مبلغ وارد شده بیشتر از مانده وام");
            // With the server stopped, the app shows the exception's message. The finally block
            // starts the server again so that later tests can reach it.
            Fixture.StopServer();
            try { Do("type Amount_Entry 50000", "tap پرداخت"); Shows("toast: Value cannot be null"); }
            finally { Fixture.StartServer(); }
        }

        [Fact]
        public void Cancel_in_the_card_app_returns_to_lookup()
        {
            Open();
            StartPayment("100200", "20000", "PMD card payment");
            Do("cancel");
            var screen = Shows("Confirm_Button");
            // Cancelling returns to the main screen with the account number cleared.
            Assert.Contains("AcountNumber_Entry: [] ", screen);
        }

        [Fact]
        public void Print_has_the_server_draw_the_receipt_and_the_receipt_closes_itself()
        {
            Open();
            StartPayment("100100", "50000", "PMD card payment");
            Do("card " + Card);
            Shows("ReceiptView");
            Do("tap چاپ");
            // The printer line ends with the printed file's path. Its first four bytes are the PNG
            // signature, matching the image that the receipt route returns as base64.
            var path = Shows("printer: printed").Split('\n').Last(l => l.Contains("printer: printed")).Split("printed ")[1];
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
            Assert.Contains("ReceiptView", Screen.Text);
            // The receipt stays up after printing and closes on its own 30-second timer, which
            // this longer wait has to outlast.
            Shows("Confirm_Button", 32);
        }

        [Fact]
        public void With_the_Mellat_app_the_receipt_prints_once_by_itself()
        {
            Open(posType: 2);
            // Counting the printer files before and after shows that the Mellat path prints the
            // receipt exactly once, with no tap on print.
            var printed = Directory.GetFiles(Terminal.PrinterFolder).Length;
            StartPayment("100100", "30000", "Mellat card payment: 35000 rials");
            Do("card " + Card);
            Shows("Confirm_Button");
            Assert.Equal(printed + 1, Directory.GetFiles(Terminal.PrinterFolder).Length);
        }

        [Fact]
        public void A_payment_whose_confirmation_failed_is_kept_and_sent_again_from_the_documents()
        {
            Open();
            StartPayment("100200", "40000", "PMD card payment");
            Fixture.StopServer();
            // Stopping the server between the card and the posting leaves the sale approved but
            // not posted.
            try { Do("card " + Card); Shows("alert: خطا: ارسال سند با موفقیت انجام نشد"); }
            finally { Fixture.StartServer(); }
            // The kept document is a single nine-line record, laid out like the one the next test
            // writes.
            Assert.Equal(9, File.ReadAllLines(FilePath(".Pay")).Length);
            var before = Owed(100200);
            Do("tap تایید", "tap Asnad");
            var screen = Shows("row 0: 100200");
            Assert.Contains("40,000", screen);
            Do("row 0");
            Shows("label: ثبت:");
            // Sending it again from the documents posts the same 40000 and then removes the .Pay
            // file.
            Assert.Equal(before + 40000, Owed(100200));
            Assert.False(File.Exists(FilePath(".Pay")));
            Exit();
        }

        [Fact]
        public void A_document_is_deleted_from_its_row_and_an_empty_list_is_told()
        {
            Open();
            var document = new[] { "100100", "علی رضایی", "1", "20000", "1", "", "100001", "603799******1235", Terminal.Serial };
            // The two documents differ only in field 4 ("1" and "2"). After the first delete, the
            // remaining row shows 2, which tells which one was removed.
            File.WriteAllLines(FilePath(".Pay"), document.Concat(document.Select((field, i) => i == 4 ? "2" : field)));
            Do("tap Asnad");
            Shows("Pay_ListView: 2 rows");
            Do("menu 0 حذف");
            var screen = Shows("Pay_ListView: 1 rows");
            Assert.Contains("row 0: 100100 | علی رضایی | 20,000 | 603799******1235 | شماره سفارش | 2", screen);
            Do("menu 0 حذف");
            Shows("alert: اسناد: سندی یافت نشد");
        }
    }
}
