// Stand-in for Android (Mono.Android, AndroidX): Manifest, Android.Runtime, Android.Util, Android.Graphics,
// Android.Locations, the Android.Hardware namespaces and AndroidX.Core.Content. Plain: no drawing, setters store values.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
		}
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		/// <summary>The generated ids are final here: nothing to update.</summary>
		public static void UpdateIdValues()
		{
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception e) { Exception = e; }
		public Exception Exception { get; }
		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		/// <summary>Raised for an exception that escapes a message of the main thread; unhandled, it is printed as Android logs a crash.</summary>
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		internal static void RaiseUncaught(Exception e)
		{
			var args = new RaiseThrowableEventArgs(e);
			UnhandledExceptionRaiser?.Invoke(null, args);
			if (!args.Handled)
				Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
		}
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
		public float Density { get; set; }
		public float ScaledDensity { get; set; }
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b) : this(r, g, b, 255) { }

		public Color(int r, int g, int b, int a)
		{
			R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
		}

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

		public static implicit operator int(Color color) => color.ToArgb();
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable
	{
	}

	public class GradientDrawable : Drawable
	{
		public int Color { get; private set; }
		public float CornerRadius { get; private set; }
		public int StrokeWidth { get; private set; }
		public int StrokeColor { get; private set; }

		public void SetColor(int argb) => Color = argb;
		public void SetCornerRadius(float radius) => CornerRadius = radius;
		public void SetStroke(int width, int color) { StrokeWidth = width; StrokeColor = color; }
	}
}

namespace Android.Locations
{
	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2,
	}

	public class Location
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, [Android.Runtime.GeneratedEnum] Availability status, Bundle extras);
	}

	/// <summary>The location service: registered listeners get each fix on the main thread.</summary>
	public class LocationManager
	{
		public const string GpsProvider = "gps";

		internal static readonly LocationManager Instance = new LocationManager();
		readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();

		LocationManager() { }

		/// <summary>A listener registered again replaces its earlier registration, as on Android.</summary>
		public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
		{
			lock (_listeners)
			{
				_listeners.RemoveAll(l => l.Listener == listener);
				_listeners.Add((provider, listener));
			}
		}

		/// <summary>Hands a location fix of the provider to its listeners, as a mock location provider does.</summary>
		public void SetTestProviderLocation(string provider, Location location)
		{
			(string Provider, ILocationListener Listener)[] listeners;
			lock (_listeners) listeners = _listeners.ToArray();
			var main = new Handler(Looper.MainLooper);
			foreach (var l in listeners)
				if (l.Provider == provider)
					main.Post(() => l.Listener.OnLocationChanged(location));
		}
	}
}

namespace Android.Hardware
{
	// The namespace is named by MainActivity's usings; nothing in it is called.
	sealed class NamespaceMarker { }
}

namespace Android.Hardware.Camera2
{
	// The namespace is named by MainActivity's usings; nothing in it is called.
	sealed class NamespaceMarker { }
}

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission(Context context, string permission) =>
			Context.IsGranted(permission) ? Permission.Granted : Permission.Denied;
	}
}
