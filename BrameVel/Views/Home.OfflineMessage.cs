/*
 * Shows or hides an offline message over the page, depending on isNointernetCheck, by toggling
 * pageContent's enabled state and grdDisplayMsg's visibility together; isPopupDisplayed records
 * which state is applied.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    public partial class Home : ContentPage
    {
        #region Private Methods
        async void DisplayMessage()
        {
            try
            {
                if (isNointernetCheck)
                {
                    // Repeated calls while the flag stays set change nothing after the first.
                    if (isPopupDisplayed == false)
                    {
                        pageContent.IsEnabled = false;
                        grdDisplayMsg.IsVisible = true;
                        isPopupDisplayed = true;
                    }
                }
                else
                {
                    // Restores the page only if the branch above showed the message.
                    if (isPopupDisplayed)
                    {
                        pageContent.IsEnabled = true;
                        grdDisplayMsg.IsVisible = false;
                        isPopupDisplayed = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
