/*
 * Handles taps on the home page's two booking lists and its logout button. A list selection
 * restarts the inactivity timer, clears the selection, and then either warns that a dependent
 * booking cannot be opened or asks the view model to open that booking's detail.
 */
using BrameVel.Models.Booking;
using BrameVel.Utilities;
using static BrameVel.Utilities.Enums;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameVel.Views
{
    public partial class Home : ContentPage
    {
        private async void lstCompactBookings_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Stop the old timer before replacing it so only one countdown runs; the TimeSpan's
            // third argument is minutes, so a SessionTimeOutMinute of 15 gives 15 minutes.
            enableAutoLogoff?.Stop();
            enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, Models.Shared.Instance.SessionTimeOutMinute, 0), viewModel.EnableAutoLogOff, false);
            enableAutoLogoff.Start();

            // Clearing SelectedItem below raises this event again with null; this check ends that
            // second call right after the timer restart.
            if (lstCompactBookings.SelectedItem != null)
            {
                Booking Booking = lstCompactBookings.SelectedItem as Booking;
                // Deselecting lets the same row be tapped again.
                lstCompactBookings.SelectedItem = null;

                // A null IsDependentBooking is treated as not dependent.
                if (Booking.IsDependentBooking != null && Booking.IsDependentBooking == true)
                {
                    await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Booking_Dependent_booking, MessageConstants.Alert_OK);
                }
                else
                {
                    await viewModel.OpenBookingDetail(Booking.BookingId, CallerAction.None);
                }
            }
        }

        /// <summary>
        /// Same flow as the compact list handler, for the full list.
        /// </summary>
        private async void lstBookings_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            enableAutoLogoff?.Stop();
            enableAutoLogoff = new ExtendedTimer(new TimeSpan(0, 0, Models.Shared.Instance.SessionTimeOutMinute, 0), viewModel.EnableAutoLogOff, false);
            enableAutoLogoff.Start();

            if (lstBookings.SelectedItem != null)
            {
                Booking Booking = lstBookings.SelectedItem as Booking;
                lstBookings.SelectedItem = null;

                if (Booking.IsDependentBooking != null && Booking.IsDependentBooking == true)
                {
                    await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Booking_Dependent_booking, MessageConstants.Alert_OK);
                }
                else
                {
                    await viewModel.OpenBookingDetail(Booking.BookingId, CallerAction.None);
                }
            }
        }

        private async void Logout_Clicked(object sender, System.EventArgs e)
        {
            // Logs out only when OK is tapped; Cancel returns false.
            if (await DisplayAlert(MessageConstants.Alert_Heading, MessageConstants.Logout_Confirmation, MessageConstants.Alert_OK,MessageConstants.Alert_Cancel))
            {
                PageHelper.LogOut();
            }
        }
    }
}
