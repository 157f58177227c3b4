/*
 * Returns a string paired with an Android Intent from an activity result.
 */
using Android.Content;

namespace TELROLIA.Interface
{
    public interface IOnActivityResultInterface
    {
        (string, Intent) GetOnActivityResult();
    }
}
