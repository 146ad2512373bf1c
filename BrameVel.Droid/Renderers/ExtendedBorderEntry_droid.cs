/*
 * Renders ExtendedBorderEntry on Android as a native text field with white text and a length
 * limit, on either a transparent background or a rounded, bordered one. Styling that reads the
 * element's flags runs only on the first attach, when OldElement is null. The transparent Forms
 * background and the MaxLength filter are applied for every new element, and select-all on focus
 * is set on every element change.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using BrameVel.Droid.Renderers;
using BrameVel.CustomRenderers;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;

[assembly: ExportRenderer(typeof(ExtendedBorderEntry), typeof(ExtendedBorderEntry_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedBorderEntry_droid : EntryRenderer
    {
        public ExtendedBorderEntry_droid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            var element = (ExtendedBorderEntry)Element;
            var context = Android.App.Application.Context;
            Control.SetSelectAllOnFocus(true);
            if (e.OldElement == null)
            {
                // Dropping the native drawable removes the platform's default field background
                // before the transparent colour is set.
                Control.Background = null;
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.SetTextColor(Android.Graphics.Color.White);
                Control.SetHintTextColor(Android.Graphics.Color.Gray);
                // With curved corners on, a rounded rectangle built from the element's background
                // colour, border width and border colour replaces the transparent background set
                // just above.
                if (element.IsCurvedCornersEnabled)
                {
                    GradientDrawable gradientBackground = new GradientDrawable();
                    gradientBackground.SetShape(ShapeType.Rectangle);

                    // Set background color, border width, and border color
                    gradientBackground.SetColor(element.BackgroundColor.ToAndroid());
                    gradientBackground.SetStroke(element.BorderWidth, element.BorderColor.ToAndroid());
                    // The radius is fixed at 5 pixels; the element supplies no radius here.
                    gradientBackground.SetCornerRadius(5);

                    Control.SetBackground(gradientBackground);
                }
            }

            var entry = e.NewElement as ExtendedBorderEntry;
            // NewElement is null when the renderer is detached, and then nothing more is done.
            if (entry == null)
            {
                return;
            }
            // Clears the background of each new element, so only the native drawable shows.
            entry.BackgroundColor = Xamarin.Forms.Color.Transparent;
            if (Control != null)
            {
                // Caps input at MaxLength characters; runs for every new element and replaces
                // earlier filters.
                Control.SetFilters(new IInputFilter[] {
                    new Android.Text.InputFilterLengthFilter(entry.MaxLength)
                });
            }
        }
    }
}
