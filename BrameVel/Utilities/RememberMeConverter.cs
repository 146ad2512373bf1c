/*
 * Maps the remember-me flag to a checkbox image name: false gives the unchecked image, true the
 * checked one.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    public class RememberMeConverter : IValueConverter
    {
        private const string CheckboxUnCheckedImage = "checkbox";
        private const string CheckboxCheckedImage = "checked";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a bool; a null value throws NullReferenceException and any
            // other type throws InvalidCastException.
            if (!(bool)value)
            {
                return CheckboxUnCheckedImage;
            }
            return CheckboxCheckedImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
