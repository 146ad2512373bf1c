/*
 * Formats a time of day in the device's current culture without seconds. Convert and
 * ConvertTimeSpanToDeviceTime add the TimeSpan to a base date and trim the culture's
 * LongTimePattern; ConvertBack parses text back to its time of day.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    public class TimeSpanToTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan ts = (TimeSpan)value;
            // Since Today is the base, a span of a day or more rolls into a later date that the
            // pattern hides; 25:30 shows as 01:30.
            DateTime result = DateTime.Today + ts;

            var dtfi = CultureInfo.CurrentCulture.DateTimeFormat;

            // Example: en-US h:mm:ss tt becomes hh:mm tt, so 9:05 shows as 09:05 AM; en-GB
            // HH:mm:ss has no lowercase h and becomes HH:mm.
            if (dtfi.LongTimePattern.Contains("hh"))
            {
                var timePattern = dtfi.LongTimePattern.Replace(":ss", string.Empty).Replace(":s", string.Empty);

                return result.ToString(timePattern);
            }
            else
            {
                var timePattern = dtfi.LongTimePattern.Replace("h", "hh")
                                        .Replace(":ss", string.Empty).Replace(":s", string.Empty).Replace(".ss", string.Empty);

                return result.ToString(timePattern);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDateTime(value).TimeOfDay;
        }

        public string ConvertTimeSpanToDeviceTime(object value)
        {
            TimeSpan ts = (TimeSpan)value;
            // MinValue as base gives the same displayed time as Today.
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
                                        .Replace(":ss", string.Empty).Replace(":s", string.Empty).Replace(".ss", string.Empty);

                return result.ToString(timePattern);
            }
        }
    }
}
