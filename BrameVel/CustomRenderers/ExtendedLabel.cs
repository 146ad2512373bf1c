/*
 * A Label with one bindable flag, IsUnderlined, for a renderer to read.
 */
using Xamarin.Forms;

namespace BrameVel.CustomRenderers
{
    /// <summary>
    /// Label that can be underlined.
    /// </summary>
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// Defaults to false, so text is not underlined unless the flag is set.
        /// </summary>
        public static readonly BindableProperty IsUnderlinedProperty = BindableProperty.Create(nameof(IsUnderlined), typeof(bool), typeof(ExtendedLabel), false);

        public bool IsUnderlined
        {
            get { return (bool)GetValue(IsUnderlinedProperty); }
            set { SetValue(IsUnderlinedProperty, value); }
        }
    }
}
