/*
 * Popup page showing the shared internet-error message that neither the back button nor a
 * background tap dismisses.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAlert : PopupPage
    {
        public CustomAlert()
        {
            InitializeComponent();
            lblMsg.Text = BrameVel.Utilities.MessageConstants.API_Internet_Error;
        }
        protected override bool OnBackButtonPressed()
        {
            // True marks back as handled, keeping the popup open.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // False keeps the popup open on background taps.
            return false;
        }
    }
}
