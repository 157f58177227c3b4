/*
 * Row shape VamService deserializes; amounts and counts must parse as long or int, while Gst_Date
 * stays text.
 */
namespace TELROLIA.API.Model
{
    class VamModel
    {
        public long Gst_Vam { set; get; }
        public string Gst_Date { set; get; }
        public long Amount { set; get; }
        public int AmountCount { set; get; }
        public int Gst_Id { set; get; }
        public int GstCount { set; get; }
        public long Mande { set; get; }
        public long Moavagh { set; get; }
        public int MoavaghCount { set; get; }
    }
}
