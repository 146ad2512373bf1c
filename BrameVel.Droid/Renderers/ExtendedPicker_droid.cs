/*
 * Renders ExtendedPicker on Android as small black text in a light condensed asset font, and a tap
 * opens a native single-choice list dialog. Choosing an item writes its index straight back to the
 * element's SelectedIndex. The localized Cancel and OK buttons, captioned through a resource
 * helper, only close the dialog.
 */
using System.Linq;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using BrameVel.CustomRenderers;
using BrameVel.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedPicker), typeof(ExtendedPicker_droid))]

namespace BrameVel.Droid.Renderers
{
    public class ExtendedPicker_droid : PickerRenderer
    {
        /// <summary>
        /// Supplies the localized captions for the dialog's two buttons.
        /// </summary>
        private Utilities.ResourceHelper _resourceHelper = new Utilities.ResourceHelper();
        public ExtendedPicker_droid(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            var extendedPicker = (ExtendedPicker)Element;
            var context = Android.App.Application.Context;
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.Typeface = Typeface.CreateFromAsset(context.Assets, "Fonts/HelveticaNeueLTStd-LtCn_0.otf");
                // GetNamedSize gives the platform's Small size for a Picker, which becomes the
                // native text size.
                Control.TextSize = (float)Device.GetNamedSize(NamedSize.Small, typeof(Picker));
                Control.SetTextColor(Android.Graphics.Color.Black);
                // One Click handler for the control, added at first attach: on tap, it shows the
                // element's single-choice list with the current item checked.
                Control.Click += (sender, evt) =>
                {
                    // Element is read at tap time, so the dialog shows the element attached at
                    // that moment, and nothing opens if there is none.
                    var picker = Element;
                    if (picker != null)
                    {
                        // The title and items come from the element, and a SelectedIndex of -1
                        // leaves no item checked when the list opens.
                        var dialog = new Android.App.AlertDialog.Builder(Context)
                                        .SetTitle(picker.Title)
                                        .SetSingleChoiceItems(picker.Items.ToArray(), picker.SelectedIndex, (s, ev) =>
                                        {
                                            // Each tap in the list sets the selection at once,
                                            // before OK is pressed; Cancel does not bring back the
                                            // earlier index.
                                            picker.SelectedIndex = ev.Which;
                                        })
                                        .SetNegativeButton(_resourceHelper.GetResourceString("Alert_Cancel"), (s, ev) => { })
                                        .SetPositiveButton(_resourceHelper.GetResourceString("Alert_OK"), (s, ev) => { })
                                        .Create();
                        // The dialog is built anew on every tap, so the items always reflect the
                        // current list.
                        dialog.Show();
                    }
                };
            }
        }
    }
}
