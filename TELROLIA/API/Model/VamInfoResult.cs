/*
 * Verdict and exception text set by PostVamInfoAsync.
 */
namespace TELROLIA.API.Model
{
    public class VamInfoResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
