// Stands in for Xamarin.Forms' Android activity: it runs a Forms application on the screen.
using Android.App;
using StandIn;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific.AppCompat;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// An activity showing a Forms application: its lifecycle starts, sleeps and resumes the
    /// application, and back goes to the shown page.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application application;
        private bool started;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Screen.Load(application, this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!started)
            {
                started = true;
                application.SendStart();
                return;
            }
            application.SendResume();
            if (application.On<AndroidSpecific.Android>().GetSendAppearingEventOnResume())
            {
                Screen.Root?.SendAppearing();
            }
        }

        protected override void OnPause()
        {
            if (application.On<AndroidSpecific.Android>().GetSendDisappearingEventOnPause())
            {
                Screen.Root?.SendDisappearing();
            }
            application.SendSleep();
            base.OnPause();
        }

        /// <summary>
        /// The shown page (or its navigation page) handles back; if it does not, the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!Screen.Root.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }
}
