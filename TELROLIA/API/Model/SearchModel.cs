/*
 * Row shape SearchService deserializes; numeric fields must fit int or long or parsing fails.
 */
namespace TELROLIA.API.Model
{
    public class SearchModel
    {
        public int A_Kind { set; get; }
        public long A_Accx { set; get; }
        public long A_Mnd { set; get; }
        public string AccName { set; get; }
        public string CustName { set; get; }
        public int A_Status { set; get; }
    }
}
