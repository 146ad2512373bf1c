/*
 * Static navigation and session helpers built on Xamarin.Forms Application.Current. RedirectToHome
 * replaces the whole page stack with a new NavigationPage rooted at Home, while ReSetToHome and
 * LogOut pop back to the root of the existing stack. LogOut also puts the shared default user back
 * and drops the role and primary property keys from Application.Current.Properties; ResetSettings
 * drops the client branding and panel display keys.
 */
using Xamarin.Forms;
using BrameVel.Views;
using BrameVel.Models;

namespace BrameVel.Utilities
{
    public class PageHelper
    {
        /// <summary>
        /// Moves to the Home page for the resource
        /// </summary>      
        public static void RedirectToHome()
        {
            // Replacing MainPage drops the old navigation stack and its pages; a new Home instance
            // is created on every call.
            Application.Current.MainPage =
                new NavigationPage(new Home());
        }
        public static void ReSetToHome()
        {
            // PopToRootAsync is not awaited, so the method returns before navigation completes and
            // callers can't order work after the pop.
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }
        public static void LogOut()
        {
            // The signed-in user falls back to Shared.Instance.DefaultUser rather than being set
            // to null.
            Shared.Instance.User = Shared.Instance.DefaultUser;
            // The ContainsKey guards only skip a needless call: IDictionary.Remove on a missing
            // key returns false without throwing.
            if(Application.Current.Properties.ContainsKey("RoleId"))
            {
                Application.Current.Properties.Remove("RoleId");
            }
            if (Application.Current.Properties.ContainsKey("PrimaryPropertyId"))
            {
                Application.Current.Properties.Remove("PrimaryPropertyId");
            }
            // The pop comes after the user and keys are cleared, so pages shown on the way back
            // read the reset state.
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        public static void RedirectToLogin()
        {
        }
        /// <summary>
        /// Removes the stored client logo and background colour, the unique resource id, the
        /// default user id and each Panel* colour, logo, QR code and button setting. Missing keys
        /// are skipped, so repeated calls change nothing more. RoleId, PrimaryPropertyId and the
        /// shared user are left to LogOut.
        /// </summary>
        public static void ResetSettings()
        {
            if (Application.Current.Properties.ContainsKey("ClientLogoUrl"))
            {
                Application.Current.Properties.Remove("ClientLogoUrl");                
            }
            if (Application.Current.Properties.ContainsKey("ClientBackGroundColor"))
            {
                Application.Current.Properties.Remove("ClientBackGroundColor");
            }
            if (Application.Current.Properties.ContainsKey("UniqueResourceId"))
            {
                Application.Current.Properties.Remove("UniqueResourceId");
            }
            if (Application.Current.Properties.ContainsKey("DefaultUserId"))
            {
                Application.Current.Properties.Remove("DefaultUserId");
            }
            if (Application.Current.Properties.ContainsKey("PanelAvailableColour"))
            {
                Application.Current.Properties.Remove("PanelAvailableColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelOccupiedColour"))
            {
                Application.Current.Properties.Remove("PanelOccupiedColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelBackground1Colour"))
            {
                Application.Current.Properties.Remove("PanelBackground1Colour");
            }
            if (Application.Current.Properties.ContainsKey("PanelBackground2Colour"))
            {
                Application.Current.Properties.Remove("PanelBackground2Colour");
            }
            if (Application.Current.Properties.ContainsKey("PanelButtonColour"))
            {
                Application.Current.Properties.Remove("PanelButtonColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelButtonTextColour"))
            {
                Application.Current.Properties.Remove("PanelButtonTextColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelMainbodyTextColour"))
            {
                Application.Current.Properties.Remove("PanelMainbodyTextColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelTopPanelTextColour"))
            {
                Application.Current.Properties.Remove("PanelTopPanelTextColour");
            }
            if (Application.Current.Properties.ContainsKey("PanelDefaultCompanyLogo"))
            {
                Application.Current.Properties.Remove("PanelDefaultCompanyLogo");
            }
            if (Application.Current.Properties.ContainsKey("PanelDisplayQRcode"))
            {
                Application.Current.Properties.Remove("PanelDisplayQRcode");
            }
            if (Application.Current.Properties.ContainsKey("PanelQRcodePlacement"))
            {
                Application.Current.Properties.Remove("PanelQRcodePlacement");
            }
            if (Application.Current.Properties.ContainsKey("PanelShowCheckInCheckOutExtendButtons"))
            {
                Application.Current.Properties.Remove("PanelShowCheckInCheckOutExtendButtons");
            }
        }
    }
}
