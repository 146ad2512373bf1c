using System;
using BrameVel.Contracts;

namespace BrameVel.Droid
{
    /// <summary>
    /// Android side of IDeviceInfoService: the property's local time, whatever zone the device is set to.
    /// </summary>
    public class DeviceInfoService : IDeviceInfoService
    {
        /// <summary>
        /// The UTC time at the property's offset; timeZone is the offset written "+hh:mm" or "-hh:mm".
        /// </summary>
        public DateTimeOffset GetLocalTime(DateTime utcNow, string timeZone)
        {
            var offset = TimeSpan.Parse(timeZone.Substring(1));
            return new DateTimeOffset(utcNow, TimeSpan.Zero).ToOffset(timeZone[0] == '-' ? offset.Negate() : offset);
        }
    }
}
