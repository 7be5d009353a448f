/*
 * Starts the Android host for a Xamarin.Forms app. OnCreate sets static settings on the RalmeLio
 * library, initializes Forms, the web view renderer and maps, pins the font scale, asks for
 * permissions and then loads RalmeLio.App. OnRequestPermissionsResult reads the user's answers
 * back, sets ApiAccess.LocationAllowed and registers this activity as a GPS listener. Each fix
 * that reaches OnLocationChanged replaces App.Instance.CurrentLocation, so that shared value
 * always holds the latest position.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.FastRenderers;
using Xamarin.Forms.Maps;
using Android.Content.Res;
using Android.Hardware.Camera2;
using Android.Views;
using Xamarin.Forms;
using Android;
using Common.Droid;
using AndroidX.Core.Content;

namespace CodeMonkey.Droid
{
    /// <summary>
    /// Because screen size and orientation changes are declared here, rotating the device does not
    /// recreate the activity, so OnCreate, its permission request and its location registration do
    /// not run again.
    /// </summary>
    [Activity(Label = "Code Monkey Track", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity, ILocationListener
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TabLayoutResource = Resource.Layout.tabs;
            ToolbarResource = Resource.Layout.toolbar;

            // These static settings are assigned before LoadApplication builds the app at the end
            // of OnCreate.
            RalmeLio.WebHelpers.DefaultUrl = "https://login.tracking.example/api/";
            RalmeLio.ApiAccess.ResourceSource = "RalmeLio.Droid.Resources.Icons.";

            RalmeLio.App.OneSignalAppID = "YOUR_ONESIGNAL_APP_ID";

            // Keeps the display on while this activity's window is visible.
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);

            Xam.Plugin.WebView.Droid.FormsWebViewRenderer.Initialize();

            Xamarin.FormsMaps.Init(this, savedInstanceState);

            CMApp.MainActivity = this;

            // Force FontScale to 1 to ensure controls don't get messed up by Scale controls set to something other than 1 
            initFontScale();


            // Runtime permission requests exist only from API 23. The user's answer arrives later
            // in OnRequestPermissionsResult under request code 42.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                String[] perms = { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation, Manifest.Permission.ReadPhoneState };

                RequestPermissions(perms, 42);
            }


            // Handles permissions already granted in an earlier run, because the request above
            // returns before the user answers. Updates come at most every 5000 ms and after at
            // least 10 m of movement.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted || ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
            {
              RalmeLio.ApiAccess.LocationAllowed = true;
              ((LocationManager)GetSystemService(LocationService)).RequestLocationUpdates(LocationManager.GpsProvider, 5000, 10, this);
            }

            RalmeLio.App.VendorLogo = "mainlogo.png";
            LoadApplication(new RalmeLio.App(RalmeLio.BrandEnum.Analytical));
        }
        /// <summary>
        /// Sets the font scale to 1 and recomputes ScaledDensity as FontScale times Density, so a
        /// density of 2.0 gives a scaled density of 2.0 whatever the system text size. Any
        /// exception is swallowed so startup continues.
        /// </summary>
        void initFontScale()
        {
            try
            {
                var config = Resources.Configuration;
                config.FontScale = 1;
                var display = new Android.Util.DisplayMetrics();
                WindowManager.DefaultDisplay.GetMetrics(display);
                display.ScaledDensity = config.FontScale * display.Density;
                BaseContext.Resources.UpdateConfiguration(config, display);

            } catch (Exception) { }
        }

        public override void OnRequestPermissionsResult(int requestCode, String[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only results for request code 42 are handled, and each permission is matched to its
            // grant result by the same index.
            if (requestCode == 42)
            {
                for (int i = 0; i < permissions.Length; i++)
                {
                    if (permissions[i] == Manifest.Permission.AccessCoarseLocation || permissions[i] == Manifest.Permission.AccessFineLocation)
                    {
                      RalmeLio.ApiAccess.LocationAllowed = grantResults[i] == Android.Content.PM.Permission.Granted;
                      // The GPS provider needs the fine permission; a coarse-only grant would throw here.
                      if (RalmeLio.ApiAccess.LocationAllowed && permissions[i] == Manifest.Permission.AccessFineLocation) ((LocationManager)GetSystemService(LocationService)).RequestLocationUpdates(LocationManager.GpsProvider, 5000, 10, this);
                    }
                    else if (permissions[i] == Manifest.Permission.ReadPhoneState)
                    {
                      RalmeLio.ApiAccess.SerialNo = Build.GetSerial();
                      return;
                    }
                }
            }
        }

        /// <summary>
        /// Called for each GPS fix from the updates registered in OnCreate or
        /// OnRequestPermissionsResult. Only latitude and longitude are kept.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            RalmeLio.App.Instance.CurrentLocation = new RalmeLio.Coordinates() { Latitude = location.Latitude, Longitude = location.Longitude };
        }

        /// <summary>
        /// This empty handler and the ones below satisfy ILocationListener, so changes in provider
        /// state are ignored.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [Android.Runtime.GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}
