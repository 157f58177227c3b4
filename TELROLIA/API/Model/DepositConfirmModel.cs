/*
 * Confirmation row as parsed from the API; Column2 turns a six-digit time into HH:MM:SS.
 */
namespace TELROLIA.API.Model
{
    public class DepositConfirmModel
    {


        public string Column1 { set; get; }
        /// <summary>
        /// Defaults to six zeros, so Column2 reads 00:00:00 until it is set.
        /// </summary>
        private string Hr = "000000";
        public string Column2
        {
            // Example: 93015 is stored as 093015 and read back as 09:30:15; a longer value shows
            // only its first six digits.
            set { Hr = value.PadLeft(6, '0'); }
            get { return Hr.Substring(0, 2) + ":" + Hr.Substring(2, 2) + ":" + Hr.Substring(4, 2); }
        }
        public string Date { set; get; }

        public string AccountNumber { set; get; }
        public string AccountName { set; get; }
        public string Amount { set; get; }
        public string TraceNo { set; get; }
        public string RefNo { set; get; }
        public string Pan { set; get; }
    }
}
