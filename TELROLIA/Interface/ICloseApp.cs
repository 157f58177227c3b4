/*
 * Single call the shared code uses to close the app.
 */
namespace TELROLIA.Interface
{
    public interface ICloseApp
    {
        void CloseApp();
    }
}
