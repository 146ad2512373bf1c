// Stands in for FFImageLoading.Forms: an image that shows its Source.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
