using Xunit;

namespace BrameVel.Tests
{
    public class AdminTests
    {
        /// <summary>Home's admin button, then the login page as the given user.</summary>
        internal static string SignIn(Panel panel, string userName = "admin", string password = "Admin#2024")
        {
            panel.Do("tap btnAdmin");
            panel.Do("type userName = " + userName);
            panel.Do("type password = " + password);
            return panel.Do("tap Submit");
        }

        /// <summary>Jobs 3 and 13: a room set up with a default user opens Home; the admin button leads an admin
        /// through login to Settings, which shows the room and the default user.</summary>
        [Fact]
        public void AdminOpensSettings()
        {
            using var panel = new Panel();
            var home = panel.SetUpRoom(userName: "panel", password: "Panel#2024");
            Assert.Contains("page Home", home);
            Assert.Contains("text resourceNameLabel \"Board Room\"", home);

            Assert.Contains("page Login", panel.Do("tap btnAdmin"));
            var screen = SignIn(panel);
            Assert.Contains("page Settings", screen);
            Assert.Contains("text lblResource \"Board Room\"", screen);
            Assert.Contains("text lblDefaultUser \"Room Panel\"", screen);
        }

        /// <summary>Job 13: a user without the admin right gets the not-admin alert and stays off Settings.</summary>
        [Fact]
        public void NonAdminGetsTheNotAdminAlert()
        {
            using var panel = new Panel();
            panel.SetUpRoom();

            Assert.Contains("alert - \"Alert\" message \"Do you want to logout for {0}.\"", SignIn(panel, "booker", "Booker#2024"));
            Assert.Contains("page Home", panel.Do("answer OK"));
        }

        /// <summary>Job 14: log out asks first; OK goes home as the default user, so Settings needs a login again.</summary>
        [Fact]
        public void LogoutAsksThenReturnsToTheDefaultUser()
        {
            using var panel = new Panel();
            panel.SetUpRoom(userName: "panel", password: "Panel#2024");
            SignIn(panel);

            Assert.Contains("message \"Do you want to logout for {0}.\" buttons [\"OK\",\"Cancel\"]", panel.Do("tap btnLogout"));
            Assert.Contains("page Settings", panel.Do("answer Cancel"));
            panel.Do("tap btnLogout");
            Assert.Contains("page Home", panel.Do("answer OK"));
            Assert.Contains("page Login", panel.Do("tap btnAdmin"));
        }

        /// <summary>Job 14: the session timeout (5 minutes) logs the admin off and goes home.</summary>
        [Fact]
        public void SessionTimeoutLogsOff()
        {
            using var panel = new Panel();
            panel.SetUpRoom(userName: "panel", password: "Panel#2024");
            SignIn(panel);

            Assert.Contains("page Settings", panel.Do("wait 290"));
            Assert.Contains("page Home", panel.Do("wait 20"));
            Assert.Contains("page Login", panel.Do("tap btnAdmin"));
        }

        /// <summary>Job 14: Book and a booking's row each restart the session timeout, so it counts from the latest tap.</summary>
        [Fact]
        public void SessionTimeoutCountsFromTheLatestTap()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            foreach (string tap in new[] { "tap btnSmartBook", "row lstBookings = Team stand-up" })
            {
                panel.Do(tap);
                panel.Do("tap Back");
                panel.Do("wait 200");
                panel.Do(tap);
                panel.Do("type userName = booker");
                panel.Do("type password = Booker#2024");
                panel.Do("tap Submit");
                Assert.DoesNotContain("page Home", panel.Do("wait 110"));
                Assert.Contains("page Home", panel.Do("wait 200"));
            }
        }
    }
}
