namespace BrameVel.Contracts
{
    public enum DeviceOrientations
    {
        Landscape,
        Portrait
    }

    /// <summary>
    /// Reports how the device is currently held.
    /// </summary>
    public interface IDeviceOrientation
    {
        DeviceOrientations GetOrientation();
    }
}
