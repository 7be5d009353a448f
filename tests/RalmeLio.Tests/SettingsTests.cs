/*
 * Drives SettingsPage and the pages it opens through an AppSession. It checks the screen text,
 * App.Api, and the cache reloaded by Stored. Shows is the main wait: it runs a command, polls the
 * screen through Eventually until the expected text appears, then asserts, so a timeout fails with
 * the last screen. Some tests restart the session, write the cache directly, or stop the session's
 * server, to check what is kept across starts and how failed saves are reported.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>SettingsPage (from MapPage) and what it opens: icon size, account settings, password, push
    /// notifications and fences, driven from MainActivity against the server stand-in.</summary>
    public class SettingsTests
    {
        static T View<T>(AppSession s, string name) where T : Element => s.Host.OnMain(() => s.Host.CurrentPage.FindByName<T>(name));

        static CacheModel Stored() => new StorageModel().LoadFromStorage().Result;

        /// <summary>Waits (up to 10 s) for the condition: an answer from the server or a stored write can come
        /// after the host found the app idle on a busy machine.</summary>
        static void Eventually(System.Func<bool> condition)
        {
            // Checks up to 50 times, 200 ms apart. It returns quietly on timeout, so callers
            // follow it with their own assertion.
            for (int i = 0; i < 50 && !condition(); i++)
                System.Threading.Thread.Sleep(200);
        }

        /// <summary>Runs the command (if any) and returns the screen once it shows the text.</summary>
        static string Shows(AppSession s, string command, string expected)
        {
            string screen = command == null ? s.Screen : s.Run(command);
            // The first check uses the command's own screen. Only when that lacks the text does
            // the lambda re-read s.Screen, assigning it so the assertion below sees the latest
            // screen.
            Eventually(() => screen.Contains(expected) || (screen = s.Screen).Contains(expected));
            Assert.Contains(expected, screen);
            return screen;
        }

        [Fact]
        public void TheIconSizeIsKeptAndSetsTheMapZoomAndLogoutDoesNotSignInAgain()
        {
            using var s = new AppSession(login: false);
            s.Login(remember: true);
            Shows(s, null, "== MapPage ==");
            string screen = s.Run("tap Settings");
            // The icon picker starts with no selection, and btnApp stays hidden while the stored
            // AppSettings flag is off.
            Assert.Contains("cmbMapIcon = (none) items: [0] 50% [1] 75% [2] 100%", screen);
            Assert.Contains("btnFences \"Fences\"", screen);
            Assert.DoesNotContain("btnApp", screen);
            s.Run("pick cmbMapIcon 200%");
            Eventually(() => Stored().MapIconZoom == 200);
            Assert.Equal(2.0, s.Host.OnMain(() => App.Instance.MapIconZoom));
            Assert.Equal(200, Stored().MapIconZoom);

            // The page heading is expected on the second screen line. Log out must land on
            // MainPage and still be there a second later.
            Assert.StartsWith("== MainPage ==", s.Run("tap \"Log out\"").Split('\n')[1]);
            Assert.StartsWith("== MainPage ==", s.Run("wait 1").Split('\n')[1]);

            // AppSettings is turned on by writing the cache directly. After the restart, the
            // remembered login signs in, the size reads 200% and btnApp appears.
            CacheModel lCache = Stored();
            lCache.AppSettings = true;
            new StorageModel().SaveToStorage(lCache).Wait();
            s.Restart();
            Shows(s, null, "== MapPage ==");
            screen = s.Run("tap Settings");
            Assert.Contains("cmbMapIcon = \"200%\"", screen);
            Assert.Contains("btnApp \"App Settings\"", screen);
            Assert.Equal(2.0, s.Host.OnMain(() => App.Instance.MapIconZoom));
        }

        [Fact]
        public void AccountSettingsPickAndSaveUnitsFormatAndLanguageThatSpeedsAndDatesFollow()
        {
            using var s = new AppSession();
            s.Run("tap Settings");
            string screen = s.Run("tap \"Account Settings\"");
            Assert.Contains("lblSpeed \"Miles\"", screen);
            Assert.Contains("lblDate \"DD/MM/YYYY\"", screen);
            Assert.Contains("lblLanguage \"English\"", screen);
            // A speed picked and then left without Save is dropped, so reopening Account Settings
            // shows Miles again.
            Shows(s, "tap SpeedGrid", "[1] Kilometres");
            s.Run("pick lvwSettings Kilometres");
            Shows(s, "tap Back", "lblSpeed \"Kilometres\"");
            s.Run("tap Back");
            Shows(s, "tap \"Account Settings\"", "lblSpeed \"Miles\"");
            Shows(s, "tap DateGrid", "[1] MM/DD/YYYY");
            s.Run("pick lvwSettings MM/DD/YYYY");
            s.Run("tap Back");
            // Save stores only the date format. DistanceUnits stays mph, because the Kilometres
            // pick was discarded, and DateTimeFormat becomes MM/dd/yyyy HH:mm:ss.
            Shows(s, "tap Save", "ALERT \"\" \"Account settings saved.\"");
            s.Run("alert OK");
            Assert.Equal("mph", s.Host.OnMain(() => App.Api.DistanceUnits));
            Assert.Equal("MM/dd/yyyy HH:mm:ss", s.Host.OnMain(() => App.Api.DateTimeFormat));

            s.Run("tap SpeedGrid");
            s.Run("pick lvwSettings Kilometres");
            s.Run("tap Back");
            s.Run("tap Language");
            s.Run("pick lvwSettings French");
            Shows(s, "tap Back", "lblLanguage \"French\"");
            // The language change is saved with a notice, and units become Kilometres. So after a
            // six-second refresh, Van 1's speed text ends in kph.
            Shows(s, "tap Save", "\"The language change takes effect at your next login.\"");
            s.Run("alert OK");
            s.Run("tap Back");
            s.Run("tap Back");
            s.Run("wait 6");
            Assert.EndsWith("kph", s.Host.OnMain(() => App.Api.Devices.First(d => d.Name == "Van 1").SpeedStr));

            // With the session's server stopped, Save must report failure.
            s.Server.StopAsync().Wait();
            s.Run("tap Settings");
            s.Run("tap \"Account Settings\"");
            Shows(s, "tap Save", "\"Failed to save the account settings.\"");
        }

        [Fact]
        public void ChangePasswordKeepsItsRulesAndTheNewPasswordWorksAtTheNextLogin()
        {
            using var s = new AppSession(login: false);
            s.Login(remember: true);
            Shows(s, null, "== MapPage ==");
            s.Run("tap Settings");
            string screen = s.Run("tap \"Change password\"");
            Assert.Contains("txtOld = \"\" (placeholder \"Old password\")", screen);
            Assert.Contains("txtConfirm = \"\" (placeholder \"Confirm password\")", screen);
            // Each rule gives its own alert in turn: new password same as old, mismatched
            // confirmation, then a wrong old password. Only the right old password then succeeds.
            s.Run("type txtOld demo");
            s.Run("type txtNew demo");
            Shows(s, "tap Save", "\"The new and old passwords are the same.\"");
            s.Run("alert OK");
            // The quoted new password holds an ampersand, a hash and spaces, and it must later
            // work for login.
            s.Run("type txtNew \"se&cret #1\"");
            s.Run("type txtConfirm \"se&cret #2\"");
            Shows(s, "tap Save", "\"The new and confirmed passwords do not match\"");
            s.Run("alert OK");
            s.Run("type txtOld wrong");
            s.Run("type txtConfirm \"se&cret #1\"");
            Shows(s, "tap Save", "\"Failed to change the password.\"");
            s.Run("alert OK");
            s.Run("type txtOld demo");
            Shows(s, "tap Save", "\"Password changed successfully.\"");
            Shows(s, "alert OK", "== SettingsPage ==");

            s.Restart();
            Shows(s, null, "== MapPage ==");
            s.Run("tap Settings");
            s.Run("tap \"Log out\"");
            // After the restart and logout, both the old password and a prefix of the new one
            // fail; only the full quoted new password logs in.
            s.Login();
            Shows(s, null, "lblError \"Invalid login details\"");
            s.Login(password: "se");
            Shows(s, null, "lblError \"Invalid login details\"");
            s.Login(password: "\"se&cret #1\"");
            Shows(s, null, "== MapPage ==");
        }

        [Fact]
        public void PushSettingsShowTheStoredBitsAndTheSavedValueSurvivesARestart()
        {
            using var s = new AppSession();
            s.Run("tap Settings");
            // The expected text ties each label to the Switch on the next line, indented by two
            // spaces.
            string screen = Shows(s, "tap \"Push Notifications\"", "Label \"Ignition on\"\n  Switch = on");
            Assert.Contains("Label \"Low battery\"\n  Switch = off", screen);
            s.Run("tap \"Low battery\"");
            Shows(s, "tap btnSave", "ALERT \"\" \"Settings Saved\"");
            s.Run("alert OK");
            // After Low battery is switched on and saved, the stored push value must reach 31.
            // After a restart and login, App.Api must hold 31 too.
            Eventually(() => Stored().Push?.Value == 31);
            Assert.Equal(31, Stored().Push.Value);

            s.Restart();
            s.Login();
            Shows(s, null, "== MapPage ==");
            s.Run("tap Settings");
            Shows(s, "tap \"Push Notifications\"", "Label \"Low battery\"\n  Switch = on");
            Assert.Equal(31, s.Host.OnMain(() => App.Api.PushSettings.Value));
        }

        [Fact]
        public void FencesAreAddedEditedAndDeletedAndTheMapShowsThem()
        {
            using var s = new AppSession();
            s.Run("tap Settings");
            string screen = s.Run("tap btnFences");
            Assert.Contains("lvwFences: 2 items", screen);
            // Add shows a centre with five decimals and a negative longitude.
            Assert.Matches("lblCentre \"\\d+\\.\\d{5}, -\\d\\.\\d{5}\"", s.Run("tap Add"));
            s.Run("type txtName Home");
            s.Run("type txtRadius 250");
            s.Run("tap chkExit");
            s.Run("type txtAddress Stockport");
            // A found address moves the centre. An unknown address alerts and leaves the centre as
            // it was.
            Shows(s, "tap Search", "lblCentre \"53.41060, -2.15750\"");
            s.Run("type txtAddress \"Nowhere at all\"");
            Shows(s, "tap Search", "ALERT \"\" \"Address not found\"");
            Shows(s, "alert OK", "lblCentre \"53.41060, -2.15750\"");
            Shows(s, "tap Save", "[2] Home");
            // The saved fence is listed at [2] and checked on App.Api: a 250 m radius, an alert on
            // exit only, and a single-point path at the found latitude.
            Fence lFence = s.Host.OnMain(() => App.Api.Fences.Single(f => f.Name == "Home"));
            Assert.Equal(250, lFence.RadiusMetres, 3);
            Assert.True(lFence.AlertOnExit && !lFence.AlertOnEntry);
            Assert.Equal(53.4106, lFence.Path.Single().Latitude, 4);
            var lMap = s.Host.OnMain(() => Application.Current.MainPage.FindByName<CMMap>("MainMap"));
            // The map holds the same collection object as App.Api.Fences, so changes to fences
            // reach it without reassignment.
            Assert.Same(s.Host.OnMain(() => App.Api.Fences), lMap.Fences);

            s.Run("tap Home");
            // An empty name fails to save. Renaming then replaces the entry at [2], and deleting
            // it leaves two fences, with Cottage gone from the map too.
            s.Run("type txtName \"\"");
            Shows(s, "tap Save", "ALERT \"\" \"Failed to save the fence\"");
            s.Run("alert OK");
            s.Run("type txtName Cottage");
            Shows(s, "tap Save", "[2] Cottage");
            s.Run("tap Cottage");
            Shows(s, "tap Delete", "lvwFences: 2 items");
            Assert.DoesNotContain(s.Host.OnMain(() => lMap.Fences), f => f.Name == "Cottage");
        }
    }
}
