using System.Threading.Tasks;
using BrameVel.CrestronInterface;
using StandIn;

namespace BrameVel.Droid
{
    /// <summary>
    /// Android side of ICrestLEDIntegration: sends the signal (-1 off, 0 green, 1 red) to the
    /// Crestron panel's LED.
    /// </summary>
    public class CrestLEDIntegration : ICrestLEDIntegration
    {
        public Task InitCrestonSignal(int signal)
        {
            PanelLed.Signal = signal;
            return Task.CompletedTask;
        }
    }
}
