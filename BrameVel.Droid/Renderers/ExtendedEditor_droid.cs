/*
 * Renders ExtendedEditor on Android as a multi-line text field with white text in a light
 * condensed asset font over a transparent background, capped at the element's MaxLength.
 * Everything, the length filter included, is set only on the first attach when OldElement is null,
 * so the MaxLength of a later element is not picked up.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using BrameVel.Droid.Renderers;
using BrameVel.CustomRenderers;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;

[assembly: ExportRenderer(typeof(ExtendedEditor), typeof(ExtendedEditor_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedEditor_droid : EditorRenderer
    {
        public ExtendedEditor_droid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.SetTextColor(Android.Graphics.Color.White);
                var entry = e.NewElement as ExtendedEditor;
                if (Control != null)
                {
                    // The length filter rejects typed or pasted text beyond MaxLength characters,
                    // and SetFilters replaces any filters the control already had; with MaxLength
                    // 10, an eleventh character is dropped.
                    Control.SetFilters(new IInputFilter[] {
                    new Android.Text.InputFilterLengthFilter(entry.MaxLength)
                });
                }
            }
        }
    }
}
