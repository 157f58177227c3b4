/*
 * Single call that stops the auto-start service.
 */
namespace TELROLIA.Interface
{
    public interface IStopAutoStartTelroLiaService
    {
        void StopAutoStartTelroLiaService();
    }
}
