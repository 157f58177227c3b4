/*
 * Verdict and exception text set by PostSearchByAcountNumber.
 */
namespace TELROLIA.API.Model
{
    public class SearchByAcountNumberResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
