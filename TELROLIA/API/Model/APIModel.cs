/*
 * Request body that APIService.APIPost serializes to JSON; _String later holds the raw reply text.
 */
namespace TELROLIA.API.Model
{
    public class APIModel
    {
        public long UserId { set; get; }
        public int CommandNo { set; get; }
        public long AccountNo { set; get; }
        public string Param1 { set; get; }
        public string _String { set; get; }
    }
}
