/*
 * Checks the Login screen on a panel set up for Board Room: a blank submit and a refused user name
 * and password both show the same error and stay on Login, and Back leads to Home.
 */
using Xunit;

namespace BrameVel.Tests
{
    public class LoginTests
    {
        /// <summary>Job 12: a blank or wrong entry gets its message and stays on Login; Back returns home.</summary>
        [Fact]
        public void BlankOrWrongEntryIsRefusedAndBackReturnsHome()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            panel.Do("tap btnAdmin");
            // Both fields are still empty here, so this is the blank case.
            Assert.Contains("lblErrorMessage \"Please enter valid username or password\"", panel.Do("tap Submit"));

            panel.Do("type userName = admin");
            panel.Do("type password = Admin#2023");
            // These credentials are refused, so the screen stays on Login with the error.
            string login = panel.Do("tap Submit");
            Assert.Contains("page Login", login);
            Assert.Contains("lblErrorMessage \"Please enter valid username or password\"", login);

            Assert.Contains("page Home", panel.Do("tap Back"));
        }
    }
}
