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

        /// <summary>Job 13: the admin button leads an admin through login to Settings.</summary>
        [Fact]
        public void AdminOpensSettings()
        {
            using var panel = new Panel();
            panel.SetUpRoom(userName: "panel", password: "Panel#2024");

            Assert.Contains("page Login", panel.Do("tap btnAdmin"));
            var screen = SignIn(panel);
            Assert.Contains("page Settings", screen);
            Assert.Contains("text lblResource \"Board Room\"", screen);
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
    }
}
