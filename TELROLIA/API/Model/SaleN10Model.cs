/*
 * Flat set of string fields for one sale record, including a transaction type; every value,
 * amounts and dates included, stays text, so callers must parse and validate them.
 */
namespace TELROLIA.API.Model
{
    public class SaleN10Model
    {
        public string trxType { set; get; }
        public string RS { set; get; }
        public string CN { set; get; }
        public string RN { set; get; }
        public string SN { set; get; }
        public string TN { set; get; }
        public string DT { set; get; }
        public string AM { set; get; }
        public string PS { set; get; }
        public string CP { set; get; }
        public string GI { set; get; }
        public string TO { set; get; }
        public string BR { set; get; }
        public string MI { set; get; }
        public string TS { set; get; }
        public string TF { set; get; }
        public string ER { set; get; }
        public string SC { set; get; }
        public string RC { set; get; }
    }
}
