/*
 * Sets up the application: it registers the component license, creates the API access object,
 * publishes itself through a static instance and shows the main page. It holds the current
 * location and the map icon zoom, and raises events so listeners can refresh. It stores string
 * settings as text files in a Settings folder in local storage. Load blocks on an async read,
 * while Save writes in the background.
 */
using System;
using Xamarin.Forms;
using PCLStorage;
using System.Threading.Tasks;
using Com.OneSignal;
using Syncfusion.Licensing;


namespace RalmeLio
{
	public partial class App : Application
	{
		public static App Instance { get; set; }

		private Coordinates mLocation;
		public event CurrentLocationChangedHandler CurrentLocationChanged;
		public event EventHandler ZoomUpdated;
		public static BrandEnum ApplicationType{get;set;}
		private double mZoom=1;
		
		/// <summary>
		/// Get or set the current location.
		/// </summary>
		public Coordinates CurrentLocation
		{
			get
			{
				return mLocation;
			}
			set
			{
				mLocation = value;
				// Raised on every assignment, even when the value has not changed.
				if (CurrentLocationChanged != null)
					CurrentLocationChanged(mLocation);
			}
		}

		public double MapIconZoom { get
			{
				return mZoom;
			}
			set
			{
				// Only a real change raises ZoomUpdated, and the zoom starts at 1.
				if (mZoom != value)
				{
					mZoom = value;
					if (ZoomUpdated!=null)
					{
						ZoomUpdated(this,null);
					}
				}
			}
		}


		public App(BrandEnum AppType = BrandEnum.Fleet)
		{
			SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
			InitializeComponent();
			Api = new ApiAccess();
			// Instance and ApplicationType are set before MainPage is built, so the page can read
			// them.
			Instance = this;

			ApplicationType = AppType;
			this.MainPage = new MainPage(ApiAccess.LoginPageBackColor, false);

		}

		public static string Load(string name)
		{
			try
			{
				// This blocks the caller until the read finishes, and any exception gives null.
				return Task.Run<string>(() => { return LoadInternal(name); }).Result;
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Because this is async void, callers cannot await it, so the write may still be running
		/// when it returns, and errors are dropped.
		/// </summary>
		public async static void Save(string name, string value)
		{
			try
			{
				var folder = FileSystem.Current.LocalStorage;
				var settingsfolder = await folder.CreateFolderAsync("Settings", CreationCollisionOption.OpenIfExists);
				// ReplaceExisting overwrites any earlier value saved under the same name.
				var file = await settingsfolder.CreateFileAsync(name, CreationCollisionOption.ReplaceExisting);
				await file.WriteAllTextAsync(value);
			}
			catch(Exception)
			{
			}
		}


		private async static Task<string> LoadInternal(String name)
		{
			var folder = FileSystem.Current.LocalStorage;
			var settingsfolder = await folder.CreateFolderAsync("Settings", CreationCollisionOption.OpenIfExists);
			var file = await settingsfolder.GetFileAsync(name);
			if (file == null)
			{
				return null;
			}
			return await file.ReadAllTextAsync();

		}


		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}


		protected override void OnResume()
		{

		}

		public static ApiAccess Api { get; set; }
		public static string On { get; set; }
		public static string Off { get; set; }
		public static string OneSignalAppID { get; set; }
		public static ImageSource VendorLogo { get; set; }
	}
}
