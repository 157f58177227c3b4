/*
 * Row shape parsed by DepositAnnouncementService; an empty Column1 in the first row counts as
 * success.
 */
namespace TELROLIA.API.Model
{
    class DepositAnnouncementModel
    {
        public long OrderId { set; get; }
        public string Column1 { set; get; }
    }
}
