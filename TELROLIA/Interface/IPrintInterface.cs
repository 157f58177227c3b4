/*
 * Asynchronous print call taking receipt fields as strings and returning a string result.
 */
using System.Threading.Tasks;

namespace TELROLIA.Interface
{
    public interface IPrintInterface
    {
        Task<string> Print(string name, string amount, string accountNumber, string accountName, string date, string hour, string id, string TraceNo, string RefNo,string pan);
    }
}
