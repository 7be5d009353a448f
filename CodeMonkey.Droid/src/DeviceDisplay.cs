using Android.OS;
using RalmeLio;

[assembly: Xamarin.Forms.Dependency(typeof(CodeMonkey.Droid.DeviceDisplay))]

namespace CodeMonkey.Droid
{
    /// <summary>
    /// The device's details for the shared code, found through DependencyService.
    /// </summary>
    public class DeviceDisplay : IDeviceDisplay
    {
        public string GetOSVersion()
        {
            return Build.VERSION.Release;
        }
    }
}
