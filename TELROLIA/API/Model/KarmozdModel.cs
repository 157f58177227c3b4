/*
 * Row shape whose first KarmozBank value GetKarmozd returns.
 */
namespace TELROLIA.API.Model
{
    class KarmozdModel
    {
        public string KarmozBank { set; get; }
        public string KarmozFinn { set; get; }
    }
}
