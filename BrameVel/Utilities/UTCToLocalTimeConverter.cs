/*
 * Shows a UTC timestamp as local time of day in the device's culture, without seconds. Convert
 * forces the parsed value to UTC kind before ToLocalTime; ConvertTimeSpanToDeviceTime formats a
 * plain TimeSpan the same way with no time zone shift.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    public class UTCToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // SpecifyKind relabels without shifting, so a value that was local or unspecified is
            // treated as UTC; for example, 14:00 becomes 15:00 in a UTC+1 zone.
            DateTime convertedTime = DateTime.SpecifyKind(System.Convert.ToDateTime(value), DateTimeKind.Utc);
            DateTime localTime = convertedTime.ToLocalTime();
            var dtfi = CultureInfo.CurrentCulture.DateTimeFormat;

            // Patterns with hh just drop seconds; otherwise each h is doubled first, so h:mm:ss tt
            // becomes hh:mm tt.
            if (dtfi.LongTimePattern.Contains("hh"))
            {
                var timePattern = dtfi.LongTimePattern.Replace(":ss", string.Empty).Replace(":s", string.Empty);

                return localTime.ToString(timePattern);
            }
            else
            {
                var timePattern = dtfi.LongTimePattern.Replace("h", "hh")
                                        .Replace(":ss", string.Empty).Replace(":s", string.Empty);

                return localTime.ToString(timePattern);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("StringToTimeSpanConverter.ConvertBack");
        }

        public string ConvertTimeSpanToDeviceTime(object value)
        {
            TimeSpan ts = (TimeSpan)value;
            DateTime result = DateTime.MinValue + ts;

            var dtfi = CultureInfo.CurrentCulture.DateTimeFormat;

            if (dtfi.LongTimePattern.Contains("hh"))
            {
                var timePattern = dtfi.LongTimePattern.Replace(":ss", string.Empty).Replace(":s", string.Empty);

                return result.ToString(timePattern);
            }
            else
            {
                var timePattern = dtfi.LongTimePattern.Replace("h", "hh")
                                        .Replace(":ss", string.Empty).Replace(":s", string.Empty);

                return result.ToString(timePattern);
            }
        }
    }
}
