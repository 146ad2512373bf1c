/*
 * Adds three bindable settings to Entry, with curved corners off, border width 0 and border color
 * Color.Default as defaults, each kept in the bindable property store so XAML, styles and bindings
 * can set them; this class only stores the values and draws nothing itself.
 */
using Xamarin.Forms;

namespace BrameVel.CustomRenderers
{
    /// <summary>
    /// Entry that can be drawn with rounded corners and a border.
    /// </summary>
    public class ExtendedBorderEntry : Entry
    {
        /// <summary>
        /// Using nameof keeps the registered name equal to the wrapper property, and that name is
        /// the one raised in property change notifications.
        /// </summary>
        public static readonly BindableProperty IsCurvedCornersEnabledProperty = BindableProperty.Create(nameof(IsCurvedCornersEnabled), typeof(bool), typeof(ExtendedBorderEntry), false);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(ExtendedBorderEntry), 0);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedBorderEntry), Color.Default);

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue(IsCurvedCornersEnabledProperty); }
            set { SetValue(IsCurvedCornersEnabledProperty, value); }
        }

        /// <summary>
        /// Stays 0 until something sets a width.
        /// </summary>
        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}
