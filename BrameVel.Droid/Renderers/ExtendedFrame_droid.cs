/*
 * Renders ExtendedFrame on Android, and when curved corners are enabled it swaps the frame's
 * background for a rounded rectangle drawn in the element's background colour, border width and
 * border colour. The drawable is built once, on the first attach, so later changes to those
 * properties are not shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.OS;
using BrameVel.Droid.Renderers;
using BrameVel.CustomRenderers;
using Android.Graphics.Drawables;


[assembly: ExportRenderer(typeof(ExtendedFrame), typeof(ExtendedFrame_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedFrame_droid : FrameRenderer
    {
        public ExtendedFrame_droid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            var element = (ExtendedFrame)Element;
            // With curved corners off, the frame keeps whatever background the base renderer drew.
            if (e.OldElement == null && element.IsCurvedCornersEnabled)
            {
                GradientDrawable gradientBackground = new GradientDrawable();
                gradientBackground.SetShape(ShapeType.Rectangle);

                // Set background color, border width, and border color
                gradientBackground.SetColor(element.BackgroundColor.ToAndroid());
                // BorderWidth is passed as the stroke width in pixels.
                gradientBackground.SetStroke(element.BorderWidth, element.BorderColor.ToAndroid());
                // A CornerRadius of -1 is the Frame's default, drawn with a radius of 5.
                gradientBackground.SetCornerRadius(element.CornerRadius < 0 ? 5 : element.CornerRadius);
                // The drawable goes on the renderer view itself, not on a child control.
                this.SetBackgroundDrawable(gradientBackground);
            }
        }
    }
}
