/*
 * Copies panel colours saved in the application's persisted Properties into the app-wide resource
 * dictionary, replacing the colours that pages look up under these resource keys. The constructor
 * first loads this dictionary's XAML-declared resources, then queues the overrides to run on the
 * main thread. Each stored key that is present and non-empty replaces one or two named resources.
 * Missing or empty keys leave those resources unchanged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Default : Xamarin.Forms.ResourceDictionary
    {
        public Default()
        {
            // Loads this dictionary's XAML resources; the overrides below are written to
            // Application.Current.Resources, not to this dictionary, so this dictionary keeps its
            // own entries.
            InitializeComponent();

            GetDynamicThemeColors();

        }
        /// <summary>
        /// Dynamic thene colors.
        /// </summary>
        public void GetDynamicThemeColors()
        {
            try
            {

                // The work is queued and this call returns at once, so the colours change only
                // after the constructor has finished.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    // Properties values are stored as objects, so ToString feeds both the empty
                    // check and the hex parse; for example a stored "#00FF00" becomes pure green
                    // through Color.FromHex.
                    if (Application.Current.Properties.ContainsKey("PanelAvailableColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelAvailableColour"].ToString()))
                    {
                        // The single available colour drives two resources, so the header and the
                        // free-state background always match when this key is set.
                        Xamarin.Forms.Application.Current.Resources["HeaderBackgroundColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelAvailableColour"].ToString());
                        Xamarin.Forms.Application.Current.Resources["FreeBackgroundColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelAvailableColour"].ToString());
                    }
                    if (Application.Current.Properties.ContainsKey("PanelOccupiedColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelOccupiedColour"].ToString()))
                    {
                        // The occupied colour becomes the busy-state background, the counterpart
                        // to the free background set above.
                        Xamarin.Forms.Application.Current.Resources["BusyBackgroundColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelOccupiedColour"].ToString());
                    }
                    // The two panel background keys map to two separate resources, so either can
                    // be overridden without the other.
                    if (Application.Current.Properties.ContainsKey("PanelBackground1Colour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelBackground1Colour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["BackgroundColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelBackground1Colour"].ToString());
                    }
                    if (Application.Current.Properties.ContainsKey("PanelBackground2Colour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelBackground2Colour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["BackgroundColor2"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelBackground2Colour"].ToString());
                    }
                    // Button fill and button text are independent keys; setting only one keeps the
                    // other's existing value, which may reduce contrast.
                    if (Application.Current.Properties.ContainsKey("PanelButtonColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelButtonColour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["ButtonColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelButtonColour"].ToString());
                    }
                    if (Application.Current.Properties.ContainsKey("PanelButtonTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelButtonTextColour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["ButtonTextColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelButtonTextColour"].ToString());
                    }
                    if (Application.Current.Properties.ContainsKey("PanelMainbodyTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelMainbodyTextColour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["MainBodyTextColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelMainbodyTextColour"].ToString());
                    }
                    // The top panel text colour is kept apart from the main body text colour set
                    // just above, so each can be overridden on its own.
                    if (Application.Current.Properties.ContainsKey("PanelTopPanelTextColour") && !string.IsNullOrEmpty(Application.Current.Properties["PanelTopPanelTextColour"].ToString()))
                    {
                        Xamarin.Forms.Application.Current.Resources["TopPanelTextColor"] = Xamarin.Forms.Color.FromHex(Application.Current.Properties["PanelTopPanelTextColour"].ToString());
                    }
                });
            }
            catch (Exception ex)
            {

            }
        }
    }
}
