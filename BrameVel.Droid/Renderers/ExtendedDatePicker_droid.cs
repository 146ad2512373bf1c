/*
 * Renders ExtendedDatePicker on Android as white text in a light condensed asset font over a
 * transparent background. The native control is styled only on the first attach, when OldElement
 * is null.
 */
using BrameVel.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Graphics;
using BrameVel.Droid.Renderers;
using Android.OS;

[assembly: ExportRenderer(typeof(ExtendedDatePicker), typeof(ExtendedDatePicker_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedDatePicker_droid : DatePickerRenderer
    {
        public ExtendedDatePicker_droid(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.SetTextColor(Android.Graphics.Color.White);
                // The font is loaded from the app assets each time a picker is first attached; the
                // same file backs the entry, editor, label and picker renderers.
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
            }
        }
    }
}
