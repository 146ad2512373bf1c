namespace BrameVel.Contracts
{
    /// <summary>
    /// The device the panel runs on: its identity, app version, connectivity, kiosk mode and clock
    /// format.
    /// </summary>
    public interface IDevice
    {
        bool IsInternetConnected();

        string GetIdentifier();

        string GetWifiMacaddress();

        string GetVersion();

        string GetVersionName();

        string GetBuild();

        bool GetLockedMode();

        void EnableKioskMode();

        void DisableKioskMode();

        bool Is24HourFormat();
    }
}
