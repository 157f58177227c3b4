/*
 * Single call that opens the device's Wi-Fi settings screen.
 */
namespace TELROLIA.Interface
{
    public interface IOpenWIFISetting
    {
        void OpenWIFISetting();
    }
}
