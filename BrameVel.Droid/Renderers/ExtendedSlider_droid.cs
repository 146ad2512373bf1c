using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using BrameVel.Droid.Renderers;

[assembly: ExportRenderer(typeof(Slider), typeof(ExtendedSlider_droid))]

namespace BrameVel.Droid.Renderers
{
    /// <summary>
    /// Replaces the renderer for every Slider in the app, not just a subclass.
    /// </summary>
    public class ExtendedSlider_droid : SliderRenderer
    {
        public ExtendedSlider_droid(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            base.OnElementChanged(e);

            // Styled only on first attach; a renderer moved to another element keeps this look.
            if (e.OldElement == null)
            {
                Control.Background = null;
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
        }
    }
}
