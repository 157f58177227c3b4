/*
 * Verdict and exception text set by PostDepositConfirm.
 */
namespace TELROLIA.API.Model
{
    public class DepositConfirmResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
