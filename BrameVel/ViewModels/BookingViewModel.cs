/*
 * Wraps the booking endpoints for one booking shown on a resource panel. GetBookingDetails posts
 * BookingId to the server, picks the booking item for the panel's resource, and reshapes the
 * booking for display: it trims the times, filters add-ons, picks the host, applies field
 * visibility and sets the status label, using settings held in Shared.Instance and App properties.
 * ExtendBooking, CheckIn, CheckOut and CancelBooking each send one request and report the outcome
 * as a message, a null or a bool. Every request needs _apiHelper from the constructor, and all but
 * GetBookingDetails also need Shared.Instance.User to be set.
 */
namespace BrameVel.ViewModels
{
    using Microsoft.AppCenter.Crashes;
    using BrameVel.Models;
    using BrameVel.Models.Booking;
    using BrameVel.Models.ResourceDetail;
    using BrameVel.Services;
    using BrameVel.Utilities;
    using static BrameVel.Utilities.Enums;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Loads the current booking for BookingId and sends extend, check-in, check-out and cancel
    /// requests for it.
    /// </summary>
    public class BookingViewModel : BaseViewModel
    {
        #region Fields
        private int _intervalMinute;
        private int _intervalEndMinute;
        private Booking _booking { get; set; }
        private Booking _currentBooking;
        private string _errorMessage;
        private bool _showDetail;
        #endregion

        /// <summary>
        /// Sent as the Id filter by GetBookingDetails, so it must be set before that call;
        /// ExtendBooking, CheckIn and CheckOut take their ids as arguments instead.
        /// </summary>
        public string BookingId { get; set; }

        /// <summary>
        /// CancelBooking reads Booking.BookingId, so this must be set before cancelling;
        /// GetBookingDetails returns its result and does not store it here.
        /// </summary>
        public Booking Booking
        {
            get
            {
                return _booking;
            }
            set
            {
                _booking = value;
                OnPropertyChanged();
            }
        }

        public int IntervalMinute
        {
            get
            {
                return _intervalMinute;
            }
            set
            {
                _intervalMinute = value;
                OnPropertyChanged(nameof(IntervalMinute));
            }
        }
        public int IntervalEndMinute
        {
            get
            {
                return _intervalEndMinute;
            }
            set
            {
                _intervalEndMinute = value;
                OnPropertyChanged(nameof(IntervalEndMinute));
            }
        }
        public Booking CurrentBooking
        {
            get
            {
                return _currentBooking;
            }
            set
            {
                _currentBooking = value;
                OnPropertyChanged(nameof(CurrentBooking));
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// OnPropertyChanged() takes the caller's name, so the event is raised as "ShowDetails",
        /// not under the field's name.
        /// </summary>
        public bool ShowDetails
        {
            get
            {
                return _showDetail;
            }
            set
            {
                _showDetail = value;
                OnPropertyChanged();
            }
        }

        public CallerAction FromAction { get; set; }

        /// <summary>
        /// The only place _apiHelper is set; every request method below calls through it.
        /// </summary>
        public BookingViewModel(IApiHelper apiHelper)
        {
            _apiHelper = apiHelper;

        }

        /// <summary>
        /// The server booking is changed in place and the same object is returned. Its display
        /// times, host, add-ons, title, label flags and status are all set here, and nothing is
        /// written to the Booking property.
        /// </summary>
        public async Task<Booking> GetBookingDetails()
        {
            // Callers get null when the server returns no bookings or an exception is caught.
            Booking bookingDetails;
            try
            {
                IsBusy = true;
                string url = "/api/Booking/MyBooking";

                // Page size 1 with the booking id asks for just that booking; only the first
                // result is used.
                var param = new
                {
                    Timezone = "UTC",
                    Id = BookingId,

                    PageNumber = 1,
                    PageSize = 1,
                };

                var bookingData = await _apiHelper.PostJsonAsync<object, MyBooking>(url, param).ConfigureAwait(false);
                if (bookingData != null && bookingData.Bookings != null && bookingData.Bookings.Count > 0)
                {
                    // The list is known to be non-empty here, so booking is not null.
                    Booking booking = bookingData.Bookings.FirstOrDefault();

                    // Prefers the booking item for this panel's resource and falls back to the
                    // first item, so a booking spanning several rooms shows this room's times.
                    Resource resourceItem = booking.Resources.ResourceItems.FirstOrDefault(w => w.ResourceId == Shared.Instance.ResourceId);
                    if (resourceItem == null)
                    {
                        resourceItem = booking.Resources.ResourceItems.FirstOrDefault();
                    }

                    // Later steps read their times and ids from BookingItem. If the resource item
                    // list is empty, resourceItem is null, the next lines throw, and the catch
                    // returns null.
                    booking.BookingItem = resourceItem;

                    // Keeps only the add-ons that belong to the chosen booking item.
                    booking.AddOns.AddOnItems = booking.AddOns.AddOnItems != null ? booking.AddOns.AddOnItems.Where(w => w.ParentBookingItemId == resourceItem.BookingItemId).ToList() : null;
                    // Left empty if no attendee has the "Host" role.
                    booking.Host = booking.Attendees.AttendeeItems.FirstOrDefault(x =>x.BookingRole == "Host" )?.Name;

                    // Shown times leave out setup and breakdown: e.g. 09:45 with 15 min setup
                    // gives 10:00, and 11:10 with 10 min breakdown gives 11:00.
                    booking.StartTime = booking.BookingItem.StartWithSetUpTime.AddMinutes(booking.BookingItem.SetupTime);
                    booking.EndTime = booking.BookingItem.FinishWithBreakDownTime.AddMinutes(-booking.BookingItem.BreakdownTime);
                    // Stores the trimmed end time, without breakdown, in the shared instance so it
                    // can be read outside this view model.
                    Shared.Instance.EndTime = booking.EndTime;

                    if (String.IsNullOrEmpty(Shared.Instance.ShowBookingFields))
                    {
                        // With no saved field list, status, organizer and title are shown by
                        // default.
                        Shared.Instance.ShowBookingFields = "Booking_Status,Organizer,Booking_Title,Meeting_Status,";
                    }
                    // The default string ends with a comma, so the split leaves an empty last
                    // entry. Contains matches whole entries exactly and with case, so "organizer"
                    // or " Organizer" would not turn the label on.
                    string[] fieldsArray = Shared.Instance.ShowBookingFields.Split(',');


                    // Without the title field the real title is replaced by a generic message.
                    if (!fieldsArray.Contains("Booking_Title"))
                    {
                        booking.Title = MessageConstants.MeetingRoomBooked;
                    }
                    if (fieldsArray.Contains("Organizer"))
                    {
                        // The label flags are only ever set to true here. When a field is absent,
                        // the flag keeps whatever value the model already had.
                        booking.LblHostVisible = true;
                    }
                    if (fieldsArray.Contains("Booking_Status"))
                    {
                        booking.LblBookingStatusVisible = true;
                    }
                    // The status label comes from one of two stored default status ids, chosen by
                    // IsAuth; when no id or matching status is found, the server's status is kept.
                    if (Shared.Instance.IsAuth)
                    {
                        // The list and key checks come before the lookup because reading a missing
                        // key from the Properties dictionary throws. The stored id must match
                        // BookingItemStatusId exactly.
                        if (Shared.Instance.BookingStatusList != null && Shared.Instance.BookingStatusList.Any() && App.Current.Properties.ContainsKey("BrameVelDefaultRequireAuthStatus") && !string.IsNullOrEmpty(App.Current.Properties["BrameVelDefaultRequireAuthStatus"].ToString()))
                        {
                            var defaultBookingStatus = Shared.Instance.BookingStatusList.FirstOrDefault(x => x.BookingItemStatusId == App.Current.Properties["BrameVelDefaultRequireAuthStatus"].ToString());

                            if (defaultBookingStatus != null)
                            {
                                booking.BookingStatus = defaultBookingStatus.LocalDisplayName.ToUpper();
                            }
                        }
                    }
                    else
                    {
                        // Same lookup as the auth branch, but it uses the default booking status
                        // id instead.
                        if (Shared.Instance.BookingStatusList != null && Shared.Instance.BookingStatusList.Any() && App.Current.Properties.ContainsKey("BrameVelDefaultBookingStatus") && !string.IsNullOrEmpty(App.Current.Properties["BrameVelDefaultBookingStatus"].ToString()))
                        {
                            var defaultBookingStatus = Shared.Instance.BookingStatusList.FirstOrDefault(x => x.BookingItemStatusId == App.Current.Properties["BrameVelDefaultBookingStatus"].ToString());

                            if (defaultBookingStatus != null)
                            {
                                booking.BookingStatus = defaultBookingStatus.LocalDisplayName.ToUpper();
                            }
                        }
                    }

                    // Assigned only on the success path. Both other paths return null first, so
                    // the final return always has a value.
                    bookingDetails = booking;
                }
                else
                {
                    // The busy flag is cleared on this early return and after an exception too.
                    IsBusy = false;
                    return null;
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
                return null;
            }
            return bookingDetails;
        }

        /// <summary>
        /// Returns null on success and an error text otherwise, so callers test for null rather
        /// than for a message.
        /// </summary>
        public async Task<string> ExtendBooking(string bookingId, string resourceId, DateTime endTime)
        {
            IsBusy = true;
            string url = "/api/Booking/ExtendBooking";

            // The seconds and fractions are dropped, so 10:45:30.5 is sent as 10:45:00. The new
            // DateTime has Kind Unspecified, whatever Kind endTime had.
            var param = new
            {
                BookingId = bookingId,
                ResourceId = resourceId,
                NewEndTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, endTime.Hour, endTime.Minute, 0),
                BookingCurrentUserId = Shared.Instance.User.AppUserId,
                OnBehalfBookingUserId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8"
            };

            // A response counts as processed only when it has a non-blank reference number and
            // WasBookingProcessed is true.
            var result = await _apiHelper.PostJsonAsync<object, Booking>(url, param).ConfigureAwait(false);
            IsBusy = false;

            // Success is signalled by returning null; any other result returns the extend error
            // text.
            if (result != null && !string.IsNullOrWhiteSpace(result.ReferenceNumber) && result.WasBookingProcessed)
            {
                return null;
            }
            else
            {
                return MessageConstants.Booking_Extend_Error;
            }
        }

        /// <summary>
        /// Unlike GetBookingDetails, there is no catch here, so an exception from the request
        /// reaches the caller. The returned text comes from the server unchanged.
        /// </summary>
        public async Task<string> CheckIn(string bookingItemId)
        {
            IsBusy = true;
            string url = "/api/Booking/CheckIn";

            var param = new
            {
                BookingItemID = bookingItemId,
                BookingCurrentUserId = Shared.Instance.User.AppUserId,
                OnBehalfBookingUserId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8"
            };

            ConfirmationResponce result = await _apiHelper.PostJsonAsync<object, ConfirmationResponce>(url, param).ConfigureAwait(false);
            IsBusy = false;

            // Returns the server's message as is; a null response throws here.
            return result.Message;
        }

        /// <summary>
        /// The booking id comes from the Booking property, not from BookingId, so the two can refer
        /// to different bookings if only one was updated.
        /// </summary>
        public async Task<bool> CancelBooking()
        {
            IsBusy = true;

            // The user id is sent under the name UserId here, while the other requests use
            // BookingCurrentUserId.
            var param = new
            {
                UserId = Shared.Instance.User.AppUserId,
                BookingId = Booking.BookingId,
                OnBehalfBookingUserId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8"
            };

            var result = await _apiHelper.PostJsonAsync<object, Booking>("/api/booking/cancelbooking", param).ConfigureAwait(false);

            IsBusy = false;

            // A null response is a failure, as in ExtendBooking.
            if (result != null && !string.IsNullOrWhiteSpace(result.ReferenceNumber) && result.WasBookingProcessed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors CheckIn against the check-out endpoint. The item id is passed in rather than
        /// taken from Booking.BookingItem.
        /// </summary>
        public async Task<string> CheckOut(string bookingItemId)
        {
            IsBusy = true;
            string url = "/api/Booking/CheckOut";

            var param = new
            {
                BookingItemID = bookingItemId,
                BookingCurrentUserId = Shared.Instance.User.AppUserId,
                OnBehalfBookingUserId = "07b9eff1-4559-4b1f-95b5-5fb1a26b9ce8"
            };

            ConfirmationResponce result = await _apiHelper.PostJsonAsync<object, ConfirmationResponce>(url, param).ConfigureAwait(false);
            IsBusy = false;

            // The server's message is returned unchanged; a null response throws on this line, as
            // in CheckIn.
            return result.Message;
        }
    }
}
