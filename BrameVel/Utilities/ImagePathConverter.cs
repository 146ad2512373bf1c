using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Turns an image file name into an image source read from the app's images.
    /// </summary>
    public class ImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(System.Convert.ToString(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
