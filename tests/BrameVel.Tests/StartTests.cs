using Xunit;

namespace BrameVel.Tests
{
    public class StartTests
    {
        /// <summary>Job 1: the first run opens the setup screen; once a room is set up, Home.</summary>
        [Fact]
        public void FirstRunOpensSettingsAndLaterRunsOpenHome()
        {
            using var panel = new Panel();
            Assert.Contains("page Settings", panel.Screen);

            Assert.Contains("page Home", panel.SetUpRoom());
            Assert.Contains("Board Room", panel.Restart());
            Assert.Contains("page Home", panel.Screen);
        }
    }
}
