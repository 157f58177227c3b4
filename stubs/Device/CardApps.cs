// Stand-ins for the terminal's card-payment apps (PMD, Saman/SEP and Mellat), which cannot be had: each shows
// the amount it was asked for, waits for `card PAN` or `cancel`, and returns what its callers read.
using System;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Host;

namespace Device
{
    public abstract class CardApp : Activity, IConsoleActivity
    {
        protected abstract string Title { get; }
        protected abstract string Amount { get; }
        protected abstract void Pay(string pan, bool approved);
        protected abstract void Cancel();

        protected static string Now(string format) => DateTime.Now.ToString(format);

        public string Render() => $"{Title}: {Amount} rials. `card PAN` pays with that card, `cancel` cancels";

        public void Command(string verb, string argument)
        {
            if (verb == "card") Pay(argument, Terminal.IsCard(argument));
            else if (verb == "cancel") Cancel();
            else return;
            Finish();
        }

        public override void OnBackPressed()
        {
            Cancel();
            Finish();
        }
    }

    // ir.parsmobiledesign.pmdinterface: result 0 approved, -1 cancelled, -3 declined, each with action "Purchase".
    [Activity(Name = "ir.parsmobiledesign.pmdinterface.MainActivity", MainLauncher = true)]
    public class PmdActivity : CardApp
    {
        protected override string Title => "PMD card payment";
        protected override string Amount => Intent.GetStringExtra("amount");

        Intent Reply() => new Intent().PutExtra("action", "Purchase").PutExtra("ReserveNumber", Intent.GetStringExtra("PurchaseID"));

        protected override void Pay(string pan, bool approved)
        {
            var data = Reply().PutExtra("maskedPan", Terminal.Mask(pan)).PutExtra("terminalNo", Terminal.TerminalId).PutExtra("merchantId", "88012245")
                .PutExtra("posSerial", Terminal.Serial).PutExtra("amount", Amount).PutExtra("txnDate", Now("yyyy/MM/dd")).PutExtra("txnTime", Now("HH:mm:ss"));
            if (approved)
                SetResult((Result)0, data.PutExtra("traceNumber", Terminal.NextTrace()).PutExtra("RRN", Terminal.NextReference()).PutExtra("ref", Terminal.NextReference()));
            else
                SetResult((Result)(-3), data.PutExtra("errorCode", "14").PutExtra("errorDescription", "Invalid card number"));
        }

        protected override void Cancel() => SetResult((Result)(-1), Reply().PutExtra("Message", "Cancelled by the cardholder"));
    }

    // ir.sep.android.smartpos (ThirdPartyActivity): Ok with State 0 when approved.
    [Activity(Name = "ir.sep.android.smartpos.ThirdPartyActivity", MainLauncher = true)]
    public class SepActivity : CardApp
    {
        protected override string Title => "Saman card payment";
        protected override string Amount => Intent.GetStringExtra("Amount");

        protected override void Pay(string pan, bool approved)
        {
            var data = new Intent().PutExtra("State", approved ? 0 : 1).PutExtra("TerminalId", Terminal.TerminalId).PutExtra("Amount", Amount)
                .PutExtra("DateTime", Now("yyyy/MM/dd HH:mm:ss")).PutExtra("Pan", Terminal.Mask(pan)).PutExtra("result", approved ? "Approved" : "Invalid card number");
            if (approved) data.PutExtra("TraceNumber", Terminal.NextTrace()).PutExtra("RefNum", Terminal.NextReference());
            SetResult(Result.Ok, data);
        }

        protected override void Cancel() => SetResult(Result.Canceled, null);
    }

    // com.bpmellat.merchant: takes PaymentData and returns PaymentResult, a flat JSON object with resultCode 0 when approved.
    [Activity(Name = "com.bpmellat.merchant.PaymentActivity")]
    [IntentFilter(new[] { "com.bpmellat.merchant" })]
    public class MellatActivity : CardApp
    {
        protected override string Title => "Mellat card payment";
        protected override string Amount => JsonDocument.Parse(Intent.GetStringExtra("PaymentData")).RootElement.GetProperty("totalAmount").GetString();

        protected override void Pay(string pan, bool approved)
        {
            var result = new
            {
                resultCode = approved ? 0 : 14,
                terminalID = Terminal.TerminalId,
                retrievalReferencedNumber = approved ? Terminal.NextTrace() : "",
                referenceID = approved ? Terminal.NextReference() : "",
                transactionAmount = Amount,
                dateOfTransaction = Now("yyyyMMddHHmmss"),
                maskedCardNumber = Terminal.Mask(pan),
            };
            SetResult(Result.Ok, new Intent().PutExtra("PaymentResult", JsonSerializer.Serialize(result)));
        }

        protected override void Cancel() => SetResult(Result.Canceled, null);
    }
}
