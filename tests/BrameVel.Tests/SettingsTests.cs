using System;
using System.IO;
using Xunit;

namespace BrameVel.Tests
{
    public class SettingsTests
    {
        /// <summary>Job 2: checking the server's address shows the success text, no warning, and loads the languages.</summary>
        [Fact]
        public void CheckShowsSuccessAndLoadsLanguages()
        {
            using var panel = new Panel();
            Assert.DoesNotContain("pickerLanguage", panel.Screen);

            panel.Do("type txtApiUrl = " + panel.ServerUrl);
            var screen = panel.Do("tap btnCheck");
            Assert.DoesNotContain("text lblCustomeMessage \"\"", screen);
            Assert.Contains("text lblWarningMessage \"\"", screen);
            Assert.Contains("picker pickerLanguage \"English (United Kingdom)\"", screen);
        }

        /// <summary>Job 2: an invalid address gets its alert, an unreachable one the connection overlay,
        /// and a server that does not support this app version a warning, no languages and a refused Save.</summary>
        [Fact]
        public void CheckRefusesBadAddressesAndWarnsOnAnUnsupportedVersion()
        {
            var device = Path.GetTempFileName();
            File.WriteAllText(device, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "device.json")).Replace("\"8.3.0\"", "\"0.9\""));
            using var panel = new Panel(device);

            panel.Do("type txtApiUrl = not a url");
            Assert.Contains("message \"This API Url is not valid, please verify this url first.\"", panel.Do("tap btnCheck"));
            panel.Do("answer OK");
            panel.Do("type txtApiUrl = http://127.0.0.1:1");
            Assert.Contains("text lblOverlayMsg \"Unable to connect to the server", panel.Do("tap btnCheck"));
            panel.Do("type txtApiUrl = " + panel.ServerUrl);
            var screen = panel.Do("tap btnCheck");
            Assert.Contains("text lblWarningMessage \"RoomPanel_Android 0.9 is not supported", screen);
            Assert.DoesNotContain("pickerLanguage", screen);
            Assert.DoesNotContain("lblOverlayMsg", screen);
            Assert.Contains("alert - \"Alert\" message \"RoomPanel_Android 0.9 is not supported", panel.Do("tap btnSave"));
            File.Delete(device);
        }

        /// <summary>Job 3: Remove clears the default user at once (its row goes), and it stays gone when another room is saved.</summary>
        [Fact]
        public void RemoveClearsTheDefaultUser()
        {
            using var panel = new Panel();
            panel.SetUpRoom(userName: "panel", password: "Panel#2024");
            AdminTests.SignIn(panel);

            panel.Do("tap btnRemoveUser");
            Assert.DoesNotContain("lblDefaultUser", panel.Do("answer OK"));
            panel.Do("type txtSearch = Executive");
            panel.Do("tap btnSearch");
            panel.Do("row lstSearch = Executive Suite");
            panel.Do("tap btnSave");
            Assert.Contains("Executive Suite", panel.Do("answer Yes"));
            var screen = panel.Do("tap btnAdmin");
            Assert.Contains("page Settings", screen);
            Assert.DoesNotContain("lblDefaultUser", screen);
        }

        /// <summary>Job 3: search needs three characters; a half-filled or wrong default user gets its alert and nothing is saved.</summary>
        [Fact]
        public void SetUpRefusesShortSearchAndBadCredentials()
        {
            using var panel = new Panel();
            panel.Do("type txtApiUrl = " + panel.ServerUrl);
            panel.Do("tap btnCheck");
            panel.Do("tap btnSave");
            panel.Do("answer OK");
            Assert.Contains("button btnSearch \"Search\" disabled", panel.Do("type txtSearch = Bo"));
            panel.Do("type txtSearch = Board");
            panel.Do("tap btnSearch");
            panel.Do("row lstSearch = Board Room");

            panel.Do("type txtUserName = panel");
            panel.Do("tap btnSave");
            Assert.Contains("message \"Incomplete credentials.\"", panel.Do("answer Yes"));
            panel.Do("answer OK");
            panel.Do("type txtPassword = Wrong#2024");
            panel.Do("tap btnSave");
            Assert.Contains("message \"Please enter valid credentials.\"", panel.Do("answer Yes"));
            Assert.Contains("page Settings", panel.Do("answer OK"));
            Assert.Contains("page Settings", panel.Restart());
        }

        /// <summary>Job 4: the language picked is kept and shown again after a restart.</summary>
        [Fact]
        public void LanguageChoiceIsKept()
        {
            using var panel = new Panel();
            panel.SetUpRoom();
            AdminTests.SignIn(panel);

            Assert.Contains("picker pickerLanguage \"Français (Canada)\"", panel.Do("pick pickerLanguage = Français (Canada)"));
            panel.Restart();
            Assert.Contains("picker pickerLanguage \"Français (Canada)\"", AdminTests.SignIn(panel));
        }

        /// <summary>Job 5: the kiosk switch pins and unpins the app; smart booking off hides Home's Book button.</summary>
        [Fact]
        public void SwitchesSetLockTaskAndTheBookButton()
        {
            using var panel = new Panel();
            Assert.Contains("button btnSmartBook", panel.SetUpRoom());
            AdminTests.SignIn(panel);

            Assert.Contains("locktask - \"on\"", panel.Do("toggle swtLock"));
            panel.Do("toggle swtSmartBooking");
            var home = panel.Do("tap btnHome");
            Assert.DoesNotContain("btnSmartBook", home);
            Assert.Contains("locktask - \"on\"", home);
            panel.Do("tap btnAdmin");
            Assert.Contains("locktask - \"off\"", panel.Do("toggle swtLock"));
        }
    }
}
