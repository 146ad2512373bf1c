/*
 * Makes a StackLayout scroll like a ticker. Each size change stops any running "Marquee" animation
 * and sets TranslationX back to 0. It then starts a looping animation only when the layout is
 * wider than PageWidth. Detaching unhooks the handler and stops the animation.
 */
using System;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Scrolls the layout from right to left, over and over, while it is wider than PageWidth.
    /// </summary>
    public class MarqueeBehavior : Behavior<StackLayout>
    {
        /// <summary>
        /// Defaults to 0. With that default, any layout wider than 0 scrolls.
        /// </summary>
        public static readonly BindableProperty PageWidthProperty = BindableProperty.Create(nameof(PageWidth), typeof(double), typeof(MarqueeBehavior), 0d);

        private StackLayout _layout;

        public double PageWidth
        {
            get { return (double)GetValue(PageWidthProperty); }
            set { SetValue(PageWidthProperty, value); }
        }

        protected override void OnAttachedTo(StackLayout bindable)
        {
            base.OnAttachedTo(bindable);
            _layout = bindable;
            _layout.SizeChanged += Layout_SizeChanged;
        }

        protected override void OnDetachingFrom(StackLayout bindable)
        {
            bindable.SizeChanged -= Layout_SizeChanged;
            // The animation is stopped here so it does not keep moving a layout that the behavior
            // no longer tracks.
            bindable.AbortAnimation("Marquee");
            base.OnDetachingFrom(bindable);
        }

        private void Layout_SizeChanged(object sender, EventArgs e)
        {
            // The old animation is stopped and the offset reset first, so two animations never
            // drive TranslationX at once.
            _layout.AbortAnimation("Marquee");
            _layout.TranslationX = 0;
            if (_layout.Width > PageWidth)
            {
                // The layout moves from just past the right edge (PageWidth) until it is fully off
                // the left edge (minus Width). The length is 10 ms per pixel travelled: a Width of
                // 600 and a PageWidth of 400 give 10000 ms. The repeat callback returns true, so
                // it loops.
                new Animation(x => _layout.TranslationX = x, PageWidth, -_layout.Width)
                    .Commit(_layout, "Marquee", 16, (uint)((_layout.Width + PageWidth) * 10), Easing.Linear, null, () => true);
            }
        }
    }
}
