/*
 * Binding converter that yields true for a non-null value, or, when any parameter is given, true
 * for a null value instead.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    public class NullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null parameter inverts the result, whatever its content.
            if (parameter != null)
            {
                return value == null;
            }
            return value != null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
