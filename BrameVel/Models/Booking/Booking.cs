using System;
using System.Collections.Generic;
using BrameVel.Models.ResourceDetail;

namespace BrameVel.Models.Booking
{
    /// <summary>
    /// A booking of the panel's room; times are UTC. BookingStatus is the status label shown,
    /// MeetingStatus the state. BookingItem, IsCurrentMeeting and the Lbl flags are set on the
    /// panel.
    /// </summary>
    public class Booking
    {
        public string BookingId { get; set; }

        public string BookingItemId { get; set; }

        public string ReferenceNumber { get; set; }

        public string Title { get; set; }

        public string Host { get; set; }

        public string CreatedBy { get; set; }

        public string Notes { get; set; }

        public string BookingStatus { get; set; }

        public Utilities.Enums.BookingStatus MeetingStatus { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public DateTime StartWithSetUpTime { get; set; }

        public DateTime FinishWithBreakDownTime { get; set; }

        public bool? IsDependentBooking { get; set; }

        public bool WasBookingProcessed { get; set; }

        public BookingResources Resources { get; set; }

        public BookingAddOns AddOns { get; set; }

        public BookingAttendees Attendees { get; set; }

        public Resource BookingItem { get; set; }

        public bool IsCurrentMeeting { get; set; }

        public bool LblHostVisible { get; set; }

        public bool LblBookingStatusVisible { get; set; }
    }

    public class BookingResources
    {
        public List<Resource> ResourceItems { get; set; }
    }

    public class BookingAddOns
    {
        public List<AddOn> AddOnItems { get; set; }
    }

    public class BookingAttendees
    {
        public List<AttendeeItem> AttendeeItems { get; set; }
    }

    /// <summary>
    /// An add-on ordered with one item of a booking.
    /// </summary>
    public class AddOn
    {
        public string ParentBookingItemId { get; set; }

        public string ResourceTypeName { get; set; }

        public string ResourceName { get; set; }

        public int ResourceQuantity { get; set; }
    }

    /// <summary>
    /// A booking's attendee; BookingRole is "Host", "Owner" or another role.
    /// </summary>
    public class AttendeeItem
    {
        public string AppUserId { get; set; }

        public string Name { get; set; }

        public string BookingRole { get; set; }

        public string ResourceId { get; set; }
    }

    /// <summary>
    /// The server's page of bookings.
    /// </summary>
    public class MyBooking
    {
        public List<Booking> Bookings { get; set; }
    }

    /// <summary>
    /// The server's answer to a check-in or check-out; an empty Message means it was done.
    /// </summary>
    public class ConfirmationResponce
    {
        public string Message { get; set; }
    }
}
