/*
 * Drives the app as a user would, through Host.Run text commands (tap, type, pick, wait, back,
 * alert), and checks the screen text each command returns. App.Api and named views are read
 * through Host.OnMain. Each test opens its own AppSession, so it starts logged in on a fresh
 * server loaded from its data file. The device names, drivers and commands in the assertions come
 * from that data. The wait steps give the app time to refresh positions and command replies before
 * the next check.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>The device screens opened from a picked device on MapPage (device settings, history, commands, camera),
    /// driven from MainActivity against the server stand-in.</summary>
    public class DeviceTests
    {
        /// <summary>
        /// Looks a named view up on the host's current page, running on the main thread.
        /// </summary>
        static T View<T>(AppSession s, string name) where T : Element => s.Host.OnMain(() => s.Host.CurrentPage.FindByName<T>(name));

        /// <summary>
        /// Joins the current device names with commas so that Assert.Contains can look for one name
        /// in the whole list.
        /// </summary>
        static string DeviceNames(AppSession s) => string.Join(",", s.Host.OnMain(() => App.Api.Devices.Select(d => d.Name)));

        [Fact]
        public void DeviceSettingsSaveANewNameThatTheListShowsAfterTheRefresh()
        {
            using var s = new AppSession();
            s.Run("tap \"Van 1\"");
            string screen = s.Run("tap imgDevice");
            Assert.Contains("lblTitle \"Device Settings\"", screen);
            Assert.Contains("lblDriver \"Driver name\"", screen);
            Assert.Contains("txtName = \"Van 1\"", screen);
            Assert.Contains("txtDriver = \"Sam Patel\"", screen);
            Assert.Contains("btnSave \"Save\"", screen);
            s.Run("type txtName \"Van One\"");
            s.Run("type txtOdometer 50000");
            // The save shows an alert with an empty title, which has to be dismissed with "alert
            // OK" before the test goes on.
            Assert.Contains("ALERT \"\" \"Device settings saved.\"", s.Run("tap btnSave"));
            s.Run("alert OK");
            s.Run("back");
            // Two six-second waits with a position read between them. The device marker must move,
            // which needs the device to be online in the server's data: the server moves a moving
            // device along its track and jitters a parked online one by a few metres.
            s.Run("wait 6");
            var pin = s.Host.OnMain(() => View<CMMap>(s, "MainMap").Pins.OfType<CMMarker>().First(p => !p.IsUser));
            var before = s.Host.OnMain(() => pin.Position);
            s.Run("wait 6");
            Assert.NotEqual(before, s.Host.OnMain(() => pin.Position));
            s.Run("back");
            Assert.Contains("Van One", DeviceNames(s));
            // The odometer was saved as 50000 but may have grown since, because each live read
            // adds the distance moved, hence the upper bound of 50010.
            Assert.InRange(s.Host.OnMain(() => App.Api.Devices.First(d => d.Name == "Van One").Odometer), 50000, 50010);
        }

        [Fact]
        public void AFailedSaveShowsTheFailedTextAndKeepsTheName()
        {
            using var s = new AppSession();
            s.Run("tap \"Car 2\"");
            s.Run("tap imgDevice");
            s.Run("type txtName \"\"");
            // An empty name must be refused.
            Assert.Contains("ALERT \"\" \"Failed to save the device settings.\"", s.Run("tap btnSave"));
            s.Run("alert OK");
            s.Run("wait 6");
            // After the refresh the list still holds the old name.
            Assert.Contains("Car 2", DeviceNames(s));
        }

        [Fact]
        public void HistoryShowsTheDaysPositionsAndJourneysOnTheMapAndSaysWhenADayIsEmpty()
        {
            using var s = new AppSession();
            s.Run("tap \"Van 1\"");
            string screen = s.Run("tap imgHistory");
            Assert.Contains("dtpDate = " + DateTime.Today.ToString("yyyy-MM-dd"), screen);
            Data[] history = s.Host.OnMain(() => App.Api.SelectedDevice.History);
            Assert.NotEmpty(history);
            // Assert.Same: the map must be given the very array held in SelectedDevice.History,
            // not a copy.
            Assert.Same(history, View<CMMap>(s, "HistoryMap").Waypoints);
            // Each history row reads "[index] time | speed | location".
            Assert.Contains("[0] " + history[0].PositionAt + " | " + history[0].SpeedStr + " | " + history[0].Location, screen);
            Assert.NotNull(history[0].ListImageSource);

            // Yesterday is used for journeys because it is a complete day. Each journey row lists
            // start time, start address, end time and end address.
            s.Run("pick dtpDate " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            var journeys = s.Host.OnMain(() => App.Api.SelectedDevice.Journeys.SelectMany(d => d.JourneyOverview).ToList());
            var journey = journeys.Last();
            Assert.Contains(journey.StartTime + " | " + journey.StartAddress + " | " + journey.EndTime + " | " + journey.EndAddress, s.Screen);
            s.Run("pick lvwJourneys " + (journeys.Count - 1));
            Data[] waypoints = View<CMMap>(s, "HistoryMap").Waypoints;
            // Picking the last journey replaces the map's waypoints with that journey's, compared
            // by their dt times.
            Assert.Equal(journey.Waypoints.Select(w => w.dt), waypoints.Select(w => w.dt));

            // Tomorrow has no positions, because the server stops a day at its first position
            // later than now, which for a future date is the very first one.
            screen = s.Run("pick dtpDate " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Contains("lvwHistory: 0 items", screen);
            Assert.Contains("lblEmpty \"No positions on this day\"", screen);
        }

        [Fact]
        public void CommandsAreListedSentAndTheirResponsesRefreshedAutoRefreshedAndShownOnTheResponsePage()
        {
            using var s = new AppSession();
            s.Run("tap \"Van 1\"");
            string screen = s.Run("tap imgCommands");
            Assert.Contains("lblTitle \"Commands\"", screen);
            Assert.Contains("lvwCommands: 4 items", screen);
            Assert.Contains("btnSave \"Send command\"", screen);
            s.Run("pick lvwCommands \"Locate now\"");
            Assert.Contains("ALERT \"\" \"Command sent.\"", s.Run("tap btnSave"));
            s.Run("alert OK");
            s.Run("tap lblResponses");
            // The new response row shows a timestamp, the command name and Sent; the reply arrives
            // later.
            Assert.Matches(@"\[0\] [\d\- :]+ \| Locate now \| Sent\n", s.Run("tap btnRefresh"));

            s.Run("tap chkAutoRefresh");
            // Ticking auto-refresh is written to storage at once, as a fresh StorageModel reads it
            // back here.
            Assert.True(new StorageModel().LoadFromStorage().Result.AutoRefreshResponses);
            // Within six seconds the auto-refresh must show the reply and the Delivered status.
            Assert.Contains("Reply: Position sent | Sent | Delivered", s.Run("wait 6"));

            screen = s.Run("tap btnResponse");
            Assert.Contains("== CommandsResponsePage ==", screen);
            Assert.Contains("lvwResponses: 2 items", screen);
            Assert.Contains("chkAutoRefresh = on", screen);
            s.Run("wait 6");
            s.Run("back");
            s.Run("pick lvwCommands \"Locate now\"");
            s.Run("tap btnSave");
            s.Run("alert OK");
            // A second Locate now must add rows to the response list within six seconds, and 3 or
            // 4 rows are both accepted.
            Assert.Matches("lvwResponses: [34] items", s.Run("wait 6"));
            s.Run("back");
            s.Run("pick cmbDevices \"Camera Van 4\"");
            screen = s.Run("tap imgCommands");
            Assert.Contains("[2] Take snapshot", screen);
            // The stored auto-refresh tick carries over to another device's response page.
            Assert.Contains("chkAutoRefresh = on", s.Run("tap lblResponses"));
            s.Run("back");
        }

        [Fact]
        public void TheTachoRowAnswersThroughTachoCheck()
        {
            using var s = new AppSession();
            s.Run("tap \"Truck 3\"");
            Assert.Contains("TachoGrid", s.Run("tap imgCommands"));
            s.Run("type txtTacho DB0735123");
            // The check answers with the full card number, its holder and its expiry date, from
            // the partial number typed in.
            Assert.Contains("ALERT \"\" \"Card DB07351234567801 (Sam Patel) is valid until 30/06/2028.\"", s.Run("tap Check"));
        }

        [Fact]
        public void SendingWithoutACommandOrRefusedByTheServerOrWithTheServerGoneSaysSo()
        {
            using var s = new AppSession();
            s.Run("tap \"Van 1\"");
            s.Run("tap imgCommands");
            Assert.Contains("ALERT \"\" \"Please select a command.\"", s.Run("tap btnSave"));
            s.Run("alert OK");

            // The command password is set directly on the selected device, so that the server
            // refuses Immobilise. This alert has a title, unlike the ones before.
            s.Host.OnMain(() => App.Api.SelectedDevice.CommandPassword = "0000");
            s.Run("pick lvwCommands Immobilise");
            Assert.Contains("ALERT \"Failed to Send Command\" \"The command password is incorrect.\"", s.Run("tap btnSave"));
            s.Run("alert OK");
            s.Run("back");

            s.Server.StopAsync().Wait();
            s.Run("pick cmbDevices \"Car 2\"");
            // With the server stopped, another device's command page opens with an empty list
            // instead of failing.
            Assert.Contains("lvwCommands: 0 items", s.Run("tap imgCommands"));
        }

        [Fact]
        public void TheCameraPageOpensTheStreamAddressAndGoesBack()
        {
            using var s = new AppSession();
            s.Run("tap \"Camera Van 4\"");
            string screen = s.Run("tap imgCamera");
            // The WebView's address is built on the server URL that the session saved in the app's
            // cache.
            Assert.Contains("WebView wvwCamera = " + s.ServerUrl + "stream/104?os=1", screen);
            Assert.Contains("== MapPage ==", s.Run("tap imgBack"));
        }
    }
}
