// Stand-in for Android (Android.Content, Android.Content.PM, Android.Content.Res): plain contexts, permissions and resources.
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Locations;
using Android.Util;
using Android.Views;

namespace Android.Content
{
	public class Context
	{
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";

		static readonly HashSet<string> s_granted = new HashSet<string>();

		protected Context() : this(new Resources()) { }

		internal Context(Resources resources) { Resources = resources; }

		public Resources Resources { get; }

		public object GetSystemService(string name)
		{
			switch (name)
			{
				case LayoutInflaterService: return new LayoutInflater(this);
				case LocationService: return LocationManager.Instance;
				default: return null;
			}
		}

		internal static bool IsGranted(string permission) { lock (s_granted) return s_granted.Contains(permission); }
		internal static void Grant(string permission) { lock (s_granted) s_granted.Add(permission); }
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
	}
}

namespace Android.Content.Res
{
	public class Configuration
	{
		public float FontScale { get; set; } = 1;
	}

	public class Resources
	{
		public Configuration Configuration { get; private set; } = new Configuration();
		/// <summary>
		/// The display metrics in this stub are fixed at density 2 and 1080 by 1920 pixels, unlike
		/// Android, where Resources report the device's actual screen.
		/// </summary>
		public DisplayMetrics DisplayMetrics { get; private set; } = new DisplayMetrics { Density = 2, ScaledDensity = 2, WidthPixels = 1080, HeightPixels = 1920 };

		public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
		{
			Configuration = config;
			DisplayMetrics = metrics;
		}
	}
}
