/*
 * Wraps the tracking server's REST API for the mobile app. Each request method gets a client from
 * PrepareRequest, builds a relative query-string URL from the session in mLogin, records it with
 * LogCall, sends it and deserializes the JSON reply with Newtonsoft.Json. Login must succeed
 * first, because it fills mLogin, Devices and PushSettings, which most other calls read; Logout
 * clears that state. Failures go to ErrorHandler, which raises DebugMessage and appends to the
 * error log, while ClearError raises DebugMessage with an empty string. StartTracking keeps
 * Devices refreshed on a five-second timer until mLogin becomes null, and the report calls go to a
 * separate panel address worked out by GetPanelUrl.
 */
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Com.OneSignal;

namespace RalmeLio
{
    /// <summary>
    /// Receives the text to show the user; ClearError passes an empty string to clear whatever is
    /// shown.
    /// </summary>
    public delegate void DebugMessageHandler(string Message);
    /// <summary>
    /// Receives the whole list just deserialized by GetOtherUsers, not only the changes.
    /// </summary>
    public delegate void OtherUsersHandler(List<AppUserLocations> Users);
    /// <summary>
    /// Raised by GetDeviceCameras after a channel's status has been merged. It gets false when the
    /// status becomes 1 from anything else, and true when it goes from 1 to 0.
    /// </summary>
    public delegate void StreamAvailableHandler(int CamID, bool Available);

    public partial class ApiAccess
	{ 
        #region properties
		/// <summary>
		/// Copied into every client that PrepareRequest creates, so a change only affects requests
		/// made afterwards; Login lowers its own client to five seconds.
		/// </summary>
		private TimeSpan mTimeout;
		/// <summary>
		/// Base address that all relative API paths are resolved against; LogCall also puts it in
		/// front of logged URLs.
		/// </summary>
		private Uri mApiUrl;
        /// <summary>
        /// Session of the logged-in account (account ID, session ID, texts and settings). Null
        /// means logged out: most calls then skip their request or fail, and the tracking timer
        /// stops on its next tick.
        /// </summary>
        private AccountObj mLogin;
        /// <summary>
        /// Built lazily by AllDevices and reset to null by Logout, so it is rebuilt from Devices
        /// after the next login.
        /// </summary>
        private ObservableCollection<CMDevice> mAllDevices;
        /// <summary>
        /// Push identifier sent to the server as PushToken, in the form userID|token|appID. It
        /// stays empty until the push library reports its ids through IdsAvailable.
        /// </summary>
        private string mOneSignalID = "";
        /// <summary>
        /// Last list received by GetOtherUsers. It is not cleared when a later call fails.
        /// </summary>
        private List<AppUserLocations> mOtherUsers;
        /// <summary>
        /// Replaced with a new empty model on every successful Login.
        /// </summary>
        private ImageListModel mAuxImages;
		/// <summary>
		/// Time of the last successful GetDevices reply. MinValue makes the very first failure
		/// count as more than a minute old, so it is reported at once.
		/// </summary>
		private DateTime mLastSuccess = DateTime.MinValue;
		/// <summary>
		/// Error entries whose type is not General are trimmed by ErrorHandler, so only the newest
		/// entry of each such type is kept.
		/// </summary>
		private List<LogModel> mErrorLog = new List<LogModel>();
		/// <summary>
		/// API calls recorded by LogCall, with passwords masked; for types other than General only
		/// the newest entry of each type is kept.
		/// </summary>
		private List<LogModel> mCallLog = new List<LogModel>(); 
        #endregion

        #region events
        public event DebugMessageHandler DebugMessage;
        public event OtherUsersHandler OtherUsersUpdated;
        public event StreamAvailableHandler StreamAvailable;
        #endregion

        #region constructor

        /// <summary>
        /// Sets a ten-second timeout, the default API address and a fresh StorageModel, then starts
        /// push registration. Any exception from push setup is swallowed, so the object is still
        /// usable without push ids, and mOneSignalID then stays empty.
        /// </summary>
        public ApiAccess()
		{
			mTimeout = TimeSpan.FromSeconds(10);

			mApiUrl = new Uri(WebHelpers.DefaultUrl);

			Storage = new StorageModel();

			try
			{
				OneSignal.Current
					.StartInit(App.OneSignalAppID)
					.EndInit();
				// IdsAvailable fills PlayerUserID, PlayerToken and mOneSignalID whenever the push
				// library reports ids, which may be after Login has already sent the token.
				OneSignal.Current.IdsAvailable(IdsAvailable);
			}
			catch (Exception)
			{ }
		}

		#endregion

		#region Publics


		/// <summary>
		/// Timeout in seconds. For example, setting 30 makes the next PrepareRequest client wait up
		/// to thirty seconds; setting the current value does nothing.
		/// </summary>
		public double ApiTimeout
		{
			get
			{
				return mTimeout.TotalSeconds;
			}
			set
			{
				if (value != mTimeout.TotalSeconds)
				{
					mTimeout = TimeSpan.FromSeconds(value);
				}
			}
		}

		public ImageListModel AuxImages
		{
			get { return mAuxImages; }
		}

		/// <summary>
		/// Never returns null: if the field was cleared, it falls back to the default address
		/// first.
		/// </summary>
		public string ApiUrl
		{
			get
			{
				if (mApiUrl == null)
				{
					mApiUrl = new Uri(WebHelpers.DefaultUrl);
				}
				return mApiUrl.ToString();
			}
			set
			{
				// A null or empty value is ignored and keeps the current address. A string that is
				// not an absolute URI makes the Uri constructor throw to the caller.
				if (!string.IsNullOrEmpty(value))
				{
					mApiUrl = new Uri(value);
				}
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers see later entries and ClearErrorLog
		/// empties what they hold.
		/// </summary>
		public List<LogModel> ErrorLog
		{
			get
			{
				return mErrorLog;
			}
		}

		public List<LogModel> CallLog
		{
			get
			{
				return mCallLog;
			}
		}

        /// <summary>
        /// Builds the combined push id, turning null parts into empty text. For example, user "u",
        /// a null token and app id "a" give "u||a".
        /// </summary>
        private void IdsAvailable(string userID, string pushToken)
        {
            PlayerUserID = userID;
            PlayerToken = pushToken;
            mOneSignalID = (PlayerUserID ?? "") + "|" + (PlayerToken ?? "") + "|" + (App.OneSignalAppID ?? "");
        }


        /// <summary>
        /// True when a remembered login is stored; Login with null credentials then reuses it.
        /// </summary>
        public bool LoggedIn
        {
            // Blocks the caller until storage has been read on a thread-pool thread; the property
            // is true only when a full remembered account is cached.
            get { return Task.Run(() => Storage.LoadFromStorage()).Result.Account != null; }
        }

        public DeviceInfo Device { get; } = new DeviceInfo();

        public Coordinates MapPosition { get; set; }

		private static string sResourceSource = null;

		/// <summary>
		/// Shared by all instances because the backing field is static.
		/// </summary>
		public static string ResourceSource
		{
			get { return sResourceSource; }
			set { sResourceSource = value; }
		}

		public static bool LocationAllowed { get; set; }

		public static string SerialNo { get; set; }

		public List<Fence> Fences { get; set; }

		public List<FenceBreach> FenceAlerts { get; set; }

		/// <summary>
		/// Asks the server for a camera-view URL for SelectedDevice and returns the string from the
		/// JSON reply. It returns null when no device is selected, when the status is not a
		/// success, or when an exception occurs (the exception also goes to ErrorHandler). mLogin
		/// must be set whenever a device is selected.
		/// </summary>
		public async Task<string> StreamUrl()
		{
			string lResult = null;
			HttpResponseMessage lResponse = null;
			HttpClient lRequest = PrepareRequest();
			IDeviceDisplay lDM;
			CacheModel lCache;
			string lUrl = null;

			string lVersion = "";
			// OS code sent to the server. It starts at 2 and is then replaced by the platform's
			// enum value unless the cache asks for minimum stream quality.
			int lOS = 2;

            try
            {
                // The display service may not be registered; the OS version is then sent as empty
                // text.
                lDM = DependencyService.Get<IDeviceDisplay>();
                if (lDM != null)
                {
                    lVersion = lDM.GetOSVersion();
                }
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    lOS = Convert.ToInt32(OSTypeEnum.iOS);
                }
                else
                {
                    lOS = Convert.ToInt32(OSTypeEnum.Android);
                }
                lCache = await Storage.LoadFromStorage();
                // The cached minimum-quality flag puts the OS code back to 2, overriding the
                // platform value chosen above.
                if (lCache.GetMinStreamQuality)
                {
                    lOS = 2;
                }
                if (SelectedDevice != null)
                {
                    lUrl = "api/MobileApp/RequestCameraViewURL?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&AssetID=" + SelectedDevice.dbID.ToString() + "&OS=" + lOS.ToString() + "&OSVer=" + lVersion;
                    LogCall(lUrl, false);
                    lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));
                }

                if (lResponse != null && lResponse.IsSuccessStatusCode)
                {
                    // The reply is a JSON string literal, so deserializing it as string removes
                    // the quotes and any escaping.
                    lResult = JsonConvert.DeserializeObject<string>(await lResponse.Content.ReadAsStringAsync());
                }
            }
            catch (Exception Ex)
            {
                ErrorHandler(Ex.Message + " occurred while attempting to get the stream URL");
            }

			return lResult;
		}

		public ObservableCollection<CMDevice> Devices { get; set; }

		/// <summary>
		/// Lazily builds a list made of a synthetic "All" entry (dbID -1) followed by the current
		/// Devices. The list is cached, so devices added to Devices later do not appear until
		/// Logout resets it. If Devices is null the loop throws, the exception is swallowed, and
		/// the cached list holds only the "All" entry.
		/// </summary>
		public ObservableCollection<CMDevice> AllDevices
		{
			get
			{
				try
				{
					if (mAllDevices == null)
					{
						mAllDevices = new ObservableCollection<CMDevice>();
						mAllDevices.Add(new CMDevice { dbID = -1, Name = "All" });
						foreach (CMDevice lDevice in this.Devices)
						{
							mAllDevices.Add(lDevice);
						}
					}
				}
				catch (Exception Ex)
				{ }

				return mAllDevices;
			}
		}

		public List<Commands> ActiveCommands { get; set; }

		public List<DeviceResponseData> ActiveCommandResponses { get; set; }

		public CMDevice SelectedDevice { get; set; }

		public CameraModel SelectedCamera { get; set; }

		public BaseModel SelectedUnitSpeed { get; set; }

		public BaseModel SelectedDateFormat { get; set; }

		public BaseModel SelectedLanguage { get; set; }

		public StorageModel Storage { get; set; }

        public string PlayerUserID { get; set; }

        public string PlayerToken { get; set; }

        public AccountObj CurrentLogin
        {
            get { return mLogin;  }
        }

		public static string LoginPageBackColor { get; set; } = "333333";

		/// <summary>
		/// Authenticates and loads the session state that the rest of the class uses. When all
		/// three credentials are null and a remembered account is cached, those credentials are
		/// reused and RememberMe is forced on. On success it stores or forgets the credentials,
		/// makes sure PushSettings is non-null, registers the push token and saves the cache. It
		/// returns Network for an HttpRequestException and Invalid for any other failure, including
		/// a non-success status (whose body is passed to ErrorHandler).
		/// </summary>
		public async Task<LoginResult> Login(string Account, string Username, string Password, bool RememberMe = false, bool AutoLogin = false)
		{
			LoginResult lResult = LoginResult.Invalid;
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData;
			string lUrl = "";
			LoginDetails lInfo;
			CacheModel lCache;

			try
			{
				ClearError();
				// Cleared first so that a failed attempt leaves the object logged out instead of
				// keeping the previous session.
				mLogin = null;
				// Login uses a shorter five-second limit than the configured ApiTimeout. A timeout
				// surfaces as a cancellation exception, not an HttpRequestException, so it ends up
				// in the generic catch and returns Invalid.
				lRequest.Timeout = TimeSpan.FromSeconds(5);
				// Only the case where all three values are null falls back to the cache; any
				// single supplied value forces the given credentials to be used.
				if (Account == null && Username == null && Password == null && (lCache = await Storage.LoadFromStorage()).Account != null)
				{
					Account = lCache.Account.AccountName;
					Username = lCache.Account.Username;
					Password = lCache.Account.Password;
					RememberMe = true;
				}
				// Each credential is URI-escaped, and null values are sent as empty parameters.
				lUrl = "api/MobileApp/Login?AccountName=" + Uri.EscapeDataString(Account ?? "") + "&AccountUserName=" + Uri.EscapeDataString(Username ?? "") + "&AccountPassword=" + Uri.EscapeDataString(Password ?? "") + "&pType=" + ((int)App.ApplicationType).ToString();
                LogCall(lUrl);

                lResponse = await lRequest.GetAsync(lUrl);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						mLogin = JsonConvert.DeserializeObject<AccountObj>(lData);
						// A new empty collection is created on every login; GetDevices later fills
						// it by merging on dbID.
						Devices = new ObservableCollection<CMDevice>();
						lResult = LoginResult.Success;
						lCache = await Storage.LoadFromStorage();
						lCache.AutoLogin = AutoLogin;
						if (RememberMe)
						{
							// The credentials are copied onto the session object because
							// GetDevices, GetFences and GetFenceAlerts send mLogin's credentials
							// again with each request.
							mLogin.AccountName = Account;
							mLogin.Username = Username;
							mLogin.Password = Password;
							lCache.Account = mLogin;
							if (lCache.Logins == null)
							{
								lCache.Logins = new List<LoginDetails>();
							}
							// Keeps one saved login per account name, matched exactly and
							// case-sensitively. A repeat login updates the stored username and
							// password instead of adding a duplicate.
							lInfo = lCache.Logins.Find(x => x.AccountName == Account);
							if (lInfo == null)
							{
								lCache.Logins.Add(new LoginDetails(Account, Username, Password));
							}
							else
							{
								lInfo.Username = Username;
								lInfo.Password = Password;
							}
						}
						else
						{
							// Without RememberMe any remembered account is dropped, so LoggedIn
							// becomes false, but the Logins list is kept.
							lCache.Account = null;
						}
						// Cached push settings take priority; the server is asked only when none
						// are cached. The fallback below guarantees PushSettings is non-null,
						// because GetDevices reads PushSettings.Value on every poll.
						PushSettings = lCache.Push;
						if (PushSettings == null)
						{
							if (await GetPushSettings())
							{
								lCache.Push = PushSettings;
							}
							else
							{
								PushSettings = new PushSettingsModel();
								PushSettings.types = new List<PushModel>();
							}
						}

						// Registers this device's push id with the new session. The reply is not
						// checked, so a failure here does not affect the login result.
						lUrl = "api/MobileApp/UpdatePushToken?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Serial=" + SerialNo + "&PushToken=" + mOneSignalID;
                        LogCall(lUrl, false);

                        lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));

						mAuxImages = new ImageListModel();

						// Copies the server-supplied on and off labels into app-wide static text.
						App.On = mLogin.OnText;
						App.Off = mLogin.OffText;

						// The cache is saved only after all the changes above, so a failure
						// earlier in this block leaves the stored cache unchanged.
						await Storage.SaveToStorage(lCache);
					}
					else
					{
						ErrorHandler(await lResponse.Content.ReadAsStringAsync());
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				lResult = LoginResult.Network;
				ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to log in");
			}
			return lResult;
		}

        /// <summary>
        /// Clears only local session state and sends nothing to the server. A remembered account
        /// stays in storage, so LoggedIn can still be true afterwards. Nulling mLogin also stops
        /// the StartTracking timer on its next tick.
        /// </summary>
        public bool Logout()
        {
            bool lResult = false;

            try
            {
                mLogin = null;
                mAllDevices = null;
                Devices = null;
                SelectedDevice = null;

                lResult = true;
            }
            catch (Exception Ex)
            {
                ErrorHandler(Ex.Message + " occurred while attempting to log out");
            }

            return lResult;
        }

        /// <summary>
        /// Arms or disarms one device by dbID, sending every parameter in the query string with an
        /// empty body; the result is the JSON boolean in the reply. A null mLogin throws on the
        /// first line and ends up in the generic catch, which returns false.
        /// </summary>
        public async Task<bool> ArmDevice(int Device, bool Arm)
		{
			bool lResult = false;
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData;
			StringContent lContent;
			string lUrl;
			ArmRequest lSet = new ArmRequest();

			try
			{
				ClearError();
				lSet.AccountID = mLogin.AccountID;
				lSet.SessionID = mLogin.SessionID;
				lSet.DBID = Device;
				lSet.Arm = Arm;
				lContent = new StringContent(JsonConvert.SerializeObject(lSet), Encoding.UTF8, "application/json");
				lContent = new StringContent("");
				lUrl = "api/MobileApp/ArmDevice?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&DBID=" + Device.ToString() + "&Arm=" + Arm.ToString();
                LogCall(lUrl, false);

				lResponse = await lRequest.PostAsync(lUrl, lContent);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<bool>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				// Network failures show the server-supplied FailToComText when a session exists,
				// and a fixed English message otherwise; most methods below repeat this pattern.
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to arm");
			}

			return lResult;
		}

		/// <summary>
		/// Loads one day of raw history into Device.History. The property is cleared first, so the
		/// return value shows only whether this call delivered data. The date is sent as four-digit
		/// year, month and day joined by hyphens.
		/// </summary>
		public async Task<bool> History(CMDevice Device, DateTime HistoryDate)
		{
			HttpClient lRequest = PrepareRequest();

			try
			{
				ClearError();
				Device.History = null;
				HttpResponseMessage lResponse;
				string lData;
				string lUrl;
				lUrl = "api/MobileApp/GetHistory?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&DevicedbId=" + Device.dbID.ToString() + "&Date=" + HistoryDate.ToString("yyyy-MM-dd");
                LogCall(lUrl);
                lResponse = await lRequest.GetAsync(lUrl);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						Device.History = JsonConvert.DeserializeObject<Data[]>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device history");
			}

			return Device.History != null;
		}

		/// <summary>
		/// Loads one day's journeys into Device.Journeys and enriches them from the day's raw
		/// points. Each journey's start and end indexes pick raw entries for the HH:mm times and
		/// the addresses, and every raw entry in that inclusive range becomes a waypoint. For
		/// example, start 3 and end 5 give waypoints from entries 3, 4 and 5. The same waypoint
		/// objects are also added to the day's AllWaypoints.
		/// </summary>
		public async Task<bool> Journeys(CMDevice Device, DateTime HistoryDate)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData;
			string lUrl;
			Rawdataday lStart;
			int lStartIndex = 0;
			int lEndIndex = 0;

			try
			{
				ClearError();
				// Cleared first so that a failed request returns false instead of reporting the
				// previous result.
				Device.Journeys = null;
				lUrl = "api/MobileApp/GetHistoryV2?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&DevicedbId=" + Device.dbID.ToString() + "&Date=" + HistoryDate.ToString("yyyy-MM-dd");

				LogCall(lUrl);
				lResponse = await lRequest.GetAsync(lUrl);

				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						Device.Journeys = JsonConvert.DeserializeObject<DayOverview[]>(lData);
						if (Device.Journeys != null)
						{
							foreach (DayOverview lDay in Device.Journeys)
							{
								lDay.AllWaypoints = new List<Data>();
								if (lDay.JourneyOverview.Length > 0)
								{

									foreach (Journeyoverview lJourney in lDay.JourneyOverview)
									{
										// The start and end indexes are used directly as positions
										// in RawDataDay; an index out of range throws and lands in
										// the generic catch.
										lStart = lDay.RawDataDay[lJourney.JourneyStartInt];
										// The nullable time is cast directly, so a missing time
										// throws; HH:mm gives a 24-hour clock.
										lJourney.StartTime = ((DateTime)lStart.DateTime).ToString("HH:mm");
										lJourney.StartAddress = lStart.Location;
										lJourney.StartImage = Data.StartSource;
										lStart = lDay.RawDataDay[lJourney.JourneyEndInt];
										lJourney.EndTime = ((DateTime)lStart.DateTime).ToString("HH:mm");
										lJourney.EndAddress = lStart.Location;
										lJourney.EndImage = Data.StopSource;
										lJourney.Waypoints = new List<Data>();

										for (int lCount = lJourney.JourneyStartInt; lCount <= lJourney.JourneyEndInt; lCount++)
										{
											Data lWaypoint = lDay.RawDataDay[lCount].ToWaypoint();
											lJourney.Waypoints.Add(lWaypoint);
											lDay.AllWaypoints.Add(lWaypoint);
										}
									}
								}
								else
								{
									// On a day with no journeys, every raw entry still goes into
									// AllWaypoints, so the map can draw the whole day.
									foreach (Rawdataday lEntry in lDay.RawDataDay)
									{
										lDay.AllWaypoints.Add(lEntry.ToWaypoint());
									}
								}
							}
						}
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device history");
			}

			return Device.Journeys != null;
		}

		/// <summary>
		/// Sends the app user's current position (0,0 when unknown) and raises OtherUsersUpdated
		/// with the reply. The return value checks mOtherUsers, which is not cleared here, so it
		/// stays true after a failure if an earlier call succeeded.
		/// </summary>
		public async Task<bool> GetOtherUsers()
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData;
			string lUrl;
			Coordinates lLocation;
			double lLat = 0.0;
			double lLon = 0.0;

			try
			{
				ClearError();
				lLocation = App.Instance.CurrentLocation;
				if (lLocation != null)
				{
					lLat = lLocation.Latitude;
					lLon = lLocation.Longitude;
				}
				lUrl = "api/MobileApp/GetOtherUsers?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&Serial=" + SerialNo + "&Lat=" + lLat.ToString() + "&Lon=" + lLon.ToString();
				LogCall(lUrl);

				lResponse = await lRequest.GetAsync(lUrl);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						mOtherUsers = JsonConvert.DeserializeObject<List<AppUserLocations>>(lData);
						if (OtherUsersUpdated != null)
						{
							OtherUsersUpdated.Invoke(mOtherUsers);
						}
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get other users");
			}

			return mOtherUsers != null;
		}


		/// <summary>
		/// Posts Settings as a JSON body, with the device dbID and the session in the query string;
		/// the result is the JSON boolean in the reply.
		/// </summary>
		public async Task<bool> UpdateDevice(CMDevice Device, DeviceSettings Settings)
		{
			bool lResult = false;
			HttpClient lRequest = PrepareRequest();

			try
			{
				ClearError();
				HttpResponseMessage lResponse;
				string lData;
				string lUrl;
				StringContent lContent = new StringContent(JsonConvert.SerializeObject(Settings), Encoding.UTF8, "application/json");
				lUrl = "api/MobileApp/UpdateDevice?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&DevicedbID=" + Device.dbID.ToString();
				LogCall(lUrl, false);

				lResponse = await lRequest.PostAsync(lUrl, lContent);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<bool>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to arm");
			}

			return lResult;
		}

		/// <summary>
		/// Sends a numbered command to a device, passing that device's command password in the
		/// query string. Unlike most methods, failures are reported in the Message of the returned
		/// CMResult instead of through ErrorHandler. A non-success status returns a default
		/// CMResult, and a literal null reply returns null.
		/// </summary>
		public async Task<CMResult> SendCommand(CMDevice Device, int Command)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData;
			string lUrl;
			StringContent lContent;
			CMResult lResult = new CMResult();

			try
			{
				ClearError();
				lContent = new StringContent("");
				lUrl = "api/MobileApp/SendCommand?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&DBID=" + Device.dbID.ToString() + "&CommandPassword=" + Device.CommandPassword + "&CommandID=" + Command.ToString();
                LogCall(lUrl, false);

                lResponse = await lRequest.PostAsync(lUrl, lContent);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<CMResult>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null)
				{
					lResult.Message = "Failed to communicate with the server.  Make sure you have an internet connection and try again";
				}
				else
				{
					lResult.Message = mLogin.FailToComText;
				}
			}
			catch (Exception Ex)
			{
				lResult.Message = Ex.Message + " occurred while attempting to send command";
			}

			return lResult;
		}

		/// <summary>
		/// Posts the whole session object as JSON, so any local changes to mLogin, including
		/// credentials copied at Login, are sent to the server.
		/// </summary>
		public async Task<bool> UpdateAccount()
		{
			HttpClient lRequest = PrepareRequest();
			bool lResult = false;

			try
			{
				ClearError();
				HttpResponseMessage lResponse;
				string lData;
				string lUrl;
				StringContent lContent = new StringContent(JsonConvert.SerializeObject(mLogin), Encoding.UTF8, "application/json");
				lUrl = "api/MobileApp/UpdateAccount?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID;
				LogCall(lUrl, false);
				lResponse = await lRequest.PostAsync(lUrl, lContent);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<bool>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to update account");
			}

			return lResult;
		}

		/// <summary>
		/// Changes the account password. Null values are sent as empty parameters, and both values
		/// are URI-escaped. The call log entry is written only after the post returns, so a request
		/// that throws leaves no log entry.
		/// </summary>
		public async Task<bool> UpdatePassword(string Old, string New)
		{
			HttpClient lRequest = PrepareRequest();
			bool lResult = false;
			string lUrl;

			try
			{
				ClearError();
				if (Old == null)
				{
					Old = "";
				}
				if (New == null)
				{
					New = "";
				}
				HttpResponseMessage lResponse;
				string lData;
				StringContent lContent = new StringContent("");
				lUrl = "api/MobileApp/ChangePassword?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&OldPassword=" + Uri.EscapeDataString(Old ?? "") + "&NewPassword=" + Uri.EscapeDataString(New ?? "");
				lResponse = await lRequest.PostAsync(lUrl, lContent);
				LogCall(lUrl, false);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<bool>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to change password");
			}

			return lResult;
		}

		/// <summary>
		/// Requests a route between two points, each sent as "latitude,longitude", and returns the
		/// list of locations, or null on any failure.
		/// </summary>
		public async Task<List<Location>> GetRoute(Coordinates Start, Coordinates End)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse;
			string lData = null;
			string lUrl;
			List<Location> lResult = null;

			try
			{
				ClearError();
				lUrl = "api/MobileApp/GetRouteV2?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString()  + "&Start=" + Start.Latitude.ToString() + "," + Start.Longitude.ToString() + "&Finish=" + End.Latitude.ToString() + "," + End.Longitude.ToString();

				LogCall(lUrl);
				lResponse = await lRequest.GetAsync(lUrl);
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResult = JsonConvert.DeserializeObject<List<Location>>(lData);
					}
				}
			}
			catch (HttpRequestException Ex)
			{
				if (mLogin == null) {
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText); 
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get route");
			}

			return lResult;
		}

		/// <summary>
		/// Does a full device pull, then loads fences, then starts a five-second repeating timer.
		/// The timer's calls are not awaited, so each tick starts its requests and returns at once.
		/// The method returns true even when the setup calls fail.
		/// </summary>
		public async Task<bool> StartTracking()
		{
			try
			{
				await GetDevices(true);
				await GetFences();
				Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(5), () =>
				{
					// Returning false stops the timer for good, so a Logout (mLogin null) ends
					// tracking; a later Login needs another StartTracking call.
					if (mLogin == null) { return false; }
					// Later ticks pass PullAll false, unlike the initial pull above.
					GetDevices(false);
					// Other users are polled only while the session's ShowOtherAppUsers flag is
					// set, and the flag is checked again on each tick.
					if (mLogin.ShowOtherAppUsers)
					{
						GetOtherUsers();
					}
					return true;
				});
			}
			catch (Exception Ex)
			{

				ErrorHandler(Ex.Message + " occurred while attempting to start tracking");
			}

			return true;
		}

		public bool IsRunning { get; set; }

		/// <summary>
		/// Loads the command list for the app-wide selected device. An empty body, a missing
		/// selection or any failure leaves ActiveCommands null, and a communication error is then
		/// reported even when the request was never sent.
		/// </summary>
		public async Task<bool> GetDeviceCommands()
		{
			HttpClient lRequest = PrepareRequest();

			try
			{
				ActiveCommands = null;
				if (App.Api.SelectedDevice != null)
				{
					HttpResponseMessage lResponse;
					string lData;
					string lUrl;
					lUrl = "api/MobileApp/GetDeviceCommands?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&DBID=" + App.Api.SelectedDevice.dbID.ToString();
					LogCall(lUrl);
					lResponse = await lRequest.GetAsync(lUrl);
					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								ActiveCommands = JsonConvert.DeserializeObject<List<Commands>>(lData);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device camera");
			}

			if (ActiveCommands == null)
			{
				if (mLogin == null) {
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}

			return ActiveCommands != null;
		}

		/// <summary>
		/// Loads the messaging and response data for the selected device; the GUID parameter is
		/// sent empty. It follows the same null-means-failure reporting as GetDeviceCommands.
		/// </summary>
		public async Task<bool> GetCommandsResponse()
		{
			HttpClient lRequest = PrepareRequest();

			try
			{
				ActiveCommandResponses = null;
				if (App.Api.SelectedDevice != null)
				{
					HttpResponseMessage lResponse;
					string lData;
					string lUrl;
					lUrl = "api/MobileApp/GetDeviceMessagingData?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&AssetID=" + App.Api.SelectedDevice.dbID.ToString() + "&GUID=";
					LogCall(lUrl);
					lResponse = await lRequest.GetAsync(lUrl);
					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								ActiveCommandResponses = JsonConvert.DeserializeObject<List<DeviceResponseData>>(lData);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device response data");
			}
			if (ActiveCommandResponses == null)
			{
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}

			return ActiveCommandResponses != null;
		}

		/// <summary>
		/// Checks the live-view cameras of the selected device. The first reply becomes
		/// SelectedCamera. Later replies are merged channel by channel on CamID, and channels that
		/// SelectedCamera does not already have are ignored. The return value shows only whether
		/// this reply could be parsed.
		/// </summary>
		public async Task<bool> GetDeviceCameras()
		{
			HttpClient lRequest = PrepareRequest();
			CameraModel lCamera = null;

			try
			{
				if (App.Api.SelectedDevice != null)
				{
					HttpResponseMessage lResponse;
					string lData;
					string lUrl;
					lUrl = "api/MobileApp/CheckLiveView?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&AssetID=" + App.Api.SelectedDevice.dbID.ToString();
					LogCall(lUrl);
					lResponse = await lRequest.GetAsync(lUrl);
					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								lCamera = JsonConvert.DeserializeObject<CameraModel>(lData);
								if (lCamera != null)
								{
									if (App.Api.SelectedCamera == null)
									{
										App.Api.SelectedCamera = lCamera;
									}
									else
									{
										foreach (ChannelModel Channel in lCamera.Channels)
										{
											ChannelModel lUpdate = App.Api.SelectedCamera.Channels.Find(x => x.CamID == Channel.CamID);
											if (lUpdate != null)
											{
												// UpdateChannel runs before the event in both
												// branches, so handlers already see the new status.
												// With no subscribers, every channel takes the plain
												// update branch. For example, a stored status of 0
												// and a new status of 1 update the channel and then
												// raise StreamAvailable with false.
												if (Channel.Status == 1 && lUpdate.Status != 1 && StreamAvailable != null)
                                                {
                                                    lUpdate.UpdateChannel(Channel);
                                                    StreamAvailable.Invoke(lUpdate.CamID, false);
                                                }
                                                else if (Channel.Status == 0 && lUpdate.Status == 1 && StreamAvailable != null)
                                                {
                                                    lUpdate.UpdateChannel(Channel);
                                                    StreamAvailable.Invoke(lUpdate.CamID, true);
                                                }
                                                else
                                                {
                                                    lUpdate.UpdateChannel(Channel);
                                                }
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device camera");

			}
			if (lCamera == null)
			{
				if (mLogin == null) { 
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}

			return lCamera != null;
		}
		/// <summary>
		/// Asks the server to start streaming one camera channel of the selected device and returns
		/// the boolean in the reply. Any false result, including having no selected device, shows
		/// the fixed communication message, while success clears it.
		/// </summary>
		public async Task<bool> StartCameraStream(int Channel)
		{
			HttpClient lRequest = PrepareRequest();
			bool lResult = false;

			try
			{
				if (App.Api.SelectedDevice != null)
				{
					HttpResponseMessage lResponse;
					string lData;
					string lUrl;
					lUrl = "api/MobileApp/CameraStreamStart?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&AssetID=" + App.Api.SelectedDevice.dbID.ToString() + "&CamID=" + Channel.ToString();

					LogCall(lUrl, false);
					lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));

					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								lResult = JsonConvert.DeserializeObject<bool>(lData);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to get device camera");
			}
			if (lResult)
			{
				ClearError();
			}
			else
			{
				ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
			}

			return lResult;
		}

		public PushSettingsModel PushSettings { get; set; }

		/// <summary>
		/// Polls device data and merges it into Devices. The request sends the stored credentials,
		/// push id, PushSettings.Value (so PushSettings must be non-null), the current position and
		/// the PullAll flag. Devices are matched on dbID: new ones are appended, existing ones are
		/// updated in place, and devices missing from the reply stay in the collection. The return
		/// value is true whenever Devices exists, even if this poll failed.
		/// </summary>
		public async Task<bool> GetDevices(bool PullAll)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData;
			string lUrl;
			DeviceResponse lResult = null;

			try
			{
				if (mLogin != null)
				{
					double lLat = 0.0;
					double lLon = 0.0;
					Coordinates lLocation = App.Instance.CurrentLocation;
					if (lLocation != null)
					{
						lLat = lLocation.Latitude;
						lLon = lLocation.Longitude;
					}
					lUrl = "api/MobileApp/GetDeviceData?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Account=" + Uri.EscapeDataString(mLogin.AccountName ?? "") + "&Username=" + Uri.EscapeDataString(mLogin.Username ?? "") + "&Password=" + Uri.EscapeDataString(mLogin.Password ?? "") + "&PullAll=" + PullAll.ToString() + "&PushToken=" + mOneSignalID + "&PushSettings=" + PushSettings.Value.ToString() + "&Serial=" + SerialNo + "&Lat=" + lLat.ToString() + "&Lon=" + lLon.ToString() + "&GetCommands=false&pType=" + ((int)App.ApplicationType).ToString();
					// Uses the Devices log type, so the call log keeps only the latest poll
					// instead of growing every five seconds.
					LogCall(lUrl, true, null, LogItemTypeEnum.Devices);

					lResponse = await lRequest.GetAsync(lUrl);
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							// Recorded before parsing, so a reply that fails to parse still resets
							// the one-minute error grace period.
							mLastSuccess = DateTime.Now;

							lData = await lResponse.Content.ReadAsStringAsync();
							lResult = JsonConvert.DeserializeObject<DeviceResponse>(lData);
							// Sorted by name so new devices are appended in name order; a null
							// device list throws, and the exception is swallowed below.
							List<CMDevice> lDevices = lResult.Devices.OrderBy(x => x.Name).ToList<CMDevice>();
							// The session ID is replaced with the one in the reply, so every later
							// call uses it.
							mLogin.SessionID = lResult.SessionID;
							foreach (CMDevice Device in lDevices)
							{
								bool lAdd = false;
								CMDevice lUpdate = this.Devices.FirstOrDefault(d => d.dbID == Device.dbID);
								if (lUpdate == null)
								{
									this.Devices.Add(Device);
									lAdd = true;
									lUpdate = this.Devices.FirstOrDefault(d => d.dbID == Device.dbID);
								}
								// The flag tells UpdateDevice whether the entry was just added;
								// the server-icon preference comes from the session.
								lUpdate.UpdateDevice(Device, lAdd, mLogin.UseServerIcons);
							}
						}
					}
					else
					{
						ErrorHandler(mLogin.FailToComText);
					}
				}
			}
			catch (Exception)
			{
			}
			if (lResult == null)
			{
				// Failures are shown only when the last success is more than a minute old, and
				// briefer gaps clear the message. For example, a failure 40 seconds after a
				// success is cleared, while one after 70 seconds shows FailToComText.
				if (DateTime.Now.Subtract(mLastSuccess) > TimeSpan.FromMinutes(1))
				{
					if (mLogin == null) { 
						ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
					}
					else
					{
						ErrorHandler(mLogin.FailToComText); 
					}
				}
				else
				{
					ClearError();
				}
			}
			else
			{
				ClearError();
			}
			return this.Devices != null;
		}

		/// <summary>
		/// Downloads raw image bytes. The placeholder prefix is removed so the path resolves
		/// against the API base address, and the DeviceIcons log type keeps only the latest icon
		/// call. It returns null for an empty URL, when logged out, or on any failure.
		/// </summary>
		public async Task<byte[]> GetImage(string ImageUrl)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			byte[] lImage = null;
			string lUrl;

			try
			{
				if (!string.IsNullOrEmpty(ImageUrl))
				{
					if (mLogin != null)
					{
						lUrl = ImageUrl.Replace("%BASEAPI%/", "");
						LogCall(lUrl, true, null, LogItemTypeEnum.DeviceIcons);
						lResponse = await lRequest.GetAsync(lUrl);

					}
					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							if (mLogin != null)
							{
								lImage = await lResponse.Content.ReadAsByteArrayAsync();
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
			}

			return lImage;
		}

		/// <summary>
		/// Replaces Fences with the server list, including with null on failure, so callers never
		/// see a stale list after an error. The stored username and password are sent in the query
		/// string without escaping.
		/// </summary>
		public async Task<bool> GetFences()
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData;
			string lUrl;
			List<Fence> lResult = null;

			try
			{
				if (mLogin != null)
				{
					lUrl = "api/MobileApp/GetFences?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Username=" + mLogin.Username + "&Password=" + mLogin.Password;
					LogCall(lUrl);

					lResponse = await lRequest.GetAsync(lUrl);
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							lResult = JsonConvert.DeserializeObject<List<Fence>>(lData);
						}
					}
				}
			}
			catch (Exception Ex)
			{
			}
			this.Fences = lResult;
			if (this.Fences == null)
			{
				if (mLogin == null) {
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			else
			{
				ClearError();
			}
			return this.Fences != null;
		}

		/// <summary>
		/// Saves one fence in a JSON body. A fence marked Delete is sent with a radius of -99
		/// instead of its own. Alert flags add up bitwise: entry is 1 and exit is 2, so both give
		/// 3. The result is the JSON boolean in the reply.
		/// </summary>
		public async Task<bool> UpdateFence(Fence Fence)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData;
			string lUrl;
			bool lResult = false;

			try
			{
				if (mLogin != null)
				{
					PutFencesRequest lFences = new PutFencesRequest();
					lFences.AccountID = mLogin.AccountID;
					lFences.SessionID = mLogin.SessionID;
					lFences.fencesettings = new Fencesettings
					{
						ID = Fence.DBID,
						Name = Fence.Name,
						CoOrdinates = Fence.Path,
						AlertContacts = Fence.AlertContacts,
						Radiusmi = Fence.Delete ? -99 : Fence.Radius,
						ZoneSettings = (Fence.AlertOnEntry ? 1 : 0) + (Fence.AlertOnExit ? 2 : 0)
					};
					lData = JsonConvert.SerializeObject(lFences);
					lUrl = "api/MobileApp/UpdateFence";
					LogCall(lUrl, false);
					lResponse = await lRequest.PostAsync(lUrl, new StringContent(lData, Encoding.Default, "application/json"));

					if (lResponse != null)
					{
						if (lResponse.IsSuccessStatusCode)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							lResult = JsonConvert.DeserializeObject<bool>(lData);
						}
					}
				}
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to update fence");
			}

			return lResult;
		}

		/// <summary>
		/// Geocodes free text through the server and returns a Location only when the reply reports
		/// Success. Every failure, including a null mLogin, returns null silently without calling
		/// ErrorHandler.
		/// </summary>
		public async Task<Location> SearchAddress(string Address)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData;
			string lUrl;
			SearchResponse lResults = null;
			Location lResult = null;

			try
			{
				lUrl = "api/MobileApp/Search?AccountID=" + mLogin.AccountID.ToString() + "&SessionID=" + mLogin.SessionID + "&Value=" + Uri.EscapeDataString(Address ?? "");
                LogCall(lUrl);

				lResponse = await lRequest.GetAsync(lUrl);

				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						lResults = JsonConvert.DeserializeObject<SearchResponse>(lData);
                        if (lResults.Success)
                        {
                            lResult = new Location { Latitude = lResults.Lat, Longitude = lResults.Lon };
                        }
					}
				}
			}
			catch (Exception Ex)
			{
			}

			return lResult;
		}

		/// <summary>
		/// Replaces FenceAlerts with the server list, or with null on any failure, and reports the
		/// error as GetFences does.
		/// </summary>
		public async Task<bool> GetFenceAlerts()
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData;
			string lUrl;
			List<FenceBreach> lResult = null;

			try
			{
				if (mLogin != null)
				{
					lUrl = "api/MobileApp/GetFenceAlerts?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Username=" + mLogin.Username + "&Password=" + mLogin.Password;
					LogCall(lUrl);

					lResponse = await lRequest.GetAsync(lUrl);
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							lResult = JsonConvert.DeserializeObject<List<FenceBreach>>(lData);
						}
					}
				}
			}
			catch (Exception Ex)
			{
			}
			this.FenceAlerts = lResult;
			if (this.FenceAlerts == null)
			{
				if (mLogin == null) {
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			else
			{
				ClearError();
			}
			return this.FenceAlerts != null;
		}

		#endregion

		#region Push/Tacho 

		/// <summary>
		/// Replaces PushSettings with the server's settings, or with null on failure. Login then
		/// substitutes an empty model, because GetDevices needs a non-null value.
		/// </summary>
		public async Task<bool> GetPushSettings()
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData = null;
			string lUrl;
			PushSettingsModel lPush = null;

			try
			{
				if (mLogin != null)
				{
					lUrl = "api/MobileApp/GetPushInfo?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Serial=" + SerialNo + "&pType=" + ((int)App.ApplicationType).ToString();
					LogCall(lUrl);

					lResponse = await lRequest.GetAsync(lUrl);
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								lPush = JsonConvert.DeserializeObject<PushSettingsModel>(lData);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{ }
			PushSettings = lPush;
			if (PushSettings == null)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			else
			{
				ClearError();
			}
			return PushSettings != null;
		}

		/// <summary>
		/// Saves a new push value and, if the server accepts it, registers the push id again. The
		/// final result is the second reply's boolean whenever that body is non-empty. Only on
		/// success is the new value copied into PushSettings, so the next GetDevices poll sends it.
		/// </summary>
		public async Task<bool> SetPushSettings(int NewValue)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData = null;
			string lUrl;
			PushSettingsModel lPush = null;
			bool lResult = false;

			try
			{
				if (mLogin != null)
				{
					lUrl = "api/MobileApp/SavePushSettings?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Serial=" + SerialNo + "&Value=" + NewValue.ToString();
					LogCall(lUrl, false);

					lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							if (!string.IsNullOrEmpty(lData))
							{
								lResult = JsonConvert.DeserializeObject<bool>(lData);
								if (lResult)
								{
									lUrl = "api/MobileApp/UpdatePushToken?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&Serial=" + SerialNo + "&PushToken=" + mOneSignalID;
									LogCall(lUrl, false);

									lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));
									lData = await lResponse.Content.ReadAsStringAsync();
									if (!string.IsNullOrEmpty(lData))
									{
										lResult = JsonConvert.DeserializeObject<bool>(lData);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{ }
			if (!lResult)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			else
			{
				ClearError();
				PushSettings.Value = NewValue;
			}

			return lResult;
		}

		/// <summary>
		/// Runs a server-side tacho check and returns the string from the JSON reply. Params is
		/// appended as given, so the caller must supply any escaping.
		/// </summary>
		public async Task<string> TachoCheck(string Params)
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData = null;
			string lUrl;
			string lResult = null;

			try
			{
				if (mLogin != null)
				{
					lUrl = "api/MobileApp/TachoCheck?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&search=" + Params;
					LogCall(lUrl, false);

					lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));
				}
				if (lResponse != null)
				{
					if (lResponse.IsSuccessStatusCode)
					{
						if (mLogin != null)
						{
							lData = await lResponse.Content.ReadAsStringAsync();
							lResult = JsonConvert.DeserializeObject<string>(lData);
						}
					}
				}
			}
			catch (Exception Ex)
			{ }
			if (lResult == null)
			{
				if (mLogin == null)
				{
					ErrorHandler("Failed to communicate with the server.  Make sure you have an internet connection and try again");
				}
				else
				{
					ErrorHandler(mLogin.FailToComText);
				}
			}
			else
			{
				ClearError();
			}

			return lResult;
		}

		/// <summary>
		/// Toggles the start alert of the selected device. Disabled asks the server for Set=true
		/// and becomes Enabled on success, Enabled sends false and becomes Disabled, and Triggered
		/// sends true but stays Triggered. Any other state sends false and is left as it is. It
		/// returns the reply model, or null on failure, without calling ErrorHandler.
		/// </summary>
		public async Task<AlertMessageModel> SetAlert()
		{
			HttpClient lRequest = PrepareRequest();
			HttpResponseMessage lResponse = null;
			string lData = null;
			string lUrl;
			AlertMessageModel lResult = null;
			CMDevice lDevice;
			bool lSet = false;

			lDevice = App.Api.SelectedDevice;
			try
			{
				if (lDevice != null)
				{
					switch (lDevice.StartAlert)
					{
						case (int)AlertState.Disabled:
							lSet = true;
							break;
						case (int)AlertState.Enabled:
							lSet = false;
							break;
						case (int)AlertState.Triggered: // send to in case ignition on now
							lSet = true;
							break;
					}
					if (mLogin != null)
					{
						lUrl = "api/MobileApp/SetStartAlert?SessionID=" + mLogin.SessionID + "&AccountID=" + mLogin.AccountID.ToString() + "&DevicedbId=" + SelectedDevice.dbID.ToString() + "&Set=" + lSet.ToString();

						LogCall(lUrl, false);

						lResponse = await lRequest.PostAsync(lUrl, new StringContent(""));
					}
					if (lResponse != null && lResponse.IsSuccessStatusCode)
					{
						lData = await lResponse.Content.ReadAsStringAsync();
						if (!string.IsNullOrEmpty(lData))
						{
							lResult = JsonConvert.DeserializeObject<AlertMessageModel>(lData);
							if (lResult != null && lResult.Success)
							{
								switch (lDevice.StartAlert)
								{
									case (int)AlertState.Disabled:
										lDevice.StartAlert = (int)AlertState.Enabled;
										break;
									case (int)AlertState.Enabled:
										lDevice.StartAlert = (int)AlertState.Disabled;
										break;
									case (int)AlertState.Triggered:
										lDevice.StartAlert = (int)AlertState.Triggered;
										break;
								}
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{ }

			return lResult;
		}

		#endregion

		#region Utilities

		/// <summary>
		/// A new client is created for every call, carrying the current base address, the timeout
		/// and a JSON Accept header. If setup throws, the error is reported and null is returned.
		/// </summary>
		private HttpClient PrepareRequest()
        {
            HttpClient lResult = null;

            try
            {
                lResult = new HttpClient();

                lResult.BaseAddress = mApiUrl;
                lResult.Timeout = mTimeout;
                lResult.DefaultRequestHeaders.Accept.Clear();
                lResult.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }
            catch (Exception Ex)
            {
                ErrorHandler(Ex.Message + " occurred during request preparation");
            }

            return lResult;

        }

        /// <summary>
        /// Speed unit label for the session: "mph" for miles and "kph" for any other set unit. It
        /// is empty when logged out or when the unit is unset.
        /// </summary>
        public string DistanceUnits
        {
            get
            {
                if (mLogin != null)
                {
                    if (mLogin.DistanceUnits != null)
                    {
                        if (mLogin.DistanceUnits == RalmeLio.DistanceUnits.Miles)
                        {
                            return "mph";
                        }
                        return "kph";
                    }
                }
                return "";
            }
        }

        public string DateTimeFormat
        {
            get
            {
                DateFormat lDate = DateFormat.GB;
                if (mLogin != null)
                {
                    // A null session date format becomes the enum's zero value, while being logged
                    // out keeps GB. Only US changes the pattern.
                    lDate = mLogin.DateFormat == null ? default(DateFormat) : (DateFormat)mLogin.DateFormat;
                }
                if (lDate == DateFormat.US)
                {
                    return "MM/dd/yyyy HH:mm:ss";
                }
                return "dd/MM/yyyy HH:mm:ss";
            }
        }

        /// <summary>
        /// Raising DebugMessage with an empty string is how the UI's current error text is cleared.
        /// </summary>
        public void ClearError()
        {
            if (DebugMessage != null)
            {
                DebugMessage("");
            }
        }

        /// <summary>
        /// Writes the message to the console, raises DebugMessage, and appends a timestamped entry
        /// to the error log. For a type other than General, earlier entries of that type are
        /// removed first. Every call in this class uses the General default, so those entries
        /// accumulate until ClearErrorLog. Exceptions are swallowed, so reporting an error never
        /// throws.
        /// </summary>
        public void ErrorHandler(string Message, LogItemTypeEnum LogType = LogItemTypeEnum.General)
        {
            try
            {
				Console.Write(Message);
                if (DebugMessage != null)
                {
                    DebugMessage(Message);
                }
				if (LogType != LogItemTypeEnum.General)
				{
					mErrorLog.RemoveAll(x => x.LogType == LogType);
				}
				mErrorLog.Add(new LogModel { LoggedAt = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), Message = Message, LogType = LogType});
			}
            catch (Exception)
            { }
        }

		public void ClearErrorLog()
		{
			try
			{
				mErrorLog.Clear();
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to clear error log");
			}
		}

		public void ClearCallLog()
		{
			try
			{
				mCallLog.Clear();
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while attempting to clear call log");
			}
		}

		/// <summary>
		/// Records a call as "GET: " or "POST: " followed by the base address and the URL with
		/// passwords masked. The base address defaults to mApiUrl, and the panel calls pass their
		/// own. Non-General types keep only the newest entry of their type.
		/// </summary>
		public void LogCall(string Url, bool Get = true, string BaseAddress = null, LogItemTypeEnum LogType = LogItemTypeEnum.General)
		{
			LogModel lCall = new LogModel { LoggedAt = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), LogType = LogType};
			try
			{
				if (Get)
				{
					lCall.Message = "GET: ";
				}
				else
				{
					lCall.Message = "POST: ";
				}
				if (LogType != LogItemTypeEnum.General)
				{
					mCallLog.RemoveAll(x => x.LogType == LogType);
				}
				if (BaseAddress == null)
				{
					lCall.Message += mApiUrl?.ToString() + MaskSecrets(Url);
				}
				else
				{
					lCall.Message += BaseAddress + MaskSecrets(Url);
				}
				mCallLog.Add(lCall);
			}
			catch (Exception Ex)
			{
				ErrorHandler(Ex.Message + " occurred while logging api call");
			}
		}

		/// <summary>
		/// Replaces the value of every query parameter whose name ends in "password" (any case)
		/// with three asterisks. For example, "?OldPassword=abc&amp;NewPassword=xyz&amp;X=1"
		/// becomes "?OldPassword=***&amp;NewPassword=***&amp;X=1".
		/// </summary>
		private static string MaskSecrets(string Url)
		{
			if (string.IsNullOrEmpty(Url))
			{
				return Url;
			}
			return Regex.Replace(Url, "((?:^|[?&])[^=&?]*password=)[^&]*", "$1***", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Panel address computed once by GetPanelUrl and then reused for the rest of the object's
		/// life.
		/// </summary>
		private Uri mPanelUrl = null;

		/// <summary>
		/// Works out the web panel base address used by the report calls and caches it. It prefers
		/// the session's TrackingPanelUrl, making sure it ends in a slash; otherwise it derives an
		/// address from ApiUrl. A null mLogin throws on first use and is swallowed, so the result
		/// is null and nothing is cached.
		/// </summary>
		public async Task<System.Uri> GetPanelUrl()
		{
			Uri lResult = null;
			
			try
			{
				if (mPanelUrl == null)
				{
					if (!string.IsNullOrEmpty(mLogin.TrackingPanelUrl))
					{
						if (mLogin.TrackingPanelUrl.EndsWith("/"))
						{
							mPanelUrl = new Uri(mLogin.TrackingPanelUrl);
						}
						else
						{
							mPanelUrl = new Uri(mLogin.TrackingPanelUrl + "/");
						}
					}
					if (mPanelUrl == null)
					{
						string lPanelUrl;

						// One known hosted API domain is mapped to its panel host by swapping the
						// host text, case-sensitively in the replace, even though the check is
						// case-insensitive.
						if (ApiUrl.ToLower().Contains("api.tracker.example"))
						{
							lPanelUrl = ApiUrl.Replace("api.tracker.example", "login.tracker.example/tracking");
						}
						else 
						{
							// Otherwise the last path segment is dropped and "tracking/" is added;
							// for example, ".../app/api/" becomes ".../app/tracking/".
							lPanelUrl = ApiUrl.Substring(0, ApiUrl.TrimEnd("/".ToCharArray()).LastIndexOf("/")) + "/tracking/";
						}
						if (!lPanelUrl.EndsWith("/"))
						{
							lPanelUrl = lPanelUrl + "/";
						}
						mPanelUrl = new Uri(lPanelUrl);
					}
					lResult = mPanelUrl;
				}
				else
				{
					lResult = mPanelUrl;
				}
			}
			catch (Exception Ex)
			{
			}

			return lResult;
		}

		/// <summary>
		/// Fetches the report types from the panel with a plain client, so none of PrepareRequest's
		/// timeout or Accept settings apply. The session GUID identifies the user, and any failure
		/// returns null silently.
		/// </summary>
		public async Task<List<ReportModel>> GetReports()
		{
			HttpClient lRequest = new HttpClient();
			List<ReportModel> lResult = null;
			HttpResponseMessage lResponse;
			string lData = null;
			string lUrl;

			try
			{
				lRequest.BaseAddress = await GetPanelUrl();
				lUrl = "GetBaseReportTypes?GUID=" + App.Api.CurrentLogin.mSessionGUID + "&ismobile=true";
				LogCall(lUrl, true, lRequest.BaseAddress.ToString());

				lResponse = await lRequest.GetAsync(lUrl);
				if (lResponse != null && lResponse.IsSuccessStatusCode)
				{
					lData = await lResponse.Content.ReadAsStringAsync();
				}
				if (!string.IsNullOrEmpty(lData))
				{
					lResult = JsonConvert.DeserializeObject<List<ReportModel>>(lData);
				}
			}
			catch (Exception)
			{ }

			return lResult;
		}

		/// <summary>
		/// Posts the serialized report request to the panel as a plain StringContent with no JSON
		/// media type set. It returns the parsed result, which GetReport then uses, or null on any
		/// failure.
		/// </summary>
		public async Task<ReportResult> GetReportRequest(ReportRequest Request)
		{
			HttpClient lRequest = new HttpClient();
			ReportResult lResult = null;
			HttpResponseMessage lResponse;
			string lContent;
			string lUrl;

			try
			{
				lContent = JsonConvert.SerializeObject(Request);
				lRequest.BaseAddress = await GetPanelUrl();
				lUrl = "GetReport";
				LogCall(lUrl, false, lRequest.BaseAddress.ToString());
				lResponse = await lRequest.PostAsync(lUrl, new StringContent(lContent));
				if (lResponse != null && lResponse.IsSuccessStatusCode)
				{
					lContent = await lResponse.Content.ReadAsStringAsync();
					if (!string.IsNullOrEmpty(lContent))
					{
						lResult = JsonConvert.DeserializeObject<ReportResult>(lContent);
					}
				}
			}
			catch (Exception Ex)
			{ }

			return lResult;
		}

		/// <summary>
		/// Downloads the finished report's bytes. It does so only when the request succeeded and
		/// produced a report GUID; otherwise, or on any failure, it returns null.
		/// </summary>
		public async Task<byte[]> GetReport(ReportResult Report)
		{
			HttpClient lRequest = new HttpClient();
			byte[] lResult = null;
			HttpResponseMessage lResponse;
			string lUrl;

			try
			{
				if (Report != null && Report.Success && !string.IsNullOrEmpty(Report.ReportGUID))
				{
					lRequest.BaseAddress = await GetPanelUrl();
					lUrl = "Report?ReportGuid=" + Report.ReportGUID + "&Download=False&GUID=" + mLogin.mSessionGUID;
					LogCall(lUrl, true, lRequest.BaseAddress.ToString());

					lResponse = await lRequest.GetAsync(lUrl);
					if (lResponse != null && lResponse.IsSuccessStatusCode)
					{
						lResult = await lResponse.Content.ReadAsByteArrayAsync();
					}
				}
			}
			catch (Exception Ex)
			{ }

			return lResult;
		}
		#endregion
	}
}
