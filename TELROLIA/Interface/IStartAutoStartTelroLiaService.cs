/*
 * Single call that starts the auto-start service.
 */
namespace TELROLIA.Interface
{
    public interface IStartAutoStartTelroLiaService
    {
        void StartAutoStartTelroLiaService();
    }
}
