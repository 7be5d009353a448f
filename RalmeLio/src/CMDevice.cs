/*
 * Extends Device with the values the app's list and map views bind to: position, battery and
 * accuracy display strings, and three icon images (list, status and map), each held as bytes plus
 * an ImageSource wrapper. UpdateDevice is the main entry point. It copies another CMDevice into
 * this instance and raises property-change notifications and the IconChanged, PositionChanged and
 * MotionAlarmChanged events only where values differ. Icon names are stored first and then loaded
 * from an embedded resource, from a built-in base64 string for known status icons, or by download
 * through App.Api.GetImage. Downloads run as async void methods, so their results can arrive after
 * UpdateDevice has returned.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using System.IO;
using System.Net.Http;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;
using System.Reflection;

namespace RalmeLio
{
    /// <summary>
    /// UpdateDevice refreshes an instance in place from another CMDevice, so bindings and event
    /// subscribers on this instance stay attached across updates.
    /// </summary>
    public class CMDevice : Device
    {
        /// <summary>
        /// Each icon has raw bytes (mListImage, mStatusImage, mMapImage) and an ImageSource built
        /// from them. Each ImageSource factory reads its byte field when invoked, not when it is
        /// created, so it hands out whatever array the field holds at that moment.
        /// </summary>
        ImageSource mListImageSource;
        ImageSource mStatusImageSource;
        ImageSource mMapImageSource;
        byte[] mListImage;
        /// <summary>
        /// Base names of the list and map icons, used to find the embedded resource.
        /// IconLocationListBase and IconLocationMapBase write them without raising any
        /// notification.
        /// </summary>
        string mListImageName;
        string mMapImageName;
        byte[] mMapImage;
        byte[] mStatusImage;
        /// <summary>
        /// StatusIcon is passed as the download URL, which is used only when StatusIconBase names
        /// none of the built-in status icons.
        /// </summary>
        string mStatusIcon;
        string mStatusIconBase;

        string mIconLocationMap;
        PositionTypes mPositionType;
        int mAccuracy;
        /// <summary>
        /// Rebuilt on every read of AccuracyStr, so the stored value is just the last string
        /// produced.
        /// </summary>
        protected string mAccuracyStr;
        bool mMotionAlarmEnabled = false;
        /// <summary>
        /// This is a public delegate field rather than an event. UpdateDevice invokes it at the end
        /// of every update, whether or not AuxDataInfo changed.
        /// </summary>
        public PositionChangedHandler AuxDataChanged;

        public event IconChangedHandler IconChanged;
        /// <summary>
        /// Raised by Move, LatLonText and PositionAccuracy, so a single UpdateDevice call can raise
        /// it up to three times.
        /// </summary>
        public event PositionChangedHandler PositionChanged;
        /// <summary>
        /// Raised by both StartAlert and MotionAlarmEnabled. Handlers receive only the device, not
        /// which of the two values changed.
        /// </summary>
        public event MotionAlarmChangedHandler MotionAlarmChanged;

        public CMDevice()
        {
            // New devices start visible, and no member of this class changes IsVisible afterwards.
            IsVisible = true;
        }

        public bool ShowTachoSerialCheck { get; set; }
        /// <summary>
        /// Backing store for StartAlert; it is itself a private auto-property.
        /// </summary>
        int mStartAlert { get; set; }
        public int StartAlert
        {
            get
            {
                return mStartAlert;
            }
            set
            {
                // Equal values are ignored, so copying an unchanged StartAlert in UpdateDevice
                // raises nothing.
                if(mStartAlert != value)
                {
                    mStartAlert = value;
                    RaisePropertyChanged("StartAlert");
                    if (MotionAlarmChanged != null)
                    {
                        MotionAlarmChanged(this);
                    }
                }
            }
        }
        public bool isCamera { get; set; }
        public double Lat { get; set; }
        public List<AuxDataModel> AuxDataInfo { get; set; }

        public bool MotionAlarmEnabled
        {
            get
            {
                return mMotionAlarmEnabled;
            }
            set
            {
                if(mMotionAlarmEnabled != value)
                {
                    mMotionAlarmEnabled = value;
                    RaisePropertyChanged("MotionAlarmEnabled");
                    if (MotionAlarmChanged != null)
                    {
                        MotionAlarmChanged(this);
                    }
                }
            }
        }

        string mLatLonText;
        /// <summary>
        /// UpdateDevice sets this to latitude and longitude with six decimals in the current
        /// culture, for example "51.500000, -0.120000". A change raises PositionChanged as well as
        /// the property notification.
        /// </summary>
        public string LatLonText {
            get
            {
                return mLatLonText;
            }
            set
            {
                if (mLatLonText != value)
                {
                    mLatLonText = value;
                    RaisePropertyChanged("LatLonText");
                    if (PositionChanged != null)
                    {
                        PositionChanged(this);
                    }
                }
            }
        }
        /// <summary>
        /// Raises PositionChanged only when either coordinate differs. Unlike most setters here, it
        /// raises no property-change notification, because Lat and Lon are plain auto-properties.
        /// </summary>
        public void Move(double Latitude, double Longitude)
        {
            if (Lat != Latitude || Lon != Longitude)
            {
                Lat = Latitude;
                Lon = Longitude;
               
                if(PositionChanged != null)
                {
                    PositionChanged(this);
                }

            }
        }
                
        public double Lon { get; set; }

        /// <summary>
        /// A change raises IconChanged and notifies ListImageSource. The image bytes are not
        /// reloaded here; UpdateIconLocationListBase does that.
        /// </summary>
        public string IconLocationList
        {
            get
            {
                return mIconLocationList; 
            }
            set
            {
                if(mIconLocationList != value)
                {
                    mIconLocationList = value;
                    if(IconChanged != null)
                    {
                        IconChanged(this);
                    }   
                    RaisePropertyChanged("IconLocationList");
                    RaisePropertyChanged("ListImageSource");
                }
            }
        }
        /// <summary>
        /// The image is chosen by StatusIconBase and StatusIcon is the fallback URL, so both must
        /// be set before this runs, as UpdateDevice does.
        /// </summary>
        void UpdateStatusIcon()
        {
            GetCustomIcon(StatusIcon);
        }
        string mLastCommTime;
        /// <summary>
        /// Raw time text from the server. A change also notifies LastCommTimeString, which formats
        /// this value.
        /// </summary>
        public string LastCommTime
        {
            get
            {
                return mLastCommTime;
            }
            set
            {
                if(mLastCommTime != value)
                {
                    mLastCommTime = value;
                    RaisePropertyChanged("LastCommTime");
                    RaisePropertyChanged("LastCommTimeString");
                }
            }
        }

        string mLastGPSFix;
        /// <summary>
        /// Raw fix time text. A change also notifies LastGPSFixTimeString, which formats this
        /// value.
        /// </summary>
        public string LastGPSFix
        {
            get
            {
                return mLastGPSFix;
            }
            set
            {
                if(mLastGPSFix != value)
                {
                    mLastGPSFix = value;
                    RaisePropertyChanged("LastGPSFix");
                    RaisePropertyChanged("LastGPSFixTimeString");
                }
            }
        }

        /// <summary>
        /// Loads the list icon from the embedded resource named ApiAccess.ResourceSource plus
        /// mListImageName. If no such resource exists, it starts a download from IconLocationList
        /// instead. That download is async void, so the check below may still see the previous
        /// bytes. The download raises its own ListImageSource notification when it finishes.
        /// </summary>
        void UpdateIconLocationListBase()
        {

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ApiAccess.ResourceSource + mListImageName))
            {
                if (stream == null)
                {
                    LoadListImageFromUrl(IconLocationList);

                }
                else
                {
                    // Reads the whole resource into a buffer sized to the stream's length.
                    mListImage = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(mListImage, 0, (int)stream.Length);
                }
            }
            
            // Skipped when no bytes exist yet, for example on a first load that had to fall back
            // to downloading.
            if (mListImage != null)
            {
                mListImageSource = ImageSource.FromStream(() => { return new MemoryStream(mListImage); });
                RaisePropertyChanged("ListImageSource");
            }

        }
        /// <summary>
        /// With UseServerForMapIcon set, the map icon is always downloaded from IconLocationMap.
        /// Otherwise the embedded resource named by mMapImageName is used, with a download as the
        /// fallback. When the flag is off, IconChanged is raised here even if a fallback download
        /// started, and LoadMapImageFromUrl raises it again once bytes arrive.
        /// </summary>
        void UpdateIconLocationMapBase()
        {
            if (UseServerForMapIcon)
            {
                LoadMapImageFromUrl(IconLocationMap);
            }
            else
            {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ApiAccess.ResourceSource + mMapImageName))
                    {
                    if (stream == null)
                    {
                        LoadMapImageFromUrl(IconLocationMap);
                    }
                    else
                    {
                        mMapImage = new byte[stream.Length];
                        stream.Position = 0;
                        stream.Read(mMapImage, 0, (int)stream.Length);
                    }
                }
                // After a fallback download has started, the bytes wrapped here may still be the
                // previous map image.
                if (mMapImage != null)
                {
                    mMapImageSource = ImageSource.FromStream(() => { return new MemoryStream(mMapImage); });
                }

                if (IconChanged != null)
                {
                    IconChanged(this);
                }
            }

        }

        public string ImageAPI { get; set; }
        /// <summary>
        /// Runs up to the await and returns to the caller; the rest finishes later. If GetImage
        /// returns null, no notification is raised.
        /// </summary>
        async void LoadListImageFromUrl(string URL)
        {
            mListImage = await App.Api.GetImage(URL);
            if (mListImage != null)
            {
                mListImageSource = ImageSource.FromStream(() => { return new MemoryStream(mListImage); });
                RaisePropertyChanged("ListImageSource");
            }

        }

        /// <summary>
        /// Same pattern for the map icon. On success it raises IconChanged rather than a property
        /// notification.
        /// </summary>
        async void LoadMapImageFromUrl(string URL)
        {
                mMapImage = await App.Api.GetImage(URL);
            if (mMapImage != null)
            {
                mMapImageSource = ImageSource.FromStream(() => { return new MemoryStream(mMapImage); });
                if (IconChanged != null)
                {
                    IconChanged(this);
                }
            }
        }

        /// <summary>
        /// Setting the base name does nothing else. UpdateDevice calls UpdateIconLocationListBase
        /// right after, so the new name is used.
        /// </summary>
        public string IconLocationListBase
        {
            get
            {
                return mListImageName;
            }

            set
            {
                try
                {
                    if (mListImageName != value)
                    {
                        mListImageName = value;
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// A change raises IconChanged and the property notification. UpdateDevice then calls
        /// UpdateIconLocationMapBase to fetch the image.
        /// </summary>
        public string IconLocationMap
        {
            get
            {
                return mIconLocationMap;
            }
            set
            {
                if(mIconLocationMap != value)
                {
                    mIconLocationMap = value;
                    if (IconChanged != null)
                    {
                        IconChanged(this);
                    }
                    RaisePropertyChanged("IconLocationMap");
                }
            }
        }

        /// <summary>
        /// UpdateDevice copies this from its UseServerIcon argument, not from the source device. It
        /// must already hold the new value when UpdateIconLocationMapBase runs, so UpdateDevice
        /// sets it earlier.
        /// </summary>
        public bool UseServerForMapIcon
        {
            get
            {
                return mUseServerForMapIcon;
            }
            set
            {
                if(mUseServerForMapIcon != value)
                {
                    mUseServerForMapIcon = value;
                    RaisePropertyChanged("UseServerForMapIcon");
                    if (IconChanged != null)
                    {
                        IconChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only access to the current icon bytes; these can be null until a load succeeds.
        /// </summary>
        public byte[] StatusImage
        {
            get
            {
                return mStatusImage;
            }
        }
        public byte[] ListImage
        {
            get
            {
                return mListImage;
            }
        }

        public byte[] MapImage
        {
            get
            {
                return mMapImage;
            }
        }
        async void LoadImageFromUrl()
        {
            try
            {
                mListImage = await App.Api.GetImage(IconLocationList);
                if (mListImage != null)
                {
                    mListImageSource = ImageSource.FromStream(() => { return new MemoryStream(mListImage); });
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The setter raises no notification and loads nothing. The reload is driven by a
        /// StatusIconBase change in UpdateDevice.
        /// </summary>
        public string StatusIcon
        {
            get
            {
                return mStatusIcon;
            }
            set
            {
                if (mStatusIcon != value)
                {
                    mStatusIcon = value;
                }
            }
        }
        public string StatusIconBase
        {
            get
            {
                return mStatusIconBase;
            }
            set
            {
                try
                {
                    if (mStatusIconBase != value)
                    {
                        mStatusIconBase = value;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Chooses the status image by StatusIconBase. The eight listed names decode built-in
        /// base64 strings held on App, and any other name downloads from IconUrl. If IconUrl is
        /// null, the earlier mStatusImage is kept and wrapped again. A download that returns null
        /// leaves the image null and raises nothing.
        /// </summary>
        async void GetCustomIcon(string IconUrl)
        {
            switch (mStatusIconBase)
            {
                case "startx.png":
                    mStatusImage = Convert.FromBase64String(App.StartXBase64);
                    break;
                case "stopx.png":
                    mStatusImage = Convert.FromBase64String(App.StopXBase64);
                    break;
                case "idle.png":
                    mStatusImage = Convert.FromBase64String(App.IdleBase64);
                    break;
                case "heartbeat.png":
                    mStatusImage = Convert.FromBase64String(App.HeartbeatBase64);
                    break;
                case "pluggedin.png":
                    mStatusImage = Convert.FromBase64String(App.PluggedInBase64);
                    break;
                case "unplugged.png":
                    mStatusImage = Convert.FromBase64String(App.PluggedInBase64);
                    break;
                case "moving.png":
                    mStatusImage = Convert.FromBase64String(App.MovingBase64);
                    break;
                case "position.png":
                    mStatusImage = Convert.FromBase64String(App.PositionBase64);
                    break;
                default:
                    if (IconUrl != null)
                    {
                        mStatusImage = await App.Api.GetImage(IconUrl);
                    }
                    break;
            }

            if (mStatusImage != null)
            {
                mStatusImageSource = ImageSource.FromStream(() => { return new MemoryStream(mStatusImage); });
                RaisePropertyChanged("StatusImageSource");
            }
        }

        public ImageSource ListImageSource
        {
            get { return mListImageSource;  }
        }
        public ImageSource StatusImageSource
        { get
            {
                return mStatusImageSource;
            }
        }

        public string IconLocationMapBase
        {
            get
            {
                return mMapImageName;
            }

            set
            {
                try
                {
                    if (mMapImageName != value)
                    {
                        mMapImageName = value;

                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns ExpirationDisplay as a colour, except when it is empty or exactly "#5CB85C",
        /// both of which give "#000000". For example, "#FF0000" is passed through unchanged.
        /// </summary>
        public string BackgroundColor
        {
            get
            {
                if(String.IsNullOrEmpty(ExpirationDisplay))
                {
                    return "#000000";
                }
                else
                {
                    if(ExpirationDisplay != "#5CB85C")
                    {
                        return ExpirationDisplay;
                    }
                    else
                    {
                        return "#000000";
                    }
                   
                }

            }
        }

        public bool IsVisible { get; set; }
        /// <summary>
        /// A BatteryLevelText containing a lowercase "v" selects the voltage icon, whatever
        /// BatteryLevel is. Otherwise levels 0 to 100 map to bands: below 20 is low, 85 and up is
        /// full, 60 up to 85 is three quarters, 40 up to 60 is half, and the rest is quarter. For
        /// example, 70 gives threequartersbattery.png, while -1 or 101 gives an empty string.
        /// </summary>
        public string BatteryIcon
        {
            get
            {
                if (!String.IsNullOrEmpty(BatteryLevelText) && BatteryLevelText.Contains("v"))
                {
                    return "batteryvoltage.png";
                }
                else if (BatteryLevel >= 0 && BatteryLevel <= 100)
                {
                    if (BatteryLevel < 20)
                    {
                        return "lowbattery.png";
                    }
                    else if (BatteryLevel >= 85)
                    {
                        return "fullbattery.png";
                    }
                    else if (BatteryLevel >= 60)
                    {
                        return "threequartersbattery.png";
                    }
                    else if (BatteryLevel >= 40)
                    {
                        return "halfbattery.png";
                    }
                    else
                    {
                        return "quarterbattery.png";
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// True whenever any battery text exists, even when BatteryIcon returns an empty name.
        /// </summary>
        public bool ShowBatteryIcon
        {
            get
            {
                return !String.IsNullOrEmpty(BatteryLevelText);
            }
        }

        /// <summary>
        /// Same bands as BatteryIcon, but the full, three-quarter, half and quarter bands return
        /// the "2" variants. The low and voltage icons are shared.
        /// </summary>
        public string BatteryIconMap
        {
            get
            {
                if (!String.IsNullOrEmpty(BatteryLevelText) && BatteryLevelText.Contains("v"))
                {
                    return "batteryvoltage.png";
                }
                else if (BatteryLevel >= 0 && BatteryLevel <= 100)
                {
                    if (BatteryLevel < 20)
                    {
                        return "lowbattery.png";
                    }
                    else if (BatteryLevel >= 85)
                    {
                        return "fullbattery2.png";
                    }
                    else if (BatteryLevel >= 60)
                    {
                        return "threequartersbattery2.png";
                    }
                    else if (BatteryLevel >= 40)
                    {
                        return "halfbattery2.png";
                    }
                    else
                    {
                        return "quarterbattery2.png";
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// A change notifies only AccuracyStr, whose prefix depends on this value.
        /// </summary>
        public PositionTypes PositionType
        {
            get
            {
                return mPositionType;
            }
            set
            {
                if (mPositionType != value)
                {
                    mPositionType = value;
                    RaisePropertyChanged("AccuracyStr");
                }
            }
        }

        /// <summary>
        /// A change raises PositionChanged as well as the AccuracyStr notification.
        /// </summary>
        public int PositionAccuracy
        {
            get
            {
                return mAccuracy;
            }
            set
            {
                if (mAccuracy != value)
                {
                    mAccuracy = value;
                    if (PositionChanged != null)
                    {
                        PositionChanged(this);
                    }
                    
                    RaisePropertyChanged("AccuracyStr");
                }
            }
        }

        /// <summary>
        /// Builds a label from a space-padded source prefix plus PositionAccuracy in metres. For
        /// example, GSM with accuracy 150 gives "     GSM 150m". GPS and any unlisted type use the
        /// four-space GPS prefix, and the leading spaces are part of the returned text.
        /// </summary>
        public string AccuracyStr
        {
            get
            {
                

                switch (PositionType)
                {
                    case PositionTypes.GPS:
                        mAccuracyStr = "    GPS ";
                        break;
                    case PositionTypes.GSM:
                        mAccuracyStr = "     GSM ";
                        break;
                    case PositionTypes.Triangulated:
                        mAccuracyStr = "     LBS ";
                        break;
                    case PositionTypes.Wifi:
                        mAccuracyStr = "     Wifi ";
                        break;
                    case PositionTypes.Bluetooth:
                        mAccuracyStr = "     BT ";
                        break;
                    case PositionTypes.HybridWiFiGSM:
                        mAccuracyStr = "     GSM/Wifi ";
                        break;
                    default:
                        mAccuracyStr = "    GPS ";
                        break;
                }

                mAccuracyStr = mAccuracyStr + PositionAccuracy.ToString() + "m";
                return mAccuracyStr;
            }
        }

        public string SpeedStr
        {
            get
            {
                return mSpeedStr;
            }
        }

        public string HeadingString
        {
            get
            {
                return mHeadingString;
            }
            set
            {
                if(mHeadingString != value)
                {
                    mHeadingString = value;
                    RaisePropertyChanged("HeadingString");
                }
            }
        }

        /// <summary>
        /// Reads true only when both ArmEnable and MotionAlarmEnabled are set. Writes are ignored
        /// while ArmEnable is false.
        /// </summary>
        public bool IsArmEnabled
        {
            get
            {
                return ArmEnable && MotionAlarmEnabled;
            }
            set
            {
                if (ArmEnable)
                {
                    MotionAlarmEnabled = value;
                }
            }
        }

        /// <summary>
        /// Expects LastCommTime in "yyyy-MM-dd HH:mm:ss" form. If parsing fails, including for a
        /// null value, DT stays DateTime.MinValue, and that value is formatted with
        /// App.Api.DateTimeFormat instead of producing an empty string.
        /// </summary>
        public string LastCommTimeString
        {
            get
            {
                DateTime DT;
                DateTime.TryParseExact(LastCommTime, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out DT);

                return DT.ToString(App.Api.DateTimeFormat);
            }
        }

        /// <summary>
        /// Same parsing and fallback as LastCommTimeString, applied to LastGPSFix.
        /// </summary>
        public string LastGPSFixTimeString
        {
            get
            {
                DateTime DT;
                DateTime.TryParseExact(LastGPSFix, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out DT);

                return DT.ToString(App.Api.DateTimeFormat);
            }
        }

        /// <summary>
        /// Copies the fields of Device into this instance through their setters, so each setter
        /// raises its own notifications only on change. ForceUpdate makes every icon and
        /// motion-alarm block run even when the values match. An exception stops the copy at that
        /// point and is reported to App.Api.ErrorHandler; assignments made before it stay applied.
        /// </summary>
        public void UpdateDevice(CMDevice Device, bool ForceUpdate, bool UseServerIcon)
        {
            try
            {
                Address = Device.Address;
                // Move runs before LatLonText, so a position change can raise PositionChanged once
                // for the coordinates and again for the text.
                Move(Device.Lat, Device.Lon);
                LatLonText = Device.Lat.ToString("N6") + ", " + Device.Lon.ToString("N6");
                LastGPSFix = Device.LastGPSFix;
                LastCommTime = Device.LastCommTime;
                StatusText = Device.StatusText;
                GPSAccuracyText = Device.GPSAccuracyText;
                BatteryLevelText = Device.BatteryLevelText;
                BatteryLevel = Device.BatteryLevel;
                GPSAccuracy = Device.GPSAccuracy;
                LastCommandText = Device.LastCommandText;
                SpeedKPH = Device.SpeedKPH;
                PositionType = Device.PositionType;
                PositionAccuracy = Device.PositionAccuracy;
                ShowTachoSerialCheck = Device.ShowTachoSerialCheck;
                Name = Device.Name;
                AlertContacts = Device.AlertContacts;
                MaxSpeed = Device.MaxSpeed;
                LowBatteryLevel = Device.LowBatteryLevel;
                IntervalString = Device.IntervalString;
                StartAlert = Device.StartAlert;
                Heading = Device.Heading;
                StatusColor = Device.StatusColor;
                DSTEnabled = Device.DSTEnabled;
                TimeOffset = Device.TimeOffset;
                SubscriptionExpiration = Device.SubscriptionExpiration;
                ExpirationDisplay = Device.ExpirationDisplay;
                OnCharge = Device.OnCharge;
                Status = Device.Status;
                Notes = Device.Notes;
                // Set before the map icon block below, because UpdateIconLocationMapBase reads it.
                UseServerForMapIcon = UseServerIcon;
                Driver = Device.Driver;
                Odometer = Device.Odometer;

                // The non-short-circuit | evaluates both sides, which here gives the same result
                // as ||. The block runs when the value differs or ForceUpdate is true.
                if (IconLocationList != Device.IconLocationList | ForceUpdate)
                {
                    IconLocationList = Device.IconLocationList;
                }
                // The base name is stored before UpdateIconLocationListBase runs, because that
                // method reads mListImageName.
                if (IconLocationListBase != Device.IconLocationListBase | ForceUpdate)
                {
                    IconLocationListBase = Device.IconLocationListBase;
                    UpdateIconLocationListBase();
                }
                // StatusIcon is set before the StatusIconBase block, so UpdateStatusIcon passes
                // the new URL. A change to StatusIcon alone triggers no reload.
                if (StatusIcon != Device.StatusIcon | ForceUpdate)
                {
                    StatusIcon = Device.StatusIcon;
                }
                if (StatusIconBase != Device.StatusIconBase | ForceUpdate)
                {
                    StatusIconBase = Device.StatusIconBase;
                    UpdateStatusIcon();
                }
                // The map base name is only stored here. It takes effect when the IconLocationMap
                // block calls UpdateIconLocationMapBase, so a base-name change with an unchanged
                // map URL loads nothing in this call unless ForceUpdate is set.
                if (IconLocationMapBase != Device.IconLocationMapBase | ForceUpdate)
                {
                    IconLocationMapBase = Device.IconLocationMapBase;
                }
                if (IconLocationMap != Device.IconLocationMap | ForceUpdate)
                {
                    IconLocationMap = Device.IconLocationMap;
                    UpdateIconLocationMapBase();
                }
                if (MotionAlarmEnabled != Device.MotionAlarmEnabled | ForceUpdate)
                {
                    MotionAlarmEnabled = Device.MotionAlarmEnabled;
                }
                // AuxDataInfo is replaced by reference every time, and AuxDataChanged is raised
                // unconditionally.
                AuxDataInfo = Device.AuxDataInfo;
                if(AuxDataChanged != null)
                {
                    AuxDataChanged(this);
                }
            }
            catch(Exception ex)
            {
                // Only the exception message is logged, tagged as a general log item.
                App.Api.ErrorHandler(ex.Message + " occurred while updating device", LogItemTypeEnum.General);
            }
        }

        public Data[] History { get; set; }
        public DayOverview[] Journeys { get; set; }

        public List<int> Groups { get; set; }


        /// <summary>
        /// Returns Name, which is also the key CMMap.SelectDevice matches devices by.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
