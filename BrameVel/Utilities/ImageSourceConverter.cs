using System;
using System.Globalization;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Turns an image URL into an image source that loads it from the server.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new UriImageSource { Uri = new Uri(System.Convert.ToString(value)) };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
