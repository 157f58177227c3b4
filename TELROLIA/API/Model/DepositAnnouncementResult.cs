/*
 * Verdict and exception text set by PostDepositAnnouncement.
 */
namespace TELROLIA.API.Model
{
    class DepositAnnouncementResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
