/*
 * Row shape SearchByAcountNumberService deserializes; a reply of zero rows is reported there as a
 * failed search.
 */
namespace TELROLIA.API.Model
{
    class SearchByAcountNumberModel
    {
        public int Kind { set; get; }
        public long AcBilIdcx { set; get; }
        public string CustName { set; get; }
        public int CustNo { set; get; }
        public string AccName { set; get; }
        public long A_Mnd { set; get; }
        public int A_Status { set; get; }
    }
}
