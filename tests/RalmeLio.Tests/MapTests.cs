/*
 * Drives the map screens through an AppSession and inspects several things: the live CMMap with
 * its pins and visible region, the device list, and the cache reloaded from storage. Reads of
 * views and App.Api go through s.Host.OnMain. Stored(fits) and Listed poll, because the app writes
 * the cache and fills the list after a command has returned. Centre and radius checks use Near
 * with a tolerance, since those values are computed. A test that changes the static
 * ApiAccess.LocationAllowed restores it in finally.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>The fleet map (MapPage, and HomePage with HomePageDetail), driven from MainActivity against the server stand-in.</summary>
    public class MapTests
    {
        static T View<T>(AppSession s, string name) where T : Element => s.Host.OnMain(() => s.Host.CurrentPage.FindByName<T>(name));

        /// <summary>
        /// Returns the labels of CMMarker pins with IsUser unset. OfType skips pins of any other
        /// type.
        /// </summary>
        static string[] DevicePins(AppSession s) =>
            s.Host.OnMain(() => View<CMMap>(s, "MainMap").Pins.OfType<CMMarker>().Where(p => !p.IsUser).Select(p => p.Label).ToArray());

        static CacheModel Stored() => new StorageModel().LoadFromStorage().Result;

        /// <summary>The stored cache once it fits (the app writes it asynchronously).</summary>
        static CacheModel Stored(Func<CacheModel, bool> fits)
        {
            CacheModel cache = Stored();
            // Reloads up to 50 times, 100 ms apart, about 5 s. If fits never holds, the last cache
            // is returned, so callers still assert on it.
            for (int i = 0; i < 50 && !fits(cache); i++)
            {
                System.Threading.Thread.Sleep(100);
                cache = Stored();
            }
            return cache;
        }

        /// <summary>
        /// Returns the stored Follow once it equals expected. After the timeout it returns whatever
        /// is stored, so the caller's Assert.Equal fails showing the actual mode.
        /// </summary>
        static FollowEnum StoredFollow(FollowEnum expected) => Stored(c => c.Follow == expected).Follow;

        /// <summary>
        /// Joins the device names in the list's Items order with commas, e.g. "Camera Van 4,Van 1".
        /// The search test expects that order to be alphabetical.
        /// </summary>
        static string Rows(AppSession s) => string.Join(",", s.Host.OnMain(() => View<NativeListView>(s, "lvwDevices").Items.Select(d => d.Name)));

        /// <summary>Waits until the shown page has listed the devices (its LoadPage reads the stored cache first).</summary>
        static AppSession Listed(AppSession s)
        {
            // The null-conditional chain treats a page without lvwDevices, or with Items still
            // null or empty, as not yet listed. Gives up after 100 waits of 100 ms.
            for (int i = 0; i < 100 && s.Host.OnMain(() => s.Host.CurrentPage.FindByName<NativeListView>("lvwDevices")?.Items?.Any() != true); i++)
                System.Threading.Thread.Sleep(100);
            return s;
        }

        static AppSession Session(bool remember = false)
        {
            // login is the inverse of remember. A remembered session starts logged out and logs in
            // with remember set, so later restarts sign in by themselves.
            var s = new AppSession(login: !remember);
            if (remember)
                s.Login(remember: true);
            return Listed(s);
        }

        /// <summary>
        /// Passes when actual lies in the inclusive range from expected minus tolerance to expected
        /// plus tolerance.
        /// </summary>
        static void Near(double expected, double actual, double tolerance) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

        [Fact]
        public void TheDeviceListShowsEachDeviceAndFollowsTheRefresh()
        {
            using var s = Session();
            string before = s.Screen;
            // A row reads as [index] name | status | date and time. The regex checks only that
            // shape, not the values.
            Assert.Matches(@"\[\d\] Van 1 \| Moving \| \d\d/\d\d/\d{4} \d\d:\d\d:\d\d", before);
            Assert.Equal(4, s.Host.OnMain(() => View<NativeListView>(s, "lvwDevices").TemplatedItems.Count));
            // After six seconds the refresh must have changed the text of Van 1's row.
            s.Run("wait 6");
            string row(string screen) => screen.Split('\n').First(l => l.Contains("] Van 1 |"));
            Assert.NotEqual(row(before), row(s.Screen));
            // Each templated cell is cast to a ViewCell whose View is a StackLayout with an Image
            // first. Every one of those images must have a Source.
            Assert.True(s.Host.OnMain(() => View<NativeListView>(s, "lvwDevices").TemplatedItems.Cast<ViewCell>()
                .All(c => ((Image)((StackLayout)c.View).Children[0]).Source != null)));
        }

        [Fact]
        public void SearchMatchesNameUidOrDriverAndTheGroupPickerFilters()
        {
            using var s = Session();
            // Search ignores case: VAN matches two names, and the group picker is absent while
            // search text is set.
            s.Run("type txtSearch VAN");
            Assert.Equal("Camera Van 4,Van 1", Rows(s));
            Assert.DoesNotContain("cmbGroups", s.Screen);
            // A UID fragment and then a driver name each narrow the list to Car 2.
            s.Run("type txtSearch 643817");
            Assert.Equal("Car 2", Rows(s));
            s.Run("type txtSearch alex");
            Assert.Equal("Car 2", Rows(s));
            // Clearing the filter brings all four back, and cmbGroups appears again. Its Vans
            // group holds three of the four.
            s.Run("tap imgClearFilter");
            Assert.Equal("Camera Van 4,Car 2,Truck 3,Van 1", Rows(s));
            s.Run("pick cmbGroups Vans");
            Assert.Equal("Camera Van 4,Truck 3,Van 1", Rows(s));
            s.Run("pick cmbGroups All");
            Assert.Equal(4, Rows(s).Split(',').Length);
        }

        [Fact]
        public void PickingADeviceShowsItsPinRegionStatusAndAuxDrawer()
        {
            using var s = Session();
            // Tapping a row makes that device App.Api.SelectedDevice and leaves only its pin on
            // the map.
            s.Run("tap \"Van 1\"");
            string screen = s.Run("wait 1");
            CMDevice van = s.Host.OnMain(() => App.Api.SelectedDevice);
            Assert.Equal("Van 1", van.Name);
            Assert.Equal(new[] { "Van 1" }, DevicePins(s));
            MapSpan region = View<CMMap>(s, "MainMap").VisibleRegion;
            // The view must be centred on the device's latitude within 0.01 degrees, with the
            // radius checked to within 0.01 km.
            Near(van.Lat, region.Center.Latitude, 0.01);
            Near(0.805, region.Radius.Kilometers, 0.01);
            Assert.Contains("lblAccuracy \"" + van.AccuracyStr + "\"", screen);
            Assert.Contains("\"" + van.Address + "\"", screen);
            Assert.Contains("\"" + van.SpeedStr + "\"", screen);
            // A second tap while the drawer loads is ignored, so it opens once, with its first row.
            string drawer = s.Run("tap imgExtras 2");
            Assert.Contains("Last Comm Time:", drawer);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(drawer, "Ignition on"));
            // Heading 350 must read as N and a negative heading as N/A. Both are set and read in
            // one OnMain call, leaving Heading at -10.
            Assert.Equal(("N", "N/A"), s.Host.OnMain(() => { van.Heading = 350; string north = van.HeadingString; van.Heading = -10; return (north, van.HeadingString); }));
            // Picking another device from cmbDevices swaps the single pin.
            s.Run("pick cmbDevices \"Car 2\"");
            Assert.Equal(new[] { "Car 2" }, DevicePins(s));
            // The first back returns to DeviceGrid. The second leaves for MainPage and clears
            // CurrentLogin.
            Assert.Contains("DeviceGrid", s.Run("back"));
            s.Run("back");
            Assert.IsType<MainPage>(s.Host.CurrentPage);
            Assert.Null(App.Api.CurrentLogin);
        }

        [Fact]
        public void AllShowsEveryDeviceAndFitsTheRegionAroundThem()
        {
            using var s = Session();
            // All is picked twice, by tap and from cmbDevices, with Van 1 armed in between. The
            // equal counts below check that a pick does not add a second pin handler.
            s.Run("tap All");
            s.Run("pick cmbDevices \"Van 1\"");
            s.Run("tap imgArm");
            s.Run("alert OK");
            s.Run("pick cmbDevices All");
            s.Run("wait 1");
            Assert.Equal(4, DevicePins(s).Length);
            // Van 1 moves with its start alert set, so the server triggers it: All shows no arm icon still,
            // and each move of Van 1 moves its pin once, however often All was picked.
            var (van, pin) = s.Host.OnMain(() => (App.Api.Devices.First(d => d.Name == "Van 1"), View<CMMap>(s, "MainMap").Pins.OfType<CMMarker>().First(p => p.Label == "Van 1")));
            int changes = 0, moves = 0;
            // Both counters are hooked through OnMain. changes counts device position updates and
            // moves counts pin position updates, so equal counts mean one pin move per device
            // move.
            s.Host.OnMain(() => { van.PositionChanged += d => changes++; pin.PositionChanged += m => moves++; });
            Assert.DoesNotContain("imgArm", s.Run("wait 6"));
            Assert.NotEqual(0, changes);
            Assert.Equal(changes, s.Host.OnMain(() => moves));
            var (devices, region) = s.Host.OnMain(() => (App.Api.Devices.ToList(), View<CMMap>(s, "MainMap").VisibleRegion));
            double minLat = devices.Min(d => d.Lat), maxLat = devices.Max(d => d.Lat), minLon = devices.Min(d => d.Lon), maxLon = devices.Max(d => d.Lon);
            // The expected centre is the midpoint of the devices' bounding box; for example,
            // latitudes 53.40 and 53.50 give 53.45.
            Near((minLat + maxLat) / 2, region.Center.Latitude, 0.005);
            Near((minLon + maxLon) / 2, region.Center.Longitude, 0.005);
            double corner = CMMap.GetDistance((minLat + maxLat) / 2, (minLon + maxLon) / 2, maxLat, maxLon);
            // The radius must be 1.2 times the distance from that centre to the (maxLat, maxLon)
            // corner, give or take a tenth of that distance.
            Near(corner * 1.2, region.Radius.Kilometers, corner * 0.1);
        }

        [Fact]
        public void FollowCyclesOnMeOffAndFallsBackToOffWithoutLocation()
        {
            using var s = Session();
            // geo sets the location that FollowMe centres on. Selecting Van 1 starts in FollowOn.
            s.Run("geo 53.47 -2.25");
            s.Run("tap \"Van 1\"");
            s.Run("wait 1");
            Assert.Equal(FollowEnum.FollowOn, StoredFollow(FollowEnum.FollowOn));
            // Each tap cycles FollowOn to FollowMe to FollowOff and back to FollowOn. FollowMe
            // centres on the geo latitude.
            s.Run("tap imgFollow");
            Assert.Equal(FollowEnum.FollowMe, StoredFollow(FollowEnum.FollowMe));
            Near(53.47, View<CMMap>(s, "MainMap").VisibleRegion.Center.Latitude, 1e-6);
            s.Run("tap imgFollow");
            Assert.Equal(FollowEnum.FollowOff, StoredFollow(FollowEnum.FollowOff));
            s.Run("tap imgFollow");
            Assert.Equal(FollowEnum.FollowOn, StoredFollow(FollowEnum.FollowOn));
            Near(1.609, View<CMMap>(s, "MainMap").VisibleRegion.Radius.Kilometers, 0.01);
            // With location disallowed, the tap from FollowOn goes straight to FollowOff, skipping
            // FollowMe. The flag is static and shared by every test, so finally restores it.
            ApiAccess.LocationAllowed = false;
            try
            {
                s.Run("tap imgFollow");
                Assert.Equal(FollowEnum.FollowOff, StoredFollow(FollowEnum.FollowOff));
            }
            finally { ApiAccess.LocationAllowed = true; }
        }

        [Fact]
        public void MapTogglesAndIconSizeAreStoredAndRestoredAtTheNextStart()
        {
            // remember: true so that the restart below signs in again and reopens MapPage.
            using var s = Session(remember: true);
            s.Run("tap \"Van 1\"");
            s.Run("tap imgMapType");
            s.Run("tap imgFence");
            Assert.NotEmpty(View<CMMap>(s, "MainMap").Fences);
            s.Run("back");
            s.Run("tap Settings");
            s.Run("pick cmbMapIcon 200%");
            // Called only to wait for the icon size to be stored; its result is checked after the
            // toggles.
            Stored(c => c.MapIconZoom == 200);
            s.Run("back");
            s.Run("wait 1");
            s.Run("tap \"Van 1\"");
            s.Run("tap imgTraffic");
            // Satellite, Traffic and ShowFencesOnMap must all be stored. After the restart,
            // Satellite shows as MapType.Hybrid and a MapIconZoom of 200 as a zoom factor of 2.0.
            CacheModel stored = Stored(c => c.Satellite && c.Traffic && c.ShowFencesOnMap);
            Assert.True(stored.Satellite && stored.Traffic && stored.ShowFencesOnMap);
            Assert.Equal(200, stored.MapIconZoom);

            s.Restart();
            Listed(s);
            Assert.IsType<MapPage>(s.Host.CurrentPage);
            CMMap map = View<CMMap>(s, "MainMap");
            Assert.Equal(MapType.Hybrid, map.MapType);
            Assert.True(map.IsTrafficVisible);
            Assert.NotEmpty(map.Fences);
            Assert.Equal(2.0, App.Instance.MapIconZoom);
        }

        [Fact]
        public void RouteStreetViewAndStartAlertWorkOnTheSelectedDevice()
        {
            using var s = Session();
            s.Run("geo 53.47 -2.25");
            s.Run("tap \"Car 2\"");
            s.Run("tap imgRoute");
            // Route draws a path and fits the view to it. The centre must be at the path's
            // latitude midpoint within 0.005, with a radius between 1 and 10 km, and a second tap
            // removes the path.
            var (route, routeRegion) = s.Host.OnMain(() => (View<CMMap>(s, "MainMap").Route, View<CMMap>(s, "MainMap").VisibleRegion));
            Near((route.Min(p => p.Latitude) + route.Max(p => p.Latitude)) / 2, routeRegion.Center.Latitude, 0.005);
            Assert.InRange(routeRegion.Radius.Kilometers, 1, 10);
            s.Run("tap imgRoute");
            Assert.Null(View<CMMap>(s, "MainMap").Route);

            s.Run("tap imgStreet");
            CMDevice car = App.Api.SelectedDevice;
            // The street view link opened through the host carries the device latitude as the
            // first cbll number. It is parsed with the invariant culture so the dot reads as the
            // decimal point.
            string cbll = System.Text.RegularExpressions.Regex.Match(s.Host.OpenedUris.Last().ToString(), @"maps\?q=&layer=c&cbll=([-\d.]+),").Groups[1].Value;
            Near(car.Lat, double.Parse(cbll, System.Globalization.CultureInfo.InvariantCulture), 0.01);

            // imgArm toggles: the first tap sets the start alert, the next clears it, and the icon
            // goes back to armbtn.png.
            Assert.Contains("\"Start alert set for Car 2.\"", s.Run("tap imgArm"));
            s.Run("alert OK");
            Assert.Contains("\"Start alert cleared for Car 2.\"", s.Run("tap imgArm"));
            Assert.Equal("armbtn.png", ((FileImageSource)View<Image>(s, "imgArm").Source).File);
        }

        [Fact]
        public void OtherAppUsersAppearAsPinsAndStayWhenTheDeviceChanges()
        {
            using var s = Session();
            // The six-second wait lets a refresh bring in other users' pins, which must remain
            // after Van 1 is selected.
            s.Run("wait 6");
            s.Run("tap \"Van 1\"");
            var pins = s.Host.OnMain(() => View<CMMap>(s, "MainMap").Pins.OfType<CMMarker>().ToList());
            Assert.Contains(pins, p => p.IsUser && p.Label == "Chris (office)");
            Assert.Contains(pins, p => !p.IsUser && p.Label == "Van 1");
        }

        [Fact]
        public void TheBannerShowsTheApiErrorAndHidesWhenTheRefreshClearsIt()
        {
            using var s = Session();
            // ErrorHandler is called directly to put a message in the banner. The next refresh
            // must hide the banner and empty its text, polled for up to 10 s.
            s.Host.OnMain(() => App.Api.ErrorHandler("Server busy"));
            Assert.Contains("lblBanner \"Server busy\"", s.Screen);
            Label banner = View<Label>(s, "lblBanner");
            for (int i = 0; i < 100 && s.Host.OnMain(() => banner.IsVisible); i++)
                System.Threading.Thread.Sleep(100);
            Assert.False(s.Host.OnMain(() => banner.IsVisible));
            Assert.Equal("", s.Host.OnMain(() => banner.Text));
        }

        [Fact]
        public void ReportsShowThePdfOrTheServersMessage()
        {
            using var s = Session();
            s.Run("tap \"Van 1\"");
            // Van 1 offers Stops as report [1]. A from-date three days back gives a PDF with pages
            // on ReportPage.
            Assert.Contains("[1] Stops", s.Run("tap Reports"));
            s.Run("pick cmbReports Stops");
            s.Run("pick dtpFrom " + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
            s.Run("tap Report");
            Assert.IsType<ReportPage>(s.Host.CurrentPage);
            Assert.True(View<Syncfusion.SfPdfViewer.XForms.SfPdfViewer>(s, "pdfViewer").PageCount > 0);
            s.Run("back");
            s.Run("tap Reports");
            // A from-date this far back brings the server's limit message instead of a report. The
            // check relies on today being more than 62 days after that date.
            s.Run("pick dtpFrom 2025-01-01");
            Assert.Contains("lblMessage \"Reports cover at most 62 days.\"", s.Run("tap Report"));
        }

        [Fact]
        public void SettingsLogoutReturnsToTheLoginPageWithoutAutoSignIn()
        {
            using var s = Session(remember: true);
            s.Run("tap Settings");
            Assert.IsType<SettingsPage>(s.Host.CurrentPage);
            s.Run("tap \"Log out\"");
            s.Run("wait 1");
            Assert.IsType<MainPage>(s.Host.CurrentPage);
            Assert.Null(App.Api.CurrentLogin);
        }

        [Fact]
        public void HomePageFollowsItsMenuAndItsDetailListsAndMapsDevices()
        {
            using var s = Session();
            // HomePage replaces MainPage directly, and Listed waits for its detail page to list
            // the devices.
            s.Host.OnMain(() => Application.Current.MainPage = new HomePage());
            Assert.Contains("== HomePageDetail ==", Listed(s).Run("screen"));
            s.Run("tap Menu");
            Assert.True(s.Host.OnMain(() => ((HomePage)Application.Current.MainPage).IsPresented));
            // Picking Settings from the menu titles the detail page Settings. A device tap there
            // still selects Car 2 and shows it in lblActive.
            s.Run("pick ListView Settings");
            Assert.Contains("== HomePageDetail \"Settings\" ==", s.Screen);
            s.Run("tap \"Car 2\"");
            Assert.Equal(new[] { "Car 2" }, DevicePins(s));
            Assert.Equal("Car 2", View<Label>(s, "lblActive").Text);
            s.Run("back");
            Assert.Contains("lvwDevices", s.Screen);
            s.Run("back");
            Assert.IsType<MainPage>(s.Host.CurrentPage);
        }
    }
}
