/*
 * Renders ExtendedTimePicker on Android as a 24-hour time field in black asset-font text,
 * optionally on a rounded, bordered background, and opens a native TimePickerDialog on tap. The
 * field text is refreshed from the element's Time on every element change, while the styling and
 * the Click handler are set up only on the first attach. A chosen time is written to the element
 * and to the field together.
 */
using BrameVel.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using BrameVel.Droid.Renderers;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(ExtendedTimePicker), typeof(ExtendedTimePicker_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedTimePicker_droid : TimePickerRenderer
    {
        private Utilities.ResourceHelper _resourceHelper = new Utilities.ResourceHelper();
        public ExtendedTimePicker_droid(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            // The dialog needs an Activity, so the renderer's context is cast to one; any other
            // context type throws here.
            Activity activity = (Activity)Context;
            var context = Android.App.Application.Context;
            var view = (ExtendedTimePicker)Element;
            // The element is null on detach, and then nothing more is done.
            if (view == null)
            {
                return;
            }
            TimeSpan t = view.Time;
            // The escaped colon is needed in a custom TimeSpan format, and hh pads the hours while
            // ignoring days: 9:05 shows as 09:05, and 1 day 2 hours shows as 02:00.
            Control.Text = t.ToString(@"hh\:mm");
            if (e.OldElement == null)
            {
                Control.Background = null;
                Typeface tf = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
                Control.Typeface = tf;
                Control.SetTextColor(Android.Graphics.Color.Black);
                if (view.IsCurvedCornersEnabled)
                {
                    GradientDrawable gradientBackground = new GradientDrawable();
                    gradientBackground.SetShape(ShapeType.Rectangle);

                    // Set background color, border width, and border color
                    gradientBackground.SetColor(view.BackgroundColor.ToAndroid());
                    gradientBackground.SetStroke(view.BorderWidth, view.BorderColor.ToAndroid());
                    // The radius is fixed at 5 pixels, whatever the element sets.
                    gradientBackground.SetCornerRadius(5);

                    Control.SetBackground(gradientBackground);
                }
                // One Click handler for the control, added at first attach; it acts on the element
                // shown when tapped.
                Control.Click += (sender, evt) =>
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(Context);

                    // The dialog opens at the element's current hour and minute, and the final
                    // true asks for 24-hour mode whatever the device setting is.
                    var pick = Element.Time;
                    TimePickerDialog pickerDialog = new TimePickerDialog(activity, (s, args) =>
                    {
                        // Seconds are dropped, and the field text uses the same hh:mm format as on
                        // attach, so the element and the display stay in step.
                        var timeSelected = new TimeSpan(args.HourOfDay, args.Minute, 0);
                        Element.Time = timeSelected;
                        Control.Text = timeSelected.ToString(@"hh\:mm");
                    }, pick.Hours, pick.Minutes, true);
                    // -2 and -1 are the Android negative and positive dialog button ids; these give
                    // them localized labels. The positive button keeps the dialog as its listener,
                    // which sets the time.
                    pickerDialog.SetButton(-2, _resourceHelper.GetResourceString("Alert_Cancel"), (s, ev) => { });
                    pickerDialog.SetButton(-1, _resourceHelper.GetResourceString("Alert_OK"), pickerDialog);
                    pickerDialog.Show();
                };
            }
        }
    }
}
