/*
 * Named values shared across the app for brands, position sources, message kinds, alarm states,
 * logs, login outcomes, units, languages and device state.
 */
namespace RalmeLio
{
    public enum BrandEnum { Fleet, Analytical }

    public enum PositionTypes { GPS, GSM, Triangulated, Wifi, Bluetooth, HybridWiFiGSM }

    public enum MessageType { Start, Stop, InTransit, Position, Idle, HeartBeat, HarshA, HarshB, HarshC, PluggedIn, Unplugged }

    /// <summary>
    /// The only enum here with explicit numbers, 0 to 2, so its values stay fixed if its members
    /// are reordered.
    /// </summary>
    public enum AlertState { Disabled = 0, Enabled = 1, Triggered = 2 }

    public enum FollowEnum { FollowOff, FollowOn, FollowMe }

    /// <summary>
    /// Passed to App.Api.ErrorHandler; the pages shown here all pass General.
    /// </summary>
    public enum LogItemTypeEnum { General, Devices, DeviceIcons }

    /// <summary>
    /// Chooses which log LogPage shows when it is opened from AppSettingsPage.
    /// </summary>
    public enum LogTypeEnum { ErrorLog, CallLog }

    public enum LoginResult { Invalid, Success, Network }

    public enum OSTypeEnum { iOS, Android }

    public enum DistanceUnits { Miles, Kilometres }

    public enum DateFormat { GB, US }

    public enum Language { English, French, Spanish, German }

    public enum DeviceTypes { Tracker, Phone, Camera }

    public enum DeviceStatus { Offline, Online, Expired }

    public enum PacketMode { Normal, Tracking, Sleep }

    public enum SubscriptionType { Standard, Premium }

    public enum Motion { Stationary, Moving }
}
