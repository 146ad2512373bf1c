using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrameVel.Server;
using Xunit;

namespace BrameVel.Tests
{
    public class HomeTests
    {
        /// <summary>A copy of the default device profile with one value changed, e.g. a Crestron panel.</summary>
        private static string Profile(string from, string to)
        {
            string path = Path.Combine(Path.GetTempPath(), "bramevel-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "device.json")).Replace(from, to));
            return path;
        }

        private static BookingData Booking(Panel panel, string reference) => panel.State.Bookings.First(b => b.ReferenceNumber == reference);

        /// <summary>Job 6: name, date, QR code, icons and status on Home; the Crestron LED follows; pull-to-refresh and the timer refresh it.</summary>
        [Fact]
        public void HomeShowsRoomStatusAndRefreshes()
        {
            using var panel = new Panel(Profile("\"ProDVX\"", "\"Crestron\""));
            string home = panel.SetUpRoom();
            Assert.Contains("resourceNameLabel \"Board Room\"", home);
            Assert.Contains("lblToday \"" + (DateTime.UtcNow + panel.Offset).ToString("dd MMM, yyyy") + "\"", home);
            Assert.Contains("image barCode", home);
            Assert.Contains("/api/Image/FeatureIcons/projector.svg", home);
            Assert.Contains("lblStatusMessage \"ROOM AVAILABLE\"", home);
            Assert.Contains("led - \"green\"", home);

            Booking(panel, "BK-1002").StartTime = DateTime.UtcNow.AddMinutes(-5);
            home = panel.Do("refresh lstBookings");
            Assert.Contains("lblTitle \"Team stand-up\"", home);
            Assert.Contains("led - \"red\"", home);

            Booking(panel, "BK-1002").MeetingStatus = MeetingStatus.Cancelled;
            home = panel.Do("wait 95");
            Assert.Contains("lblStatusMessage \"ROOM AVAILABLE\"", home);
            Assert.Contains("led - \"green\"", home);
        }

        /// <summary>Job 6: a room taken out of service says so on Home.</summary>
        [Fact]
        public void InactiveRoomShowsOutOfService()
        {
            using var panel = new Panel();
            Assert.Contains("lblStatusMessage \"ROOM OUT OF SERVICE\"", panel.SetUpRoom("Training Room"));
        }

        /// <summary>Job 6: a booking's setup and breakdown time show as busy with its title.</summary>
        [Fact]
        public void SetupAndBreakdownShowAsBusy()
        {
            using var panel = new Panel(Profile("\"ProDVX\"", "\"Crestron\""));
            panel.SetUpRoom();
            var presentation = Booking(panel, "BK-1003");
            presentation.StartTime = DateTime.UtcNow.AddMinutes(5);
            string home = panel.Do("refresh lstBookings");
            Assert.Contains("lblStatusMessage \"Setup in Progress...\"", home);
            Assert.Contains("SubStatusValue \"Client presentation\"", home);
            Assert.Contains("led - \"red\"", home);

            presentation.StartTime = DateTime.UtcNow.AddMinutes(-35);
            presentation.EndTime = DateTime.UtcNow.AddMinutes(-5);
            presentation.MeetingStatus = MeetingStatus.Finished;
            home = panel.Do("refresh lstBookings");
            Assert.Contains("lblStatusMessage \"Breakdown in Progress...\"", home);
            Assert.Contains("SubStatusValue \"Client presentation\"", home);
        }

        /// <summary>Job 7: today's remaining bookings are listed; with no user, tapping one asks for a login, then opens it.</summary>
        [Fact]
        public void UpcomingBookingOpensAfterLogin()
        {
            using var panel = new Panel();
            string home = panel.SetUpRoom();
            Assert.Contains("Team stand-up", home);
            Assert.DoesNotContain("Design review", home);

            Assert.Contains("page Login", panel.Do("row lstBookings = Team stand-up"));
            panel.Do("type userName = booker");
            panel.Do("type password = Booker#2024");
            string details = panel.Do("tap Submit");
            Assert.Contains("page BookingDetails", details);
            Assert.Contains("BookingReferenceNoValue \"BK-1002\"", details);
        }

        /// <summary>Job 7: with a default user set up, a tapped booking opens straight away.</summary>
        [Fact]
        public void UpcomingBookingOpensForDefaultUser()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Board Room", "panel", "Panel#2024");
            Assert.Contains("BookingReferenceNoValue \"BK-1002\"", panel.Do("row lstBookings = Team stand-up"));
        }

        /// <summary>Job 11: the info button shows the room's name, address, capacity, authorisation, notes and icons.</summary>
        [Fact]
        public void RoomInfoShowsResourceDetails()
        {
            using var panel = new Panel();
            panel.SetUpRoom("Executive Suite");
            string info = panel.Do("tap btnRoomInfo");
            Assert.Contains("page ResourceDetails", info);
            Assert.Contains("DisplayNameValue \"Executive Suite\"", info);
            Assert.Contains("ResourceAddressValue \"Head Office, 2nd floor\"", info);
            Assert.Contains("CapacityValue \"Capacity :  8\"", info);
            Assert.Contains("lblAuthorizationRequired", info);
            Assert.Contains("NotesValue \"Bookings need the office manager's approval.\"", info);
            Assert.Contains("/api/Image/FeatureIcons/projector.svg", info);
        }

        /// <summary>Job 6 rules: a booking refresh that fails ends its refreshing, and a panel started while its room
        /// could not be read still refreshes its bookings.</summary>
        [Fact]
        public void HomeKeepsRefreshingAfterAFailedLoad()
        {
            using var panel = new Panel();
            string zone = panel.State.Properties[0].TimeZoneGMT;
            panel.State.Properties.ForEach(p => p.TimeZoneGMT = "");
            Assert.DoesNotContain(" refreshing", panel.SetUpRoom());

            panel.State.Properties.ForEach(p => p.TimeZoneGMT = zone);
            var room = panel.State.Rooms.First(r => r.DisplayName == "Board Room");
            panel.State.Rooms.Remove(room);
            panel.Restart();
            panel.State.Rooms.Add(room);
            Booking(panel, "BK-1002").StartTime = DateTime.UtcNow.AddMinutes(-5);
            Assert.Contains("lblTitle \"Team stand-up\"", panel.Do("wait 95"));
        }

        /// <summary>Job 16: with the server gone the banner shows the connection message; it clears when the server is back.</summary>
        [Fact]
        public void ServerLostShowsBannerUntilBack()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            panel.StopServer();
            Assert.Contains("lblNetworkError \"Unable to connect to the server", panel.Do("wait 95"));

            panel.StartServer();
            string home = panel.Do("wait 35");
            Assert.DoesNotContain("lblNetworkError", home);
            Assert.Contains("lblStatusMessage \"ROOM AVAILABLE\"", home);
        }

        /// <summary>Job 17: a server that keeps refusing the panel's token ends in the error alert; a failed call is
        /// reported to the server's error log and logs the signed-in user out.</summary>
        [Fact]
        public void FailedCallIsReportedAndLogsOut()
        {
            using var panel = new Panel();
            panel.State.ApiAccount.TokenLifetimeSeconds = 1;
            panel.SetUpRoom();
            string password = panel.State.ApiAccount.Password;
            panel.State.ApiAccount.Password = "Changed#2024";
            Thread.Sleep(1500);
            Assert.Contains("alert - \"Error\"", panel.Do("refresh lstBookings"));
            panel.Do("answer Ok");
            panel.State.ApiAccount.Password = password;

            panel.Do("row lstBookings = Team stand-up");
            panel.Do("type userName = booker");
            panel.Do("type password = Booker#2024");
            panel.Do("tap Submit");

            Booking(panel, "BK-1002").HostUserId = "unknown";
            Assert.Contains("alert - \"Error\"", panel.Do("tap btnhome"));
            Assert.Contains(panel.State.ErrorLog, e => e.ErrorMessage.Contains("HandleFailResponse"));
            panel.Do("answer Ok");
            Assert.Contains("page Login", panel.Do("row lstBookings = Team stand-up"));
        }

        /// <summary>Job 18: sending the app to sleep switches the Crestron LED off.</summary>
        [Fact]
        public void SleepSwitchesLedOff()
        {
            using var panel = new Panel(Profile("\"ProDVX\"", "\"Crestron\""));
            Assert.Contains("led - \"green\"", panel.SetUpRoom());
            Assert.Contains("led - \"off\"", panel.Do("sleep"));
        }
    }
}
