using Xamarin.Forms;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>MainPage and what it opens (server address, app settings, logs), remembered logins, auto sign-in,
    /// the UID and AltLoginPage, driven from MainActivity against the server stand-in.</summary>
    public class LoginTests
    {
        const string NetworkText = "Unable to reach server. Please check your network settings.";

        static T View<T>(AppSession s, string name) where T : Element => s.Host.OnMain(() => s.Host.CurrentPage.FindByName<T>(name));

        static CacheModel Stored() => new StorageModel().LoadFromStorage().Result;

        static string Page(string screen) => screen.Substring(screen.IndexOf("== ")).Split('\n')[0];

        [Fact]
        public void EightQuickLogoTapsOpenTheServerPageWhoseOkKeepsTheAddressAndSwitchesAndCancelDoesNot()
        {
            using var s = new AppSession(login: false);
            Assert.Equal("== MainPage ==", Page(s.Run("tap imgLogo 7")));
            s.Run("wait 1");
            Assert.Equal("== ServerUrlPage ==", Page(s.Run("tap imgLogo 8")));
            s.Run("type txtCustom http://127.0.0.1:1/");
            Assert.Equal("== MainPage ==", Page(s.Run("tap Cancel")));
            Assert.Equal(s.ServerUrl, App.Api.ApiUrl);
            Assert.Equal(s.ServerUrl, Stored().ApiUrl);

            s.Run("tap imgLogo 8");
            s.Run("tap chkAppSettings");
            Assert.Contains("btnAppSettings \"App Settings\"", s.Run("tap chkQuality"));
            s.Run("type txtCustom http://127.0.0.1:1/");
            s.Run("tap OK");
            Assert.Equal("http://127.0.0.1:1/", App.Api.ApiUrl);

            s.Restart();
            Assert.Equal("http://127.0.0.1:1/", App.Api.ApiUrl);
            string screen = s.Run("tap imgLogo 8");
            Assert.Contains("chkAppSettings = on", screen);
            Assert.Contains("chkQuality = on", screen);
        }

        [Fact]
        public void ALoginStartsTrackingOnTheMapPageAndASecondPressWhileItRunsDoesNothing()
        {
            using var s = new AppSession(login: false);
            s.Run("type txtAccount demo");
            s.Run("type txtUsername demo");
            s.Run("type txtPassword demo");
            string screen = s.Run("tap Login 2");
            Assert.Equal("== MapPage ==", Page(screen));
            Assert.Contains("lvwDevices: 4 items", screen);
            Assert.Single(App.Api.CallLog, c => c.Message.Contains("MobileApp/Login?"));
        }

        [Theory]
        [InlineData("demo", "wrong", true, "Invalid login details")]
        [InlineData(null, null, true, "Invalid login details")]
        [InlineData("demo", "demo", false, NetworkText)]
        public void AFailedLoginStaysOnMainPageWithItsText(string user, string password, bool serverUp, string text)
        {
            using var s = new AppSession(login: false, serverUp: serverUp);
            string screen = user == null ? s.Run("tap Login") : s.Login(user: user, password: password);
            Assert.Equal("== MainPage ==", Page(screen));
            Assert.Contains("lblError \"" + text + "\"", screen);
        }

        [Fact]
        public void ARememberedLoginIsListedPickedIntoTheFieldsAndClearedForGood()
        {
            using var s = new AppSession(login: false);
            s.Login(remember: true);
            s.Run("tap Settings");
            Assert.Contains("lvwLogins: 1 items", s.Run("tap \"Log out\""));
            s.Run("pick lvwLogins 0");
            Assert.Equal("demo", View<Entry>(s, "txtAccount").Text);
            Assert.Equal("demo", View<Entry>(s, "txtUsername").Text);
            Assert.Equal("demo", View<Entry>(s, "txtPassword").Text);
            s.Run("tap imgLogo 8");
            s.Run("tap chkAppSettings");
            s.Run("tap Cancel");

            Assert.Contains("lvwLogins: 0 items", s.Run("tap Clear"));
            Assert.True(Stored().AppSettings);
            string screen = s.Restart();
            Assert.Equal("== MainPage ==", Page(screen));
            Assert.Contains("lvwLogins: 0 items", screen);
        }

        [Fact]
        public void OnlyARememberedLoginSignsInAtTheNextStartAndNotAfterLogout()
        {
            using var s = new AppSession(login: false);
            s.Login();
            Assert.Equal("== MainPage ==", Page(s.Restart()));
            s.Login(remember: true);
            Assert.Equal("== MapPage ==", Page(s.Restart()));
            s.Run("tap Settings");
            s.Run("tap \"Log out\"");
            Assert.Equal("== MainPage ==", Page(s.Run("wait 1")));
        }

        [Fact]
        public void TheUIDIsMadeOnceShownAndKept()
        {
            using var s = new AppSession(login: false);
            string uid = Stored().UID;
            Assert.Matches("^[0-9a-f]{32}$", uid);
            Assert.Contains("lblUID \"UID -" + uid + "\"", s.Screen);
            Assert.Contains("lblUID \"UID -" + uid + "\"", s.Restart());
        }

        [Fact]
        public void TheAppSettingsTimeoutIsKeptAndAppliedAtTheNextStart()
        {
            using var s = new AppSession(login: false);
            s.Run("tap imgLogo 8");
            s.Run("tap chkAppSettings");
            Assert.Contains("txtTimeout = \"10\"", s.Run("tap btnAppSettings"));
            s.Run("type txtTimeout 25");
            Assert.Equal("== ServerUrlPage ==", Page(s.Run("tap OK")));
            Assert.Equal(25, App.Api.ApiTimeout);
            Assert.Equal(25, Stored().Timeout);
            s.Restart();
            Assert.Equal(25, App.Api.ApiTimeout);
        }

        [Fact]
        public void TheLogsListTheCallsWithPasswordsMaskedAndTheErrorsAndClearEmptiesThem()
        {
            using var s = new AppSession(login: false);
            s.Login(password: "wrong");
            s.Run("tap imgLogo 8");
            s.Run("tap chkAppSettings");
            s.Run("tap btnAppSettings");
            string screen = s.Run("tap \"Call log\"");
            Assert.Contains("AccountPassword=***&", screen);
            Assert.DoesNotContain("wrong", screen);
            Assert.Contains("lvwLog: 0 items", s.Run("tap Clear"));
            Assert.Empty(App.Api.CallLog);
            s.Run("tap Back");
            Assert.Contains("Invalid account name, user name or password.", s.Run("tap \"Error log\""));
            Assert.Contains("lvwLog: 0 items", s.Run("tap Clear"));
        }

        [Fact]
        public void AppSaveAndLoadKeepTextByNameAndClearStorageForgetsTheCache()
        {
            using var s = new AppSession(login: false);
            App.Save("Setting1", "one");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => App.Load("Setting1") == "one", 2000));
            App.Save("Setting1", "two");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => App.Load("Setting1") == "two", 2000));
            Assert.Null(App.Load("Missing"));
            Assert.True(App.Api.Storage.ClearStorage().Result);
            Assert.Null(Stored().UID);
        }

        [Fact]
        public void AltLoginPageHidesTheAccountShowsTheUIDAndLogsInFromASavedLoginOnly()
        {
            using var s = new AppSession(login: false);
            s.Login(remember: true);
            s.Host.OnMain(() => Application.Current.MainPage = new AltLoginPage());
            string screen = s.Run("screen");
            Assert.Contains("lblUID \"" + NameUIDConverter.Convert(Stored().UID).ToUpper() + "\"", screen);
            Assert.DoesNotContain("txtAccount", screen);
            Assert.Contains("lvwLogins: 1 items", screen);

            s.Run("type txtUsername demo");
            s.Run("type txtPassword wrong");
            Assert.Contains("lblError \"Invalid login details\"", s.Run("tap Login"));
            s.Run("pick lvwLogins 0");
            Assert.Equal("== MapPage ==", Page(s.Run("tap Login")));
        }
    }
}
