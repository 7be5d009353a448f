/*
 * Defines the account data bag: session identifiers, feature switches with their defaults, display
 * preferences, the account's groups, many display-text strings, credentials and an AccountDetails
 * created on construction. Smaller companion types carry per-device edits (name, driver, optional
 * odometer) and up to three alert contacts, each with five on/off settings. None of these types
 * has behavior beyond property defaults and the AccountObj constructor.
 */
using System.Collections.Generic;

namespace RalmeLio
{
    public class AccountObj
    {
        public string SessionGUID { get; set; }
        /// <summary>
        /// SessionGUID and mSessionGUID are two independent public properties, and nothing here
        /// keeps them in step.
        /// </summary>
        public string mSessionGUID { get; set; }

        public bool ShowReplayJourneys { get; set; } = false;

        public bool ShowStartAlerts { get; set; } = false;

        public bool ShowVehicleReports { get; set; }

        public bool EnableDeviceResponseScreen { get; set; } = false;

        public bool FencesEnabled { get; set; } = true;

        public int AccountID { get; set; }

        public string SessionID { get; set; }

        /// <summary>
        /// Lang, DistanceUnits and DateFormat are nullable, so null means no value was set, rather
        /// than the enum's zero member.
        /// </summary>
        public Language? Lang { get; set; }

        public DistanceUnits? DistanceUnits { get; set; }

        public DateFormat? DateFormat { get; set; }

        public string TrackingPanelUrl { get; set; }

        public bool AdminEnabled { get; set; } = false;

        public bool ShowOtherAppUsers { get; set; } = false;

        /// <summary>
        /// Runs after the property initializers, so AdminEnabled ends up true even though its
        /// declaration initializes it to false.
        /// </summary>
        public AccountObj()
        {
            AdminEnabled = true;
        }

        public List<CMGroup> Groups { get; set; }

        public string SearchText { get; set; }

        /// <summary>
        /// None of the text properties has a default, so each stays null until something assigns
        /// it.
        /// </summary>
        public string AccountSettingsText { get; set; }
        public string LogoutText { get; set; }

        public string SettingsText { get; set; }
        public string DeviceSettingsText { get; set; }
        public string NameText { get; set; }
        public string DSTText { get; set; }
        public string LowBattTxt { get; set; }
        public string NotesTxt { get; set; }

        public string AlertCont1Text { get; set; }
        public string AlertCont2Text { get; set; }
        public string AlertCont3Text { get; set; }
        public string SaveText { get; set; }

        public string CommandHeaderText { get; set; }
        public string SendCommandText { get; set; }
        public string ContactText { get; set; }
        public string AllText { get; set; }

        public string StSpText { get; set; }
        public string UnitSpeedText { get; set; }
        public string DateFormatText { get; set; }
        public string FailToComText { get; set; }
        public string AccountSettingsSavedText { get; set; }
        public string CommandPasswordIncorrectText { get; set; }
        public string CommandSentText { get; set; }
        public string SelectCommandText { get; set; }
        public string TimeZoneNumberText { get; set; }
        public string OKText { get; set; }
        public string DevSettingsSavedText { get; set; }
        public string AutoArmNoChangeText { get; set; }
        public string ArmWaitText { get; set; }
        public string TimeOutText { get; set; }
        public string FailedSaveDevText { get; set; }
        public string FailedSaveAccText { get; set; }
        public string TimeZoneText { get; set; }
        public string LangChangeText { get; set; }
        public string OnText { get; set; }
        public string OffText { get; set; }
        public string DMYText { get; set; }
        public string MDYText { get; set; }
        public string ConfirmDisarm { get; set; }
        public string ConfirmArm { get; set; }
        public string Yes { get; set; }
        public string No { get; set; }
        public string EnterContactPlaceholder { get; set; }
        public string ChangePassword { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public string TheNewandOldMatch { get; set; }
        public string FailedToChangePassword { get; set; }
        public string PasswordChangedSuccessfully { get; set; }
        public string PasswordPlaceholder { get; set; }
        public string DriverNameText { get; set; }
        public string OdometerText { get; set; }
        public string CommConnected { get; set; }
        public string AccountName { get; set; }
        public string Username { get; set; }

        public string Password { get; set; }

        public bool UseServerIcons { get; set; }

        /// <summary>
        /// Created with the object, so Account is non-null until a caller assigns null through the
        /// setter.
        /// </summary>
        public AccountDetails Account { get; set; } = new AccountDetails();
    }

    public class AccountDetails
    {
        public bool JMDSite { get; set; }
    }

    /// <summary>
    /// Odometer is nullable, so a missing reading stays distinct from a reading of 0.
    /// </summary>
    public class DeviceSettings
    {
        public string Name { get; set; }
        public string Driver { get; set; }
        public double? Odometer { get; set; }
    }

    /// <summary>
    /// Holds three contacts, each with its own AlertContactSettings, alongside five Tex/Vis pairs;
    /// the settings objects start null until assigned.
    /// </summary>
    public class AlertContacts
    {
        public string Tex1 { get; set; }
        public string Tex2 { get; set; }
        public string Tex3 { get; set; }
        public string Tex4 { get; set; }
        public string Tex5 { get; set; }
        public bool Vis1 { get; set; }
        public bool Vis2 { get; set; }
        public bool Vis3 { get; set; }
        public bool Vis4 { get; set; }
        public bool Vis5 { get; set; }
        public string Contact1 { get; set; }
        public string Contact2 { get; set; }
        public string Contact3 { get; set; }
        public AlertContactSettings SettingsC1 { get; set; }
        public AlertContactSettings SettingsC2 { get; set; }
        public AlertContactSettings SettingsC3 { get; set; }
    }
    /// <summary>
    /// Five independent flags, each false until set.
    /// </summary>
    public class AlertContactSettings
    {
        public bool Set1 { get; set; }
        public bool Set2 { get; set; }
        public bool Set3 { get; set; }
        public bool Set4 { get; set; }
        public bool Set5 { get; set; }
    }



}
