/*
 * The outer class has only an empty constructor and serves as a container for the nested view
 * model. The nested view model holds the same booking confirmation fields as
 * BookingConfirmationViewModel.
 */
namespace BrameVel.ViewModels
{
    using System;

    public class BookingDetailConfirmationPage
    {
        public BookingDetailConfirmationPage()
        {

        }

        /// <summary>
        /// Must be referred to as BookingDetailConfirmationPage.BookingDetailConfirmationViewModel.
        /// Its own properties are plain auto properties that raise no PropertyChanged events.
        /// </summary>
        public class BookingDetailConfirmationViewModel : BaseViewModel
        {
            public string ResourceName { get; set; }

            public string ResourceAddress { get; set; }

            public DateTime BookingDate { get; set; }

            public TimeSpan StartTime { get; set; }

            public TimeSpan EndTime { get; set; }

            public string ConfirmationMessage { get; set; }
            public string ConfirmationDetailMessage { get; set; }

            public string BookingReferenceNumber { get; set; }

            public bool IsCancellation { get; set; }

            /// <summary>
            /// True whenever IsCancellation is false, so a new instance counts as a booking until
            /// IsCancellation is set.
            /// </summary>
            public bool IsBooking
            {
                get
                {
                    return !IsCancellation;
                }
            }
        }
    }
}
