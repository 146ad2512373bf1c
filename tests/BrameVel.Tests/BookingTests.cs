using System;
using System.Linq;
using System.Threading;
using BrameVel.Server;
using Xunit;

namespace BrameVel.Tests
{
    public class BookingTests
    {
        /// <summary>Moves a seeded booking to minutes from the server's start, with a status.</summary>
        private static BookingData Move(Panel panel, string reference, int from, int to, MeetingStatus status = MeetingStatus.Confirmed)
        {
            var booking = panel.State.Bookings.First(b => b.ReferenceNumber == reference);
            booking.StartTime = panel.State.Started.AddMinutes(from);
            booking.EndTime = panel.State.Started.AddMinutes(to);
            booking.MeetingStatus = status;
            return booking;
        }

        /// <summary>Job 8: Book signs in, the start steps past the current meeting, and the booking is made with its reference.</summary>
        [Fact]
        public void BookNowAfterSigningIn()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            var current = Move(panel, "BK-1002", -10, 10, MeetingStatus.InProgress);
            panel.Do("refresh lstBookings");
            Assert.Contains("page Login", panel.Do("tap btnSmartBook"));
            panel.Do("type userName = booker");
            panel.Do("type password = Booker#2024");
            Assert.Contains("page ResourceBooking", panel.Do("tap Submit"));
            panel.Do("type txtTitle = Quick sync");
            panel.Do("tap startPlusFrame");
            panel.Do("tap endPlusFrame");

            Assert.Contains("bookingRef \"BK-1006\"", panel.Do("tap confirmBooking"));
            var made = panel.State.Bookings.Single(b => b.ReferenceNumber == "BK-1006");
            Assert.Equal(("Quick sync", MeetingStatus.Confirmed), (made.Title, made.MeetingStatus));
            Assert.True(made.StartTime >= current.EndTime);
        }

        /// <summary>Job 8 rules: a blank title and a slot the room is booked in are refused with their messages.</summary>
        [Fact]
        public void BookingRefusesBlankTitleAndTakenSlot()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Board Room", "booker", "Booker#2024");
            Move(panel, "BK-1002", 5, 35);
            panel.Do("refresh lstBookings");
            panel.Do("tap btnSmartBook");
            Assert.Contains("Enter the booking title", panel.Do("tap confirmBooking"));

            panel.Do("type txtTitle = Quick sync");
            Assert.Contains("Encountered errors while making booking", panel.Do("tap confirmBooking"));
            Assert.Equal(5, panel.State.Bookings.Count);
        }

        /// <summary>Job 8 rules: a user without the book right is stopped after signing in.</summary>
        [Fact]
        public void ViewerMayNotBook()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            panel.Do("tap btnSmartBook");
            panel.Do("type userName = viewer");
            panel.Do("type password = Viewer#2024");
            Assert.Contains("alert - ", panel.Do("tap Submit"));
            Assert.DoesNotContain("page ResourceBooking", panel.Do("answer OK"));
        }

        /// <summary>Job 9: the current meeting is checked in, then out, from Home; the server records both.</summary>
        [Fact]
        public void CheckInThenCheckOutCurrentMeeting()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Board Room", "panel", "Panel#2024");
            var booking = Move(panel, "BK-1002", -5, 25);
            Assert.Contains("CHECK IN", panel.Do("refresh lstBookings"));
            panel.Do("tap btnCurrentBooking");
            Assert.Contains("page BookingDetailsConfirmation", panel.Do("tap btnCheckIn"));
            Assert.Equal(MeetingStatus.InProgress, booking.MeetingStatus);

            Assert.Contains("CHECK OUT", panel.Do("tap home"));
            panel.Do("tap btnCurrentBooking");
            Assert.Contains("bookingRef \"BK-1002\"", panel.Do("tap btnCheckout"));
            Assert.Equal(MeetingStatus.Finished, booking.MeetingStatus);
        }

        /// <summary>Job 9 rules: the host signs in to a booking whose check-in window has not opened: its details, no check-in.</summary>
        [Fact]
        public void CheckInNotOfferedBeforeItsWindow()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            panel.Do("row lstBookings = Team stand-up");
            panel.Do("type userName = booker");
            panel.Do("type password = Booker#2024");
            var screen = panel.Do("tap Submit");
            Assert.Contains("Vic Viewer", screen);
            Assert.Contains("btnCancelOnly", screen);
            Assert.DoesNotContain("btnCheckIn", screen);
        }

        /// <summary>Job 9 rules: a booking whose window opens while its host signs in offers check-in, also when the
        /// server leaves the check-in buttons setting empty.</summary>
        [Fact]
        public void CheckInOfferedWithoutTheButtonsSetting()
        {
            using var panel = new Panel();
            panel.State.MobileSettings["BrameVel_ShowCheckInCheckOutExtendButtons"] = "";
            panel.SetUpRoom();
            var booking = panel.State.Bookings.First(b => b.ReferenceNumber == "BK-1002");
            booking.StartTime = DateTime.UtcNow.AddSeconds(20);
            booking.EndTime = booking.StartTime.AddMinutes(30);
            panel.Do("refresh lstBookings");
            panel.Do("row lstBookings = Team stand-up");
            panel.Do("type userName = booker");
            panel.Do("type password = Booker#2024");
            Thread.Sleep(booking.StartTime.AddSeconds(1) - DateTime.UtcNow);
            Assert.Contains("btnCheckIn", panel.Do("tap Submit"));
        }

        /// <summary>Job 10: the current meeting is extended by a step from Home, then an upcoming one cancelled after confirming.</summary>
        [Fact]
        public void ExtendCurrentMeetingAndCancelUpcoming()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Board Room", "panel", "Panel#2024");
            var current = Move(panel, "BK-1002", -5, 25, MeetingStatus.InProgress);
            var end = current.EndTime;
            panel.Do("refresh lstBookings");
            panel.Do("tap btnExtend");
            panel.Do("tap plusExtend");
            Assert.Contains("page BookingDetailsConfirmation", panel.Do("tap btnExtend"));
            Assert.Equal(end.AddMinutes(15), current.EndTime);

            panel.Do("tap home");
            Move(panel, "BK-1003", 60, 90);
            panel.Do("refresh lstBookings");
            panel.Do("row lstBookings = Client presentation");
            Assert.Contains("alert - ", panel.Do("tap btnCancelOnly"));
            Assert.Contains("bookingRef \"BK-1003\"", panel.Do("answer OK"));
            Assert.Equal(MeetingStatus.Cancelled, panel.State.Bookings.First(b => b.ReferenceNumber == "BK-1003").MeetingStatus);
        }

        /// <summary>Job 10 rules: the end is not stepped into the next booking, whether it starts at the end or within
        /// the step, nor past the day's limit.</summary>
        [Fact]
        public void ExtendRefusesConflictAndDayLimit()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Board Room", "panel", "Panel#2024");
            var current = Move(panel, "BK-1002", -5, 25, MeetingStatus.InProgress);
            Move(panel, "BK-1003", 25, 55);
            panel.Do("refresh lstBookings");
            panel.Do("tap btnExtend");
            Assert.Contains("Encountered unexpected error", panel.Do("tap plusExtend"));

            Move(panel, "BK-1003", 30, 60);
            panel.Do("tap btnhome");
            panel.Do("refresh lstBookings");
            panel.Do("tap btnExtend");
            Assert.Contains("Encountered unexpected error", panel.Do("tap plusExtend"));

            current.EndTime = (DateTime.UtcNow + panel.Offset).Date.AddDays(1).AddMinutes(-15) - panel.Offset;
            panel.Do("tap btnhome");
            panel.Do("refresh lstBookings");
            panel.Do("tap btnExtend");
            Assert.Contains("exceeded the maximum time", panel.Do("tap plusExtend"));
        }

        /// <summary>Job 15: a confirmed booking not checked in within the auto-release time is released on refresh.</summary>
        [Fact]
        public void NoShowReleasedOnRefresh()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            var booking = Move(panel, "BK-1002", -20, 10);
            Assert.Contains("ROOM AVAILABLE", panel.Do("refresh lstBookings"));
            Assert.Equal(MeetingStatus.NoShow, booking.MeetingStatus);
            Assert.Equal(MeetingStatus.NoShow, panel.State.Bookings.First(b => b.ReferenceNumber == "BK-1004").MeetingStatus);
        }

        /// <summary>Job 19: after 15 minutes on Home the room's details and the app settings are reloaded.</summary>
        [Fact]
        public void SettingsReloadedEveryFifteenMinutes()
        {
            using var panel = new Panel();
            Assert.Contains("barCode", panel.SetUpRoom());
            panel.State.Rooms.First(r => r.DisplayName == "Board Room").DisplayName = "Main Board Room";
            panel.State.MobileSettings["BrameVel_DisplayQRcode"] = "false";

            var screen = panel.Do("wait 900");
            Assert.Contains("\"Main Board Room\"", screen);
            Assert.DoesNotContain("barCode", screen);
        }
    }
}
