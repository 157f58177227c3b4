/*
 * Three asynchronous purchase calls that all take amount, main amount and purchase ID strings and
 * each return a string.
 */
using System.Threading.Tasks;

namespace TELROLIA.Interface
{
    public interface IPurchaseInterface
    {
        Task<string> Purchase(string amount, string Mainamount, string purchaseID);
        Task<string> PurchaseSaman(string amount, string Mainamount, string purchaseID);
        Task<string> PurchaseMellat(string amount, string Mainamount, string purchaseID);
    }
}
