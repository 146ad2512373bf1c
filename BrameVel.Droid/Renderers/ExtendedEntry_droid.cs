/*
 * Renders ExtendedEntry on Android as a single-line field in a light condensed asset font, with
 * its Forms background made transparent and input capped at MaxLength. The native background and
 * the font are set only on the first attach. The background colour and the length filter are
 * applied on each element change that brings a new element.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using BrameVel.Droid.Renderers;
using BrameVel.CustomRenderers;

[assembly: ExportRenderer(typeof(ExtendedEntry), typeof(ExtendedEntry_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedEntry_droid : EntryRenderer
    {
        public ExtendedEntry_droid(Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                // Nulling the drawable removes the platform's default field background; the text
                // colour stays at the platform default.
                Control.Background = null;
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
            }
            // Runs for every new element: the background is made transparent and the MaxLength
            // filter is set again.
            var entry = e.NewElement as ExtendedEntry;
            // NewElement is null when the renderer is detached, and then the rest is skipped.
            if (entry == null)
            {
                return;
            }
            entry.BackgroundColor = Xamarin.Forms.Color.Transparent;
            if (Control != null)
            {
                // The filter truncates to fit, so with MaxLength 5, pasting "abcdefg" keeps only
                // "abcde".
                Control.SetFilters(new IInputFilter[] {
                    new Android.Text.InputFilterLengthFilter(entry.MaxLength)
                });
            }
        }
    }
}
