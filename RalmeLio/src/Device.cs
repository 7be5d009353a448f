/*
 * Holds one tracked device's live state for data binding, built on MVVM Light's ViewModelBase.
 * Most properties with backing fields raise PropertyChanged only when the value actually changes.
 * Plain auto-properties such as MotionStatus, Odometer or the credit counts never notify, so a
 * binding to them shows only the value present when it was bound. A few setters derive display
 * text as they store. SpeedKPH formats the speed in the unit named by App.Api.DistanceUnits, and
 * Heading picks a compass label; each then raises change for both the raw name and the text name.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using Xamarin.Forms;


namespace RalmeLio
{
    /// <summary>
    /// Observable device state for binding. Inside namespace RalmeLio this name takes precedence
    /// over Xamarin.Forms.Device, so that type must be fully qualified here.
    /// </summary>
    public class Device : ViewModelBase
    {
        public int dbID { get; set; }

        public string UID { get; set; }

        public int Language { get; set; }

        /// <summary>
        /// Recomputes mSpeedStr on every set, reading App.Api.DistanceUnits at that moment. With
        /// "kph", 100 gives "100kph"; otherwise 100 × 0.621371192 = 62.14, rounded to "62mph".
        /// Changing units later does not refresh the text until speed is set again. This setter has
        /// no equality check and always notifies.
        /// </summary>
        public int SpeedKPH { get { return mSpeedKPH; } set { mSpeedKPH = value; if (App.Api.DistanceUnits == "kph") mSpeedStr = mSpeedKPH.ToString() + "kph"; else mSpeedStr = ((int)Math.Round(this.SpeedKPH * 0.621371192)).ToString() + "mph"; RaisePropertyChanged("SpeedKPH"); RaisePropertyChanged("SpeedStr"); } }

        public string LastCommandText { get { return mLastCommandText; } set { if (mLastCommandText != value) { mLastCommandText = value; RaisePropertyChanged("LastCommandText"); } } }

        /// <summary>
        /// Maps the heading into 45-degree sectors centred on each compass point: 100 gives "E" and
        /// 200 gives "S"; 350 gives "N", and values outside 0-359 give "N/A". Writes the field
        /// directly and always notifies, with no equality check.
        /// </summary>
        public int Heading { get { return mHeading; } set { mHeading = value; if (mHeading < 0 || mHeading >= 360) mHeadingString = "N/A"; else if (mHeading < 22.5) mHeadingString = "N"; else if (mHeading < 67.5) mHeadingString = "NE"; else if (mHeading < 112.5) mHeadingString = "E"; else if (mHeading < 157.5) mHeadingString = "SE"; else if (mHeading < 202.5) mHeadingString = "S"; else if (mHeading < 247.5) mHeadingString = "SW"; else if (mHeading < 292.5) mHeadingString = "W"; else if (mHeading < 337.5) mHeadingString = "NW"; else mHeadingString = "N"; RaisePropertyChanged("Heading"); RaisePropertyChanged("HeadingStr"); RaisePropertyChanged("HeadingString"); } }
        /// <summary>
        /// Assigning this directly replaces the label derived from Heading until Heading is next
        /// set.
        /// </summary>
        public string HeadingString { get { return mHeadingString; } set { if (mHeadingString != value) { mHeadingString = value; RaisePropertyChanged("HeadingString"); } } }

        public string Name { get { return mName; } set { if (mName != value) { mName = value; RaisePropertyChanged("Name"); } } }

        public DeviceStatus Status { get { return mStatus; } set { if (mStatus != value) { mStatus = value; RaisePropertyChanged("Status"); } } }

        public Motion MotionStatus { get; set; }

        public DeviceTypes DeviceType { get; set; }

        /// <summary>
        /// Also raises StatusImageSource so that bindings on that name refresh with the colour.
        /// </summary>
        public string StatusColor { get { return mStatusColor; } set { if (mStatusColor != value) { mStatusColor = value; RaisePropertyChanged("StatusColor"); RaisePropertyChanged("StatusImageSource"); } } }

        public string StatusText { get { return mStatusText; } set { if (mStatusText != value) { mStatusText = value; RaisePropertyChanged("StatusText"); } } }

        public string DeviceTypeDesc { get; set; }

        public string Address { get { return mAddress; } set { if (mAddress != value) { mAddress = value; RaisePropertyChanged("Address"); } } }

        public bool ActiveMotionAlarm { get; set; }

        /// <summary>
        /// Raises change for four dependent names as well. Because NaN never equals itself,
        /// assigning NaN notifies on every set.
        /// </summary>
        public double BatteryLevel { get { return mBatteryLevel; } set { if (mBatteryLevel != value) { mBatteryLevel = value; RaisePropertyChanged("BatteryLevel"); RaisePropertyChanged("BatteryLevelText"); RaisePropertyChanged("BatteryIcon"); RaisePropertyChanged("BatteryIconMap"); RaisePropertyChanged("ShowBatteryIcon"); } } }

        /// <summary>
        /// Null is turned into "", so the text is never null after any set, and setting null when
        /// it already holds "" raises nothing. Before the first set, the backing field is still
        /// null.
        /// </summary>
        public string BatteryLevelText { get { return mBatteryLevelText; } set { if (value == null) value = ""; if (mBatteryLevelText != value) { mBatteryLevelText = value; RaisePropertyChanged("BatteryLevelText"); } } }

        public int GPSAccuracy { get; set; }

        public string GPSAccuracyText { get { return mGPSAccuracyText; } set { if (mGPSAccuracyText != value) { mGPSAccuracyText = value; RaisePropertyChanged("GPSAccuracyText"); } } }

        public bool FlightModeEnabled { get; set; } = false;

        public bool EcoModeEnabled { get; set; } = false;

        public bool DSTEnabled { get; set; } = false;

        public double TimeOffset { get; set; } = 0;

        public bool DevicePanicAlarm { get; set; }

        /// <summary>
        /// Starts as "", so SubscriptionExpiration is non-null before any set.
        /// </summary>
        string mSubscriptionExpiration = "";

        public int SMSCredits { get; set; }

        public int PositionCredits { get; set; }

        public SubscriptionType SubType { get; set; }

        public string SubscriptionExpiration { get { return mSubscriptionExpiration; } set { if (mSubscriptionExpiration != value) { mSubscriptionExpiration = value; RaisePropertyChanged("SubscriptionExpiration"); } } }

        double mLowBatteryLevel = 0;
        public double LowBatteryLevel { get { return mLowBatteryLevel; } set { if (mLowBatteryLevel != value) { mLowBatteryLevel = value; RaisePropertyChanged("LowBatteryLevel"); } } }

        int mMaxSpeed = 0;
        public int MaxSpeed { get { return mMaxSpeed; } set { if (mMaxSpeed != value) { mMaxSpeed = value; RaisePropertyChanged("MaxSpeed"); } } }

        public bool LowBatteryTrue { get; set; }

        public bool ArmEnable { get; set; } = false;

        public string NextWakeTime { get; set; }

        public PacketMode CurrentMode { get; set; }

        public PacketMode PendingMode { get; set; }

        public bool AdminEnabled { get; set; }

        public bool CommandsEnabled { get; set; } = false;

        public bool HistoryEnabled { get; set; } = false;

        public bool DeleteHistoryEnabled { get; set; } = false;

        public int TCPComms { get; set; }

        public int Temp { get; set; }

        public int LastCmdIDX { get; set; }

        public int LastCmdSnt { get; set; }

        public int LastCmdDel { get; set; }

        public int LastCmdAck { get; set; }

        public Double PacketTimeOffsetincDST { get; set; }

        public int Altitude { get { return mAltitude; } set { if (mAltitude != value) { mAltitude = value; RaisePropertyChanged("Altitude"); } } }

        /// <summary>
        /// Written only by the SpeedKPH setter in this class; it is protected so derived types can
        /// read it.
        /// </summary>
        protected string mSpeedStr;
        int mSpeedKPH;
        int mHeading;
        /// <summary>
        /// Written both by the Heading setter, as a derived label, and by the HeadingString setter,
        /// as a direct value.
        /// </summary>
        protected string mHeadingString;

        protected string mIconLocationList;
        protected string abw;

        protected bool mUseServerForMapIcon = false;
        string mStatusColor;
        string mName;
        DeviceStatus mStatus;
        double mBatteryLevel = 0;
        bool mOnCharge = false;
        int mAltitude = 0;

        public bool OnCharge { get { return mOnCharge; } set { if (mOnCharge != value) { mOnCharge = value; RaisePropertyChanged("OnCharge"); } } }

        public string CommandPassword { get; set; }

        public string ExpirationStatus { get { return mExpirationStatus; } set { if (mExpirationStatus != value) { mExpirationStatus = value; RaisePropertyChanged("ExpirationStatus"); } } }

        public string ExpirationDisplay { get { return mExpirationDisplay; } set { if (mExpirationDisplay != value) { mExpirationDisplay = value; RaisePropertyChanged("ExpirationDisplay"); } } }

        /// <summary>
        /// The comparison is by reference, so a new instance with the same contents still notifies.
        /// Changing members of the current instance raises nothing here.
        /// </summary>
        public AlertContacts AlertContacts { get { return mAlertContacts; } set { if (mAlertContacts != value) { mAlertContacts = value; RaisePropertyChanged("AlertContacts"); } } }

        public bool FencesEnabled { get; set; }

        public string Notes { get; set; }

        public bool AutoArmActive { get; set; }

        public DeviceTypes PositionSource { get; set; }

        public string DeviceDescription { get; set; }

        public int DeviceModel { get; set; }

        public int SimpleView { get; set; }

        public List<Commands> AvailableCommands { get; set; }

        public int AlertsView { get; set; }

        public int AlertsCount { get; set; }

        public string ContactPlaceHolder { get; set; }

        string mExpirationStatus;
        string mExpirationDisplay;
        string mIntervalString;
        public string IntervalString { get { return mIntervalString; } set { if (mIntervalString != value) { mIntervalString = value; RaisePropertyChanged("IntervalString"); } } }

        string mAddress;
        string mStatusText;
        string mBatteryLevelText;
        string mGPSAccuracyText;
        AlertContacts mAlertContacts;
        string mLastCommandText;

        /// <summary>
        /// A public backing property for Driver: assigning mDriver directly skips the change
        /// notification that Driver raises.
        /// </summary>
        public string mDriver { get; set; }

        public string Driver { get { return mDriver; } set { if (mDriver != value) { mDriver = value; RaisePropertyChanged("Driver"); } } }

        /// <summary>
        /// An auto-property that starts at 0 and never notifies.
        /// </summary>
        public double Odometer { get; set; } = 0;
    }
}
