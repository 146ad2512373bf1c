/*
 * Holds plain data for a booking or cancellation confirmation screen. Only the values inherited
 * from BaseViewModel raise change notifications.
 */
namespace BrameVel.ViewModels
{
    using BrameVel.Services;
    using System;

    public class BookingConfirmationViewModel : BaseViewModel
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
        /// Derived from IsCancellation with no notification of its own, so IsCancellation needs to
        /// be set before the page binds.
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
