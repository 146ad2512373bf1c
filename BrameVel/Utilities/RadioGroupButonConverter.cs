/*
 * Two-way converter for radio-style bindings: Convert yields true when the bound value equals the
 * button's parameter (or both are null), and ConvertBack returns the parameter once the button is
 * checked.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    public class RadioGroupButonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            return (value == null && parameter == null) || (parameter != null && value != null &&
                                                            object.Equals(value, parameter));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return parameter;
            }

            // An unchecked button ends in this exception instead of returning a value.
            throw new Exception("EqualityToBooleanConverter: It's false, I won't bind back.");
        }
    }
}
