/*
 * String fields describing one payment: account, POS, amount, order ID, RRN, trace number, masked
 * card number and POS serial; no values are validated here.
 */
namespace TELROLIA.Model
{
    public class PayModel
    {
        public string AccountNumber { set; get; }
        public string AccountName { set; get; }
        public string Pos { set; get; }
        public string Amount { set; get; }
        public string OrderID { set; get; }
        public string RRN { set; get; }
        public string TraceNumber { set; get; }
        public string MaskedPan { set; get; }
        public string PosSerial { set; get; }
    }
}
