// Stands in for the Crestron panel's LED bar: a device that keeps the last signal it was given.
namespace StandIn
{
    /// <summary>
    /// The panel's LED: -1 off, 0 green, 1 red (2 blue).
    /// </summary>
    public static class PanelLed
    {
        public static int Signal { get; set; } = -1;
    }
}
