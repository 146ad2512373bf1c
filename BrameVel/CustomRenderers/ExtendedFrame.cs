/*
 * A Frame with two extra bindable settings, one for curved corners and one for border width, for a
 * renderer to read. Each property wrapper only reads and writes its BindableProperty.
 */
using Xamarin.Forms;

namespace BrameVel.CustomRenderers
{
    /// <summary>
    /// Frame that can be drawn with rounded corners and a border of BorderColor.
    /// </summary>
    public class ExtendedFrame : Frame
    {
        /// <summary>
        /// Defaults to false, so corners stay as Frame draws them unless this is set.
        /// </summary>
        public static readonly BindableProperty IsCurvedCornersEnabledProperty = BindableProperty.Create(nameof(IsCurvedCornersEnabled), typeof(bool), typeof(ExtendedFrame), false);

        /// <summary>
        /// Defaults to 0. Its unit is whatever the renderer uses.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(ExtendedFrame), 0);

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue(IsCurvedCornersEnabledProperty); }
            set { SetValue(IsCurvedCornersEnabledProperty, value); }
        }

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
