/*
 * Code-behind handlers for the booking details page, covering check-in, cancel, extend, the
 * end-time interval picker, the attendee and add-on lists, and logout/home navigation. The three
 * booking actions share one flow: a server status check, a refusal for dependent bookings, a call
 * into the shared bookingViewModel, and then either a swap to a BookingDetailsConfirmation page or
 * an error shown through ErrorMessage. Interval_Tapped changes Booking.EndTime in place before any
 * server call, and Extend_Clicked later sends that adjusted end time. The two list handlers
 * rebuild their StackLayout from scratch whenever its binding context changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrameVel.Models.Booking;
using BrameVel.Utilities;
using BrameVel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrameVel.Views
{
    public partial class BookingDetails : ContentPage
    {
        private async void Checkin_Clicked(object sender, EventArgs e)
        {
            // Every action first checks that the API is reachable, and it stops silently if the
            // view model flags a network error, since that state is shown by the view model's own
            // binding.
            await bookingViewModel.CheckServerStatus(Models.Shared.Instance.ApiUrl);
            if (bookingViewModel.IsNetworkErrorVisible)
            {
                return;
            }

            try
            {
                // A null IsDependentBooking counts as not dependent; only an explicit true blocks
                // the action with an alert.
                if (bookingViewModel.Booking.IsDependentBooking.HasValue)
                {
                    if (bookingViewModel.Booking.IsDependentBooking.Value)
                    {
                        await DisplayAlert(MessageConstants.Alert_Heading,
                                           MessageConstants.Booking_Dependent_booking,
                                           MessageConstants.Alert_OK);
                        return;
                    }
                }

                // CheckIn reports success as a null or empty string, and any other text is the
                // error message to show.
                var checkInResult = await bookingViewModel.CheckIn(bookingItemId);
                if (string.IsNullOrEmpty(checkInResult))
                {
                    // The confirmation page is pushed without animation and this page is then
                    // removed, so going back skips the finished details page.
                    await Navigation.PushAsync(new BookingDetailsConfirmation
                        (bookingViewModel, MessageConstants.Booking_CheckIn_Success), false);
                    Navigation.RemovePage(this);
                }
                else
                {
                    // On failure the page stays open and the message reaches the view through the
                    // bound ErrorMessage property.
                    bookingViewModel.ErrorMessage = checkInResult;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the status check onward ends here with a generic API error
                // alert, so the async void handler does not crash the app.
                await DisplayAlert(MessageConstants.Error_Heading,
                                    MessageConstants.API_Internal_Error,
                                    MessageConstants.Alert_OK);
            }
        }

        private async void CancelBooking_Clicked(object sender, EventArgs e)
        {
            await bookingViewModel.CheckServerStatus(Models.Shared.Instance.ApiUrl);
            if (bookingViewModel.IsNetworkErrorVisible)
            {
                return;
            }

            try
            {
                if (bookingViewModel.Booking.IsDependentBooking.HasValue)
                {
                    if (bookingViewModel.Booking.IsDependentBooking.Value)
                    {
                        await DisplayAlert(MessageConstants.Alert_Heading,
                                           MessageConstants.Booking_Dependent_booking,
                                           MessageConstants.Alert_OK);
                        return;
                    }
                }
                // The busy flag is set before the confirmation dialog and cleared on every path,
                // whether the user declines, the cancel fails or it throws.
                bookingViewModel.IsBusy = true;
                var cancellationOutput = await DisplayAlert(MessageConstants.Alert_Heading,
                                                            MessageConstants.Cancellation_Confirmation,
                                                            MessageConstants.Alert_OK,
                                                            MessageConstants.Alert_Cancel);
                if (cancellationOutput)
                {
                    // A false result from CancelBooking shows nothing here; control falls through
                    // to clear the busy flag and the page stays as it is.
                    var isCancelSucceeded = await bookingViewModel.CancelBooking();
                    if (isCancelSucceeded)
                    {
                        // The flag is cleared before navigating, so the shared view model handed
                        // to the confirmation page is no longer busy.
                        bookingViewModel.IsBusy = false;
                        await Navigation.PushAsync(new BookingDetailsConfirmation
                            (bookingViewModel, MessageConstants.Booking_Cancellation_Message), false);
                        Navigation.RemovePage(this);
                    }
                }
                bookingViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clearing the flag here as well keeps the page from staying busy after a thrown
                // exception.
                bookingViewModel.IsBusy = false;
                await DisplayAlert(MessageConstants.Error_Heading,
                                    MessageConstants.API_Internal_Error,
                                    MessageConstants.Alert_OK);
            }
        }
        private async void Extend_Clicked(object sender, EventArgs e)
        {
            await bookingViewModel.CheckServerStatus(Models.Shared.Instance.ApiUrl);
            if (bookingViewModel.IsNetworkErrorVisible)
            {
                return;
            }

            try
            {
                if (bookingViewModel.Booking.IsDependentBooking.HasValue)
                {
                    if (bookingViewModel.Booking.IsDependentBooking.Value)
                    {
                        await DisplayAlert(MessageConstants.Alert_Heading,
                                           MessageConstants.Booking_Dependent_booking,
                                           MessageConstants.Alert_OK);
                        return;
                    }
                }
                // This guards against an end time that Interval_Tapped has left at or before the
                // start, so the server call is never made with an empty or inverted span.
                if (bookingViewModel.Booking.EndTime <= bookingViewModel.Booking.StartTime)
                {
                    bookingViewModel.ErrorMessage = MessageConstants.Booking_Endtime;
                    return;
                }

                // The end time sent is the one already adjusted by Interval_Tapped, so the
                // extension is chosen on this page before it is submitted.
                var extendResult = await bookingViewModel.ExtendBooking(bookingId, Models.Shared.Instance.ResourceId, bookingViewModel.Booking.EndTime);
                if (string.IsNullOrEmpty(extendResult))
                {
                    await Navigation.PushAsync(new BookingDetailsConfirmation
                        (bookingViewModel, MessageConstants.Booking_Extend_Success), false);
                    Navigation.RemovePage(this);
                }
                else
                {
                    bookingViewModel.ErrorMessage = extendResult;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(MessageConstants.Error_Heading,
                                    MessageConstants.API_Internal_Error,
                                    MessageConstants.Alert_OK);
            }
        }

        private void AttendeesList_BindingContextChanged(object sender, EventArgs e)
        {
            // Each binding context change rebuilds the list, and clearing first stops rows from
            // the previous context from piling up.
            var layout = sender as StackLayout;
            layout.Children.Clear();

            var attendees = layout.BindingContext as List<AttendeeItem>;
            if (bookingViewModel.ShowDetails && attendees != null && attendees.Count > 0)
            {
                var listLayout = new StackLayout();
                // Only attendees of the current resource are listed, hosts are left out, and names
                // are sorted alphabetically.
                foreach (var attendee in attendees.Where(x => x.BookingRole != "Host" && x.ResourceId == Models.Shared.Instance.ResourceId).OrderBy(a => a.Name))
                {
                    var row = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal
                    };
                    listLayout.Children.Add(row);
                    row.Children.Add(new Label
                    {
                        Text = attendee.Name,
                        LineBreakMode = LineBreakMode.HeadTruncation
                    });
                }
                layout.Children.Add(listLayout);
            }
        }

        private void Addons_BindingContextChanged(object sender, EventArgs e)
        {
            var layout = sender as StackLayout;
            layout.Children.Clear();
            var addons = layout.BindingContext as List<Models.Booking.AddOn>;
            if (bookingViewModel.ShowDetails && addons != null && addons.Count > 0)
            {
                // LINQ GroupBy keeps the order in which each ResourceTypeName first appears, so
                // the headings follow the add-on list order rather than being sorted.
                var addonGroups = (from g in addons
                                   group g by g.ResourceTypeName into s
                                   select new { resourceTypeName = s.Key, addonItems = s.ToList() });
                var listLayout = new StackLayout();
                foreach (var addonGroup in addonGroups)
                {
                    listLayout.Children.Add(new Label
                    {
                        Text = addonGroup.resourceTypeName
                    });
                    var groupLayout = new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    foreach (var addon in addonGroup.addonItems)
                    {
                        var rowLayout = new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };
                        rowLayout.Children.Add(new Label
                        {
                            Text = addon.ResourceName,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        });
                        rowLayout.Children.Add(new Label
                        {
                            Text = $"x{addon.ResourceQuantity}",
                            HorizontalOptions = LayoutOptions.End,
                        });
                        groupLayout.Children.Add(rowLayout);
                    }
                    listLayout.Children.Add(groupLayout);
                }
                layout.Children.Add(listLayout);
            }
        }

        private async void Logout_Clicked(object sender, EventArgs e)
        {
            // Logout only happens after the user confirms the dialog; declining leaves the session
            // unchanged.
            var logoutConfirmation = await DisplayAlert(MessageConstants.Alert_Heading,
                                                    MessageConstants.Logout_Confirmation,
                                                    MessageConstants.Alert_OK,
                                                    MessageConstants.Alert_Cancel);
            if (logoutConfirmation)
            {
                PageHelper.LogOut();
            }
        }

        private async void Home_Clicked(object sender, EventArgs e)
        {
            // Both home handlers do the same thing, resetting navigation to the home page through
            // PageHelper.
            PageHelper.ReSetToHome();
        }

        private async void HomeButton_Clicked(object sender, EventArgs e)
        {
            PageHelper.ReSetToHome();
        }

        private async void Interval_Tapped(object sender, EventArgs e)
        {
            // The tapped Frame's binding context holds the interval in minutes, and its sign
            // decides the branch: negative shortens the booking, positive lengthens it, and zero
            // gives the limit message.
            var interval = Convert.ToInt16((sender as Frame).BindingContext);
            bookingViewModel.ErrorMessage = string.Empty;
            // For a negative interval the sum falls below the current value, so this branch
            // shortens the booking. It is refused only when the end is already at or before the
            // start.
            if (bookingViewModel.IntervalEndMinute + interval < bookingViewModel.IntervalEndMinute)
            {
                if (bookingViewModel.Booking.EndTime <= bookingViewModel.Booking.StartTime)
                {
                    bookingViewModel.ErrorMessage = MessageConstants.Booking_Endtime;
                }
                else
                {
                    // IntervalEndMinute and EndTime change together, so the running minute total
                    // matches the shown end time.
                    bookingViewModel.IntervalEndMinute = bookingViewModel.IntervalEndMinute + interval;
                    bookingViewModel.Booking.EndTime = bookingViewModel.Booking.EndTime.Add(new TimeSpan(0, interval, 0));
                    lblEndTime.Text = Convert.ToString(timeConverter.Convert(
                               bookingViewModel.Booking.EndTime, null, "UTC", null));
                }
            }
            else if (bookingViewModel.IntervalEndMinute + interval > bookingViewModel.IntervalEndMinute)
            {
                // The proposed end is worked out first and committed only after the overlap and
                // daily limit checks pass.
                var endTime = bookingViewModel.Booking.EndTime.Add(new TimeSpan(0, interval, 0));
                // The conflict check looks for any other booking whose span overlaps the added time,
                // from the current end up to the proposed one. The booking itself is excluded by
                // BookingId.
                var checkBooking = Models.Shared.Instance.Bookings.Any(x => bookingViewModel.Booking.BookingId != x.BookingId
                                                 && (endTime > x.StartTime && bookingViewModel.Booking.EndTime < x.EndTime));
                if (checkBooking)
                {
                    bookingViewModel.ErrorMessage = MessageConstants.Booking_RoomError;
                }
                else
                {
                    // The latest allowed end is one interval before the next midnight; with
                    // IntervalMinute 15 that is 23:45 today.
                    var maxDate = DateTime.Today.AddDays(1).AddMinutes(-bookingViewModel.IntervalMinute);
                    if (endTime.ToLocalTime() > maxDate.ToLocalTime())
                    {
                        bookingViewModel.ErrorMessage = MessageConstants.Extend_Limit;
                    }
                    else
                    {
                        bookingViewModel.IntervalEndMinute = bookingViewModel.IntervalEndMinute + interval;
                        bookingViewModel.Booking.EndTime = bookingViewModel.Booking.EndTime.Add(new TimeSpan(0, interval, 0));
                        lblEndTime.Text = Convert.ToString(timeConverter.Convert(
                                   bookingViewModel.Booking.EndTime, null, "UTC", null));
                    }
                }
            }
            else
            {
                // A zero interval leaves the sum unchanged and lands here.
                bookingViewModel.ErrorMessage = MessageConstants.Extend_Limit;
            }
            // The label pulses on every tap, error or not, growing to 1.5 times its size over 500
            // ms.
            await lblEndTime.ScaleTo(1.5, 500, Easing.BounceOut);
            // One second later the label scales back; returning false keeps Device.StartTimer from
            // running the callback again.
            Device.StartTimer(new TimeSpan(0, 0, 0, 1, 0), () =>
            {
                lblEndTime.ScaleTo(1, 500);
                return false;
            });
        }
    }
}
