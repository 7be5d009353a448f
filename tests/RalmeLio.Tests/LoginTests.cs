/*
 * Drives the login flow through an AppSession and checks three things: the screen text returned by
 * s.Run or s.Login, the live values on App.Api, and the cache reloaded from storage by Stored.
 * Storage writes and server answers can land after a command returns. So the tests wait with
 * Until, which re-reads the screen in short waits, or with Becomes, which spins on a condition,
 * before they assert on anything stored. Each test disposes its session with using, and several
 * call s.Restart to check what survives a fresh start.
 */
using Xamarin.Forms;
using Xunit;

namespace RalmeLio.Tests
{
    /// <summary>MainPage and what it opens (server address, app settings, logs), remembered logins, auto sign-in,
    /// the UID and AltLoginPage, driven from MainActivity against the server stand-in.</summary>
    public class LoginTests
    {
        /// <summary>
        /// It must be a compile-time constant because an InlineData attribute uses it as well as an
        /// assertion. It is the error text expected when the session starts with its server down.
        /// </summary>
        const string NetworkText = "Unable to reach server. Please check your network settings.";

        /// <summary>
        /// Looks up a named element on whatever page the host shows at the moment of the call,
        /// through s.Host.OnMain.
        /// </summary>
        static T View<T>(AppSession s, string name) where T : Element => s.Host.OnMain(() => s.Host.CurrentPage.FindByName<T>(name));

        /// <summary>
        /// Each call builds a new StorageModel and loads afresh, so the result holds only what the
        /// app has already written. Blocking on Result lets these synchronous tests wait for the
        /// load.
        /// </summary>
        static CacheModel Stored() => new StorageModel().LoadFromStorage().Result;

        /// <summary>
        /// Returns the line starting at the first "== " marker. For example, a screen "...\n==
        /// MainPage ==\nlblUID ..." gives "== MainPage ==". A screen with no marker makes IndexOf
        /// return -1 and Substring throw.
        /// </summary>
        static string PageHeading(string screen) => screen.Substring(screen.IndexOf("== ")).Split('\n')[0];

        /// <summary>The host goes quiet between an await on storage and the next step under load, so steps that
        /// read or write the stored cache are waited for: the screen until it holds the text.</summary>
        static string Until(AppSession s, string screen, string text)
        {
            // Makes at most 40 extra waits of 0.25 s, about 10 s in all. If the text never shows,
            // the last screen is returned and the caller's assertion fails on it, not this loop.
            for (int i = 0; i < 40 && !screen.Contains(text); i++)
                screen = s.Run("wait 0.25");
            return screen;
        }

        static string Login(AppSession s, bool remember = false) => Until(s, s.Login(remember: remember), "== MapPage ==");

        /// <summary>
        /// Eight logo taps open the server page. The wait ends once txtCustom shows text beginning
        /// with http.
        /// </summary>
        static string OpenServerPage(AppSession s) => Until(s, s.Run("tap imgLogo 8"), "txtCustom = \"http");

        /// <summary>
        /// Spins for up to 10000 ms and fails only if the condition is still false by then.
        /// </summary>
        static void Becomes(System.Func<bool> condition) => Assert.True(System.Threading.SpinWait.SpinUntil(condition, 10000));

        [Fact]
        public void EightQuickLogoTapsOpenTheServerPageWhoseOkKeepsTheAddressAndSwitchesAndCancelDoesNot()
        {
            using var s = new AppSession(login: false);
            // Seven taps must leave MainPage showing. The one-second wait separates them from the
            // eight quick taps in OpenServerPage.
            Assert.Equal("== MainPage ==", PageHeading(s.Run("tap imgLogo 7")));
            s.Run("wait 1");
            Assert.Equal("== ServerUrlPage ==", PageHeading(OpenServerPage(s)));
            s.Run("type txtCustom http://127.0.0.1:1/");
            // Cancel after typing must leave both the live App.Api.ApiUrl and the stored ApiUrl at
            // the session's ServerUrl.
            Assert.Equal("== MainPage ==", PageHeading(s.Run("tap Cancel")));
            Assert.Equal(s.ServerUrl, App.Api.ApiUrl);
            Assert.Equal(s.ServerUrl, Stored().ApiUrl);

            OpenServerPage(s);
            // Both checkboxes ticked here must be stored along with the address on OK, as the
            // checks after the restart show.
            s.Run("tap chkAppSettings");
            Assert.Contains("btnAppSettings \"App Settings\"", s.Run("tap chkQuality"));
            s.Run("type txtCustom http://127.0.0.1:1/");
            s.Run("tap OK");
            // Polled because the stored write and the switch of App.Api can land after OK returns.
            Becomes(() => Stored().ApiUrl == "http://127.0.0.1:1/" && App.Api.ApiUrl == "http://127.0.0.1:1/");

            // After the restart, the address, App Settings and chkQuality must all come back from
            // storage.
            s.Restart();
            string screen = OpenServerPage(s);
            Assert.Equal("http://127.0.0.1:1/", App.Api.ApiUrl);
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
            // Two quick taps on Login, then a wait for the device list to fill. Exactly one login
            // request in the call log shows the second tap sent nothing.
            string screen = Until(s, s.Run("tap Login 2"), "lvwDevices: 4 items");
            Assert.Equal("== MapPage ==", PageHeading(screen));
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
            // The null row taps Login with empty fields instead of calling s.Login. The
            // server-down row expects NetworkText rather than the credentials message.
            string screen = Until(s, user == null ? s.Run("tap Login") : s.Login(user: user, password: password), "lblError");
            Assert.Equal("== MainPage ==", PageHeading(screen));
            Assert.Contains("lblError \"" + text + "\"", screen);
        }

        [Fact]
        public void ARememberedLoginIsListedPickedIntoTheFieldsAndClearedForGood()
        {
            using var s = new AppSession(login: false);
            // remember: true stores the login, so logging out from Settings must list it once on
            // MainPage.
            Login(s, remember: true);
            s.Run("tap Settings");
            Until(s, s.Run("tap \"Log out\""), "lvwLogins: 1 items");
            // Picking the stored row must fill all three fields from it.
            s.Run("pick lvwLogins 0");
            Assert.Equal("demo", View<Entry>(s, "txtAccount").Text);
            Assert.Equal("demo", View<Entry>(s, "txtUsername").Text);
            Assert.Equal("demo", View<Entry>(s, "txtPassword").Text);
            OpenServerPage(s);
            // Ticks App Settings and waits until it is stored, so the check after Clear can show
            // that Clear forgets the logins but keeps this flag.
            s.Run("tap chkAppSettings");
            Becomes(() => Stored().AppSettings);
            s.Run("tap Cancel");

            Assert.Contains("lvwLogins: 0 items", s.Run("tap Clear"));
            Becomes(() => Stored().Logins.Count == 0);
            Assert.True(Stored().AppSettings);
            s.Restart();
            string screen = s.Run("wait 1");
            Assert.Equal("== MainPage ==", PageHeading(screen));
            Assert.Contains("lvwLogins: 0 items", screen);
        }

        [Fact]
        public void OnlyARememberedLoginSignsInAtTheNextStartAndNotAfterLogout()
        {
            using var s = new AppSession(login: false);
            // A plain login followed by a restart must land on MainPage. Only the remembered login
            // in the next step signs in by itself.
            Login(s);
            s.Restart();
            Assert.Equal("== MainPage ==", PageHeading(s.Run("wait 1")));
            Login(s, remember: true);
            Assert.Equal("== MapPage ==", PageHeading(Until(s, s.Restart(), "== MapPage ==")));
            s.Run("tap Settings");
            s.Run("tap \"Log out\"");
            // After Log out, one second must pass with the app still on MainPage and no automatic
            // sign-in.
            Assert.Equal("== MainPage ==", PageHeading(s.Run("wait 1")));
        }

        [Fact]
        public void TheUIDIsMadeOnceShownAndKept()
        {
            using var s = new AppSession(login: false);
            // The UID already stored in the fresh session must be 32 lowercase hex characters. It
            // must also be shown in lblUID and be unchanged after the restart.
            string uid = Stored().UID;
            Assert.Matches("^[0-9a-f]{32}$", uid);
            Assert.Contains("lblUID \"UID -" + uid + "\"", s.Screen);
            Assert.Contains("lblUID \"UID -" + uid + "\"", s.Restart());
        }

        [Fact]
        public void TheAppSettingsTimeoutIsKeptAndAppliedAtTheNextStart()
        {
            using var s = new AppSession(login: false);
            OpenServerPage(s);
            s.Run("tap chkAppSettings");
            // The field is expected to start at 10. The wait matches any value beginning with 1,
            // so the exact check can fail with the screen in hand.
            Assert.Contains("txtTimeout = \"10\"", Until(s, s.Run("tap btnAppSettings"), "txtTimeout = \"1"));
            s.Run("type txtTimeout 25");
            // OK returns to ServerUrlPage, and by then the live ApiTimeout and the stored Timeout
            // must both be 25.
            Assert.Equal("== ServerUrlPage ==", PageHeading(Until(s, s.Run("tap OK"), "== ServerUrlPage ==")));
            Assert.Equal(25, App.Api.ApiTimeout);
            Assert.Equal(25, Stored().Timeout);
            s.Restart();
            // Polled, since the restarted app may apply the stored timeout after Restart returns.
            Becomes(() => App.Api.ApiTimeout == 25);
        }

        [Fact]
        public void TheLogsListTheCallsWithPasswordsMaskedAndTheErrorsAndClearEmptiesThem()
        {
            using var s = new AppSession(login: false);
            // A login with the password "wrong" leaves one logged call and one server error for
            // the log pages to show.
            Until(s, s.Login(password: "wrong"), "lblError");
            OpenServerPage(s);
            s.Run("tap chkAppSettings");
            s.Run("tap btnAppSettings");
            string screen = s.Run("tap \"Call log\"");
            // The call log must show the password parameter as *** and the typed password nowhere
            // on the screen.
            Assert.Contains("AccountPassword=***&", screen);
            Assert.DoesNotContain("wrong", screen);
            // Clear must empty both the shown list and App.Api.CallLog.
            Assert.Contains("lvwLog: 0 items", s.Run("tap Clear"));
            Assert.Empty(App.Api.CallLog);
            s.Run("tap Back");
            // The error log holds the server's longer message, while lblError showed the app's own
            // shorter text.
            Assert.Contains("Invalid account name, user name or password.", s.Run("tap \"Error log\""));
            Assert.Contains("lvwLog: 0 items", s.Run("tap Clear"));
        }

        [Fact]
        public void AppSaveAndLoadKeepTextByNameAndClearStorageForgetsTheCache()
        {
            using var s = new AppSession(login: false);
            // Each Save is checked by polling Load for up to 2 s. Saving "two" over "one" checks
            // that the same name is overwritten.
            App.Save("Setting1", "one");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => App.Load("Setting1") == "one", 2000));
            App.Save("Setting1", "two");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => App.Load("Setting1") == "two", 2000));
            Assert.Null(App.Load("Missing"));
            // ClearStorage must report true, and the cache reloaded afterwards has no UID.
            Assert.True(App.Api.Storage.ClearStorage().Result);
            Assert.Null(Stored().UID);
        }

        [Fact]
        public void AltLoginPageHidesTheAccountShowsTheUIDAndLogsInFromASavedLoginOnly()
        {
            using var s = new AppSession(login: false);
            Login(s, remember: true);
            // AltLoginPage is shown by setting MainPage directly. It relies on the remembered
            // login above to list one row.
            s.Host.OnMain(() => Application.Current.MainPage = new AltLoginPage());
            string screen = Until(s, s.Run("screen"), "lvwLogins: 1 items");
            // The expected label text is the stored UID passed through NameUIDConverter.Convert
            // and upper-cased.
            Assert.Contains("lblUID \"" + NameUIDConverter.Convert(Stored().UID).ToUpper() + "\"", screen);
            Assert.DoesNotContain("txtAccount", screen);
            Assert.Contains("lvwLogins: 1 items", screen);

            s.Run("type txtUsername demo");
            s.Run("type txtPassword wrong");
            // Typed credentials with a wrong password fail. Picking the saved row then logs in and
            // reaches MapPage.
            Assert.Contains("lblError \"Invalid login details\"", Until(s, s.Run("tap Login"), "lblError"));
            s.Run("pick lvwLogins 0");
            Assert.Equal("== MapPage ==", PageHeading(Until(s, s.Run("tap Login"), "== MapPage ==")));
        }
    }
}
