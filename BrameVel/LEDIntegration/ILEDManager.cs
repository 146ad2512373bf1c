namespace BrameVel.LEDIntegration
{
    /// <summary>
    /// Status lights of the panel: off, green for a free room, red for a busy one.
    /// </summary>
    public interface ILEDManager
    {
        void AllOff();

        void AllGreen();

        void AllRed();
    }
}
