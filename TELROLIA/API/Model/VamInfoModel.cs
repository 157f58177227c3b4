/*
 * Row shape VamInfoService deserializes; dates and amounts arrive as text, only Gst_Id as an
 * integer.
 */
namespace TELROLIA.API.Model
{
    public class VamInfoModel
    {
        public int Gst_Id { set; get; }
        public string Gst_Date { set; get; }
        public string Gst_Amount { set; get; }
        public string Gst_DateP { set; get; }
        public string Gst_AmountP { set; get; }
        public string Mande { set; get; }
    }
}
