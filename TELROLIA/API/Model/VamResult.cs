/*
 * Verdict and exception text set by PostVamAsync.
 */
namespace TELROLIA.API.Model
{
    class VamResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
