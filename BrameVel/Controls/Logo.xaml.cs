/*
 * Shows a client logo downloaded from the API's logo image endpoint, named by a value kept in the
 * application properties. The constructor loads it once, and Refresh reloads it on the main thread
 * after that value changes.
 */
using Xamarin.Forms;
using BrameVel.Models;
using System;
using Xamarin.Forms.Xaml;

namespace BrameVel.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Logo : ContentView
    {
        public Logo()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates imgClientLogo.
            SetBinding();
        }

        /// <summary>
        /// Reloads the logo image on the main thread
        /// </summary>
        public void Refresh()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetBinding();
            });
        }

        /// <summary>
        /// Sets the image source from the stored client logo url.
        /// </summary>
        private void SetBinding()
        {
            // If the key is missing or empty, the current image is kept, not cleared.
            if (Application.Current.Properties.ContainsKey("ClientLogoUrl") && !string.IsNullOrEmpty(Convert.ToString(Application.Current.Properties["ClientLogoUrl"])))
            {
                // For example, a stored value of "a.png" gives ApiUrl + "/api/Image/Logo/a.png".
                string imageUrl = Shared.Instance.ApiUrl + "/api/Image/Logo/" + Convert.ToString(Application.Current.Properties["ClientLogoUrl"]);
                // Caching is off, so each refresh downloads again and picks up a new image at the
                // same URL.
                imgClientLogo.Source = new UriImageSource()
                {
                    Uri = new Uri(imageUrl),
                    CachingEnabled = false
                };
            }
        }
    }
}
