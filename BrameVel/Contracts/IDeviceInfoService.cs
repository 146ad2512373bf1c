using System;

namespace BrameVel.Contracts
{
    /// <summary>
    /// Turns a UTC time into the local time of the property's time zone, as PropertyInfoModel's
    /// TimeZoneGMT gives it.
    /// </summary>
    public interface IDeviceInfoService
    {
        DateTimeOffset GetLocalTime(DateTime utcNow, string timeZone);
    }
}
