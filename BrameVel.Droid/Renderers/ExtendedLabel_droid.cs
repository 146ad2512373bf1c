/*
 * Renders ExtendedLabel on Android as white text in a light condensed asset font, optionally
 * underlined. All of this styling happens on the first attach only.
 */
using BrameVel.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Graphics;
using BrameVel.Droid.Renderers;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(ExtendedLabel_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedLabel_droid : LabelRenderer
    {
        public ExtendedLabel_droid(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.SetTextColor(Android.Graphics.Color.White);
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");

                // IsUnderlined is read only once, here, so toggling it later has no effect.
                if (((ExtendedLabel)Element).IsUnderlined)
                {
                    // This is an assignment, not a bitwise OR, so underline becomes the only paint
                    // flag on the text.
                    Control.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
                }
            }
        }
    }
}
