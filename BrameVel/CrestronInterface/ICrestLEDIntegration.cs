using System.Threading.Tasks;

namespace BrameVel.CrestronInterface
{
    /// <summary>
    /// Status light of a Crestron panel; the signal is -1 for off, 0 for a free room and 1 for a
    /// busy one.
    /// </summary>
    public interface ICrestLEDIntegration
    {
        Task InitCrestonSignal(int signal);
    }
}
