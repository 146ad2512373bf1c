/*
 * Inverts a bool in both directions, for binding a flag to its opposite.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Inverts a boolean.
    /// </summary>
    public class BooleanNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so a null or non-bool value throws.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Applying the same inversion back lets a two-way binding round-trip.
            return !(bool)value;
        }
    }
}
