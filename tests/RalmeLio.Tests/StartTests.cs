/*
 * Exercises the Android app end to end through an AppSession, which starts the app, takes text
 * commands through Run and evaluates UI queries through Host.OnMain. Sessions made with login:
 * false are checked on the login page, while the picker test uses the default session.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace RalmeLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsFromMainActivityToTheLoginPageWithTheRenderersApplied()
        {
            // Clearing the serial first means the assertion below can only pass if starting the
            // session set it.
            ApiAccess.SerialNo = null;
            using (var session = new AppSession(login: false))
            {
                Assert.Equal(Android.OS.Build.GetSerial(), ApiAccess.SerialNo);
                Assert.IsType<MainPage>(session.Host.CurrentPage);
                Assert.Contains("txtAccount", session.Screen);
                var renderer = session.Host.OnMain(() => Platform.GetRenderer(session.Host.CurrentPage.FindByName<Entry>("txtAccount")));
                Assert.IsType<RalmeLio.Droid.CMBorderTextboxRenderer>(renderer);
            }
        }

        [Fact]
        public void ALocationFixReachesTheAppsCurrentLocation()
        {
            using (var session = new AppSession(login: false))
            {
                // Latitude comes first, then longitude, matching the two assertions.
                session.Run("geo 53.48 -2.24");
                Assert.Equal(53.48, App.Instance.CurrentLocation.Latitude);
                Assert.Equal(-2.24, App.Instance.CurrentLocation.Longitude);
            }
        }

        [Fact]
        public void APickerItemChosenInItsDialogIsSelected()
        {
            using (var session = new AppSession())
            {
                var groups = session.Host.OnMain(() => session.Host.CurrentPage.FindByName<CMPicker>("cmbGroups"));
                session.Run("tap cmbGroups");
                // With five items, last is 4, and the dialog choice is made by that item's text,
                // so SelectedIndex must come back as 4.
                var last = session.Host.OnMain(() => groups.Items.Count - 1);
                session.Run("choose " + session.Host.OnMain(() => groups.Items[last]));
                Assert.Equal(last, session.Host.OnMain(() => groups.SelectedIndex));
            }
        }
    }
}
