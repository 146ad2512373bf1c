// Stands in for FFImageLoading.Svg.Forms: an image that shows its Source.
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : Image
    {
    }
}
