// Stand-in for Xamarin.Forms' Android platform: Forms.Init with a headless platform (Device.PlatformServices on the
// main looper), ExportRendererAttribute, and the init calls of Xamarin.Forms.Maps' and the web view plugin's Android parts.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
	}

	public static class Forms
	{
		public static void Init(Context activity, Bundle bundle)
		{
			Device.PlatformServices = new AndroidPlatformServices(activity);
			Device.Info = new AndroidDeviceInfo();
			// The idiom is always Phone here, whereas Xamarin.Forms on Android picks phone or
			// tablet from the device's screen width.
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			// A new start leaves behind what an earlier app in this process still waited for.
			Looper.MainLooper.Queue._operations = 0;
		}

		sealed class AndroidPlatformServices : IPlatformServices
		{
			static readonly HttpClient s_http = new HttpClient();
			readonly Context _context;
			readonly Handler _main = new Handler(Looper.MainLooper);

			public AndroidPlatformServices(Context context) { _context = context; }

			public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
			/// <summary>
			/// Always Light here, whereas the Android platform reports Dark when the device is in
			/// night mode.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Light;
			public string RuntimePlatform => Device.Android;

			public void BeginInvokeOnMainThread(Action action) => _main.Post(action);
			public Ticker CreateTicker() => new HeadlessTicker();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

			public string GetHash(string input)
			{
				using var md5 = MD5.Create();
				var sb = new StringBuilder();
				foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}

			public string GetMD5Hash(string input) => GetHash(input);

			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 14;
					case NamedSize.Medium: return 17;
					case NamedSize.Large: return 22;
					case NamedSize.Body: return 16;
					case NamedSize.Caption: return 12;
					case NamedSize.Header: return 96;
					case NamedSize.Title: return 24;
					case NamedSize.Subtitle: return 16;
					default: return 14;
				}
			}

			public Color GetNamedColor(string name) => Color.Default;

			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => s_http.GetStreamAsync(uri, cancellationToken);

			public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();

			public void OpenUriAction(Uri uri)
			{
				// Only records the URI on the activity, whereas Android hands it to another app
				// through a view intent, so nothing is opened.
				if (_context is FormsAppCompatActivity activity)
					activity.OpenedUris.Add(uri);
			}

			/// <summary>Calls back on the main thread after each interval until the callback answers false.</summary>
			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				void Schedule() => _main.PostDelayed(() => { if (callback()) Schedule(); }, (long)interval.TotalMilliseconds);
				Schedule();
			}

			public void QuitApplication() => (_context as Android.App.Activity)?.Finish();

			/// <summary>
			/// Every native view measures as zero size here, whereas the Android platform measures
			/// the native view within the constraints.
			/// </summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
		}

		/// <summary>No frames are drawn: animations are off, as with the phone's animation scale at 0, so they finish at once.</summary>
		sealed class HeadlessTicker : Ticker
		{
			public override bool SystemEnabled => false;
			protected override void EnableTimer() { }
			protected override void DisableTimer() { }
		}

		sealed class AndroidDeviceInfo : DeviceInfo
		{
			public AndroidDeviceInfo() { CurrentOrientation = Internals.DeviceOrientation.Portrait; }
			/// <summary>
			/// The screen size and scale are fixed here, whereas the Android platform reads them
			/// from the device's display metrics.
			/// </summary>
			public override Size PixelScreenSize => new Size(1080, 1920);
			public override Size ScaledScreenSize => new Size(540, 960);
			public override double ScalingFactor => 2;
		}

		sealed class ResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		/// <summary>The application's private storage, a folder under the temp folder.</summary>
		sealed class IsolatedStore : IIsolatedStorageFile
		{
			static readonly string s_root = Path.Combine(Path.GetTempPath(), "android-standin-store");

			static string Full(string path) => Path.Combine(s_root, path.TrimStart('/', '\\'));

			public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
			public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
			public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
			public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
				return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
			}
		}
	}
}

namespace Xamarin
{
	public static class FormsMaps
	{
		/// <summary>No map is drawn here: nothing to set up.</summary>
		public static void Init(Android.App.Activity activity, Bundle bundle)
		{
		}
	}
}

namespace Xam.Plugin.WebView.Droid
{
	public class FormsWebViewRenderer
	{
		/// <summary>No web view is drawn here: nothing to set up.</summary>
		public static void Initialize()
		{
		}
	}
}
