/*
 * Flat string record of a card purchase outcome: terminal and merchant IDs, trace and reference
 * numbers, amount, date, time, masked card number, and message, error and success fields. Success
 * and result are both strings, so any check against them is a text comparison.
 */
namespace TELROLIA.Model
{
    public class PurchaseModel
    {
        public string TerminalNo { set; get; }
        public string MerchantId { set; get; }
        public string PosSerial { set; get; }
        public string ReserveNumber { set; get; }
        public string TraceNumber { set; get; }
        public string RRN { set; get; }
        public string Reference { set; get; }
        public string Amount { set; get; }
        public string TxnDate { set; get; }
        public string TxnTime { set; get; }
        public string MaskedPan { set; get; }
        public string Message { set; get; }
        public string ErrorCode { set; get; }
        public string ErrorDescription { set; get; }
        public string result { get; set; }
        public string Success { set; get; }
    }
}
