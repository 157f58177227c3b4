/*
 * Success flag and exception text that APIService.APIPost replaces on each call.
 */
namespace TELROLIA.API.Model
{
    public class APIResult
    {
        public bool Result { set; get; }
        public string ErrorMessage { set; get; }
    }
}
