using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>ApiAccess's calls that no screen makes, and its error paths, against the tracking server stand-in.</summary>
    public class ApiTests
    {
        /// <summary>
        /// Starts the API call through Host.OnMain and blocks on Result, so assertions that follow
        /// see App.Api's state once the call has completed.
        /// </summary>
        static T Call<T>(AppSession session, Func<Task<T>> call) => session.Host.OnMain(call).Result;

        [Fact]
        public void ArmDeviceArmsAndDisarms()
        {
            using (var session = new AppSession())
            {
                var device = App.Api.Devices.First(d => d.ArmEnable);
                Assert.True(Call(session, () => App.Api.ArmDevice(device.dbID, true)));
                // MotionAlarmEnabled is read only after GetDevices has reloaded the device list
                // from the server.
                Call(session, () => App.Api.GetDevices(false));
                Assert.True(device.MotionAlarmEnabled);
                // A device whose ArmEnable is false must be refused, with ArmDevice returning
                // false.
                Assert.False(Call(session, () => App.Api.ArmDevice(App.Api.Devices.First(d => !d.ArmEnable).dbID, true)));
            }
        }

        [Fact]
        public void GetFenceAlertsListsTheBreaches()
        {
            using (var session = new AppSession())
            {
                // NotEmpty needs the server's data to hold a fence that a device's generated
                // positions cross, because the server builds breaches from each day's positions.
                Assert.True(Call(session, () => App.Api.GetFenceAlerts()));
                Assert.NotEmpty(App.Api.FenceAlerts);
                Assert.All(App.Api.FenceAlerts, a => Assert.False(string.IsNullOrEmpty(a.FenceName)));
            }
        }

        [Fact]
        public void GetDeviceCamerasThenStartCameraStream()
        {
            using (var session = new AppSession())
            {
                // Picks the first camera-type device, since GetDeviceCameras works on
                // SelectedDevice and fills SelectedCamera.
                App.Api.SelectedDevice = App.Api.Devices.First(d => d.DeviceType == DeviceTypes.Camera);
                Assert.True(Call(session, () => App.Api.GetDeviceCameras()));
                int channel = App.Api.SelectedCamera.Channels.First().CamID;
                Assert.True(Call(session, () => App.Api.StartCameraStream(channel)));
                // Reloads the cameras, because the channel's Status is only checked on the fresh
                // list.
                Assert.True(Call(session, () => App.Api.GetDeviceCameras()));
                Assert.Equal(0, App.Api.SelectedCamera.Channels.First(c => c.CamID == channel).Status);
            }
        }

        [Fact]
        public void JourneysSplitTheDayIntoWaypoints()
        {
            using (var session = new AppSession())
            {
                var device = App.Api.Devices.First();
                // Uses yesterday because the server stops a day's positions at the current time,
                // so today can still be empty early in the morning.
                Assert.True(Call(session, () => App.Api.Journeys(device, DateTime.Today.AddDays(-1))));
                var journey = device.Journeys.First().JourneyOverview.First();
                // JourneyStartInt and JourneyEndInt are inclusive indexes into the day's raw
                // positions, so a journey from 0 to 11 must carry 12 waypoints.
                Assert.Equal(journey.JourneyEndInt - journey.JourneyStartInt + 1, journey.Waypoints.Count);
                Assert.False(string.IsNullOrEmpty(journey.StartTime));
            }
        }

        [Fact]
        public void SearchAddressFindsKnownPlacesOnly()
        {
            using (var session = new AppSession())
            {
                var found = Call(session, () => App.Api.SearchAddress("Piccadilly"));
                Assert.NotNull(found);
                Assert.InRange(found.Latitude, 53, 54);
                // An address the server does not know gives null.
                Assert.Null(Call(session, () => App.Api.SearchAddress("Nowhere at all")));
            }
        }

        [Fact]
        public void AWrongSessionIsLoggedAndReported()
        {
            using (var session = new AppSession())
            {
                var messages = new List<string>();
                App.Api.DebugMessage += m => messages.Add(m);
                // The server finds a session only by an ID it issued for this account, so any
                // other ID fails the call.
                App.Api.CurrentLogin.SessionID = "wrong";
                Assert.False(Call(session, () => App.Api.GetFenceAlerts()));
                Assert.Equal(App.Api.CurrentLogin.FailToComText, App.Api.ErrorLog.Last().Message);
                Assert.Contains(App.Api.CurrentLogin.FailToComText, messages);
            }
        }

        [Fact]
        public void AServerThatIsDownIsLoggedAndReported()
        {
            using (var session = new AppSession())
            {
                var messages = new List<string>();
                App.Api.DebugMessage += m => messages.Add(m);
                // Stopping the server makes every later call fail to connect: SearchAddress gives
                // null, GetFenceAlerts gives false, and both report FailToComText.
                session.Server.StopAsync().Wait();
                Assert.Null(Call(session, () => App.Api.SearchAddress("Piccadilly")));
                Assert.False(Call(session, () => App.Api.GetFenceAlerts()));
                Assert.Equal(App.Api.CurrentLogin.FailToComText, App.Api.ErrorLog.Last().Message);
                Assert.Contains(App.Api.CurrentLogin.FailToComText, messages);
            }
        }
    }
}
