/*
 * Renders ExtendedButton on Android with black text on a white background, in a bold condensed
 * font loaded from the app's assets. The styling runs once, on the first attach when OldElement is
 * null, and is not applied again when the element changes later.
 */
using Android.Content.Res;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using BrameVel.Droid.Renderers;
using BrameVel.CustomRenderers;

[assembly: ExportRenderer(typeof(ExtendedButton), typeof(ExtendedButton_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedButton_droid : ButtonRenderer
    {
        public ExtendedButton_droid(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Black);
                Control.Typeface = Android.Graphics.Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-BdCn_0.otf");
                // Android buttons show their text in capitals by default; turning that off shows
                // the text as the element gives it.
                Control.SetAllCaps(false);
            }
        }
    }
}
