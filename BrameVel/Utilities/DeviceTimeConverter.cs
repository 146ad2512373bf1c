using System;
using System.Globalization;
using BrameVel.Contracts;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Shows a time in hours and minutes, on the device's 12 or 24-hour clock. With the parameter
    /// "UTC" the value is taken as UTC and shown in local time; otherwise it is shown as it is.
    /// </summary>
    public class DeviceTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time = System.Convert.ToDateTime(value);
            if (Equals(parameter, "UTC"))
            {
                time = DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
            }
            string timePattern = DependencyService.Get<IDevice>().Is24HourFormat() ? "HH:mm" : "hh:mm tt";
            return time.ToString(timePattern, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
