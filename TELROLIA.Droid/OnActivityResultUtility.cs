/*
 * Turns an activity result into a PurchaseModel in two steps. GetOnActivityResult filters by
 * request code and result code and returns the code as text plus the intent. SSZTModel or
 * N910Model then uses that text to choose which intent extras to copy. A (null, null) pair from
 * the first step reaches a mapper as a null code, matches no case and yields null without the
 * intent being read.
 */
using Android.Content;
using Android.Runtime;
using TELROLIA.Droid.Service;
using TELROLIA.Model;

namespace TELROLIA.Droid
{
    public class OnActivityResultUtility
    {
       /// <summary>
       /// Returns the numeric result code as a string, for example "-1" for Ok or "0" for Canceled,
       /// or (null, null) when the result is not one handled here.
       /// </summary>
       public (string result, Intent data) GetOnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {

            // The flag is cleared on every call, before any filtering, so unrelated results and
            // null-data results reset it too.
            PurchaseService.PurchaseAction = false;
            // Null data stops here, so a non-null code is never returned without its intent.
            if (data == null) return (null, null);

            // Request 666 passes any result code as long as the intent's action extra is
            // "Purchase"; a raw code of -3, for example, yields "-3", so codes other than -1 reach
            // the mappers only through this branch.
            if (requestCode == 666 && data.GetStringExtra("action") == "Purchase")
            {
                // The code's underlying integer as text: 0 (Result.Canceled) becomes "0", so the
                // mappers' switch cases match these strings.
                return (((int)resultCode).ToString(), data);
            }
            else if (requestCode == 44 && resultCode == Android.App.Result.Ok)
            {
                // Only Ok gets here, so request 44 always yields "-1".
                return (((int)resultCode).ToString(), data);
            }
            else if (requestCode == 2 && resultCode == Android.App.Result.Ok)
            {
                // Request 2 likewise yields only "-1"; every other request code or result falls
                // through to (null, null).
                return (((int)resultCode).ToString(), data);
            }
            else
                return (null, null);
        }

        /// <summary>
        /// Copies extras by result code: "0" and "-3" take the full transaction set, with "-3"
        /// adding errorCode and errorDescription; "-1" takes ReserveNumber, maskedPan and Message;
        /// "-2" only ReserveNumber and maskedPan. Any other code, null included, returns null. A
        /// missing extra leaves its property null, and a non-null code with null data throws when
        /// the first extra is read. Keys are case-sensitive, so "ReserveNumber" and "RRN" must
        /// match the sender exactly.
        /// </summary>
        public PurchaseModel SSZTModel(string resultCode, Intent data)
        {
            PurchaseModel purchaseModel = null;

            switch (resultCode)
            {
                // Through GetOnActivityResult, "0" can only come from request 666 with
                // Result.Canceled, whose value is 0.
                case "0":
                    purchaseModel = new PurchaseModel()
                    {
                        TerminalNo = data.GetStringExtra("terminalNo"),
                        MerchantId = data.GetStringExtra("merchantId"),
                        PosSerial = data.GetStringExtra("posSerial"),
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        TraceNumber = data.GetStringExtra("traceNumber"),
                        RRN = data.GetStringExtra("RRN"),
                        Reference = data.GetStringExtra("ref"),
                        Amount = data.GetStringExtra("amount"),
                        TxnDate = data.GetStringExtra("txnDate"),
                        TxnTime = data.GetStringExtra("txnTime"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
                // "-1" is Result.Ok's value and can come from any of the three accepted request
                // codes.
                case "-1":
                    purchaseModel = new PurchaseModel()
                    {
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                        Message = data.GetStringExtra("Message"),
                    };
                    break;
                // "-2" and "-3" are not named Result values; they arrive only as raw codes on
                // request 666.
                case "-2":
                    purchaseModel = new PurchaseModel()
                    {
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
                case "-3":
                    purchaseModel = new PurchaseModel()
                    {
                        ErrorCode = data.GetStringExtra("errorCode"),
                        ErrorDescription = data.GetStringExtra("errorDescription"),
                        TerminalNo = data.GetStringExtra("terminalNo"),
                        MerchantId = data.GetStringExtra("merchantId"),
                        PosSerial = data.GetStringExtra("posSerial"),
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        TraceNumber = data.GetStringExtra("traceNumber"),
                        RRN = data.GetStringExtra("RRN"),
                        Reference = data.GetStringExtra("ref"),
                        Amount = data.GetStringExtra("amount"),
                        TxnDate = data.GetStringExtra("txnDate"),
                        TxnTime = data.GetStringExtra("txnTime"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
            }
            return purchaseModel;
        }

        /// <summary>
        /// Reads the same keys for each code as SSZTModel, so the two methods return equal models
        /// for the same input, and a key change made in one does not carry over to the other.
        /// </summary>
        public PurchaseModel N910Model(string resultCode, Intent data)
        {
            PurchaseModel purchaseModel = null;

            switch (resultCode)
            {
                case "0":
                    purchaseModel = new PurchaseModel()
                    {
                            TerminalNo = data.GetStringExtra("terminalNo"),
                            MerchantId = data.GetStringExtra("merchantId"),
                            PosSerial = data.GetStringExtra("posSerial"),
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            TraceNumber = data.GetStringExtra("traceNumber"),
                            RRN = data.GetStringExtra("RRN"),
                            Reference = data.GetStringExtra("ref"),
                            Amount = data.GetStringExtra("amount"),
                            TxnDate = data.GetStringExtra("txnDate"),
                            TxnTime = data.GetStringExtra("txnTime"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
                case "-1":
                    purchaseModel = new PurchaseModel()
                    {
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                        Message = data.GetStringExtra("Message"),
                    };
                    break;
                case "-2":
                    purchaseModel = new PurchaseModel()
                    {
                        ReserveNumber = data.GetStringExtra("ReserveNumber"),
                        MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
                case "-3":
                    purchaseModel = new PurchaseModel()
                    {
                            ErrorCode = data.GetStringExtra("errorCode"),
                            ErrorDescription = data.GetStringExtra("errorDescription"),
                            TerminalNo = data.GetStringExtra("terminalNo"),
                            MerchantId = data.GetStringExtra("merchantId"),
                            PosSerial = data.GetStringExtra("posSerial"),
                            ReserveNumber = data.GetStringExtra("ReserveNumber"),
                            TraceNumber = data.GetStringExtra("traceNumber"),
                            RRN = data.GetStringExtra("RRN"),
                            Reference = data.GetStringExtra("ref"),
                            Amount = data.GetStringExtra("amount"),
                            TxnDate = data.GetStringExtra("txnDate"),
                            TxnTime = data.GetStringExtra("txnTime"),
                            MaskedPan = data.GetStringExtra("maskedPan"),
                    };
                    break;
            }
            return purchaseModel;
        }
    }
}
