/*
 * Verdict and exception text set by PostSearchAsync.
 */
namespace TELROLIA.API.Model
{
    public class SearchResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
