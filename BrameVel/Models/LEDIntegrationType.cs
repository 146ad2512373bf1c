namespace BrameVel.Models
{
    /// <summary>
    /// Which status-light hardware the panel drives, chosen from the device maker at start.
    /// </summary>
    public enum LEDIntegrationType
    {
        Crestron,
        IAdea,
        ProDVX,
        Zumtobel
    }
}
