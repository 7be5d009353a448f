/*
 * Runs the login screen. On load it restores saved logins, the API address and the timeout from
 * storage. It logs in again straight away when App.Api reports a session and auto login is not
 * suspended. A login that succeeds and also starts tracking replaces the application's main page
 * with MapPage. Any other outcome shows an error and the login form. Rapid taps on the logo open a
 * page for changing the server address, which is then written into the stored cache.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;

namespace RalmeLio
{
    public partial class MainPage : ContentPage
    {
        #region Private Members
        private MapPage mMapPage;
        /// <summary>
        /// Time of the last logo tap. It starts at construction, so a tap within 500 ms of creation
        /// already counts as quick.
        /// </summary>
        DateTime mTappedAt = DateTime.Now;
        /// <summary>
        /// Quick-tap counter for the logo. It is also reset before an auto login.
        /// </summary>
        private Int32 mCount = 0;
        /// <summary>
        /// Stored settings and logins. When storage returns no cache, LoadPage replaces it with an
        /// empty CacheModel.
        /// </summary>
        private CacheModel mCache;
        /// <summary>
        /// Set by the login button and cleared in Login's finally block, so a second press during a
        /// running login is ignored.
        /// </summary>
        private Boolean mLoginRunning = false;
        #endregion

        #region Constructor
        public MainPage(String BaseColor = null, Boolean SuspendAutoLogin = false)
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            LoadPage(SuspendAutoLogin);
        }
        #endregion

        #region Page Events
        /// <summary>
        /// Returning true swallows the hardware back button, so the login page cannot be left that
        /// way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// The constructor starts this without waiting, so the page can show before storage has
        /// loaded. Errors go to lblError and to an alert.
        /// </summary>
        private async void LoadPage(Boolean SuspendAutoLogin)
        {
            TapGestureRecognizer lGestureRecognizer;
            Boolean lLoggedIn;
            try
            {
                lGestureRecognizer = new TapGestureRecognizer();
                lGestureRecognizer.Tapped += LTap_Tapped;
                imgLogo.GestureRecognizers.Add(lGestureRecognizer);
				lblUID.Text = "UID -" + App.Api.Device.UniqueIdentifier;

				mCache = await App.Api.Storage.LoadFromStorage();

                // Show Previous accounts                
                if (mCache != null)
                {
                    lvwLogins.ItemsSource = mCache.Logins;
                    if (mCache.ApiUrl != null)
                    {
                        // The value is read back from App.Api, so the cache holds whatever that
                        // property keeps.
                        App.Api.ApiUrl = mCache.ApiUrl;
                        mCache.ApiUrl = App.Api.ApiUrl;
                    }
                    // A stored timeout of zero or less leaves the current ApiTimeout in place.
                    if (mCache.Timeout > 0) { App.Api.ApiTimeout = mCache.Timeout; }
                }
                else
                {
                    mCache = new CacheModel();
                }
                // Logged in already, then auto login again
                lLoggedIn = App.Api.LoggedIn;
                if ((lLoggedIn) && (!SuspendAutoLogin))
                {
                    mCount = 0;
                    // Takes the same path as the login button, so success moves to MapPage and
                    // failure reveals the login form.
                    await Login(null, null, null);
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;
                await DisplayAlert("Error on startup", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Hashes the text of a new GUID with MD5 and writes each of the 16 hash bytes as two
        /// lowercase hex digits, giving 32 characters. If anything throws, whatever was built so
        /// far is returned.
        /// </summary>
        public static String GenerateUID()
        {
            String lGuid;
            String lUID = "";
            try
            {
                lGuid = Guid.NewGuid().ToString();
                MD5 lMd5 = MD5.Create();
                byte[] buff = Encoding.ASCII.GetBytes(lGuid);
                buff = lMd5.ComputeHash(buff);
                for (int x = 0; x < buff.Length; x++)
                    lUID = lUID + buff[x].ToString("x2");
            }
            catch { }
            return lUID;
        }
        #endregion

        #region Secret Keystroke 
        /// <summary>
        /// Eight taps, each within 500 ms of the previous one, open the server address page. The
        /// first tap sets the count to 0 and each quick tap adds one, so the page opens when the
        /// count exceeds 6.
        /// </summary>
        private void LTap_Tapped(object sender, EventArgs e)
        {
            DateTime lNow;
            ServerUrlPage lPage;
            try
            {
                lNow = DateTime.Now;
                if (lNow.Subtract(mTappedAt).TotalMilliseconds>500)
                {
                    mCount = 0;
                } else
                {
                    mCount += 1;
                }
                if (mCount>6)
                {
                    // Reset before opening, so the next series of taps starts counting over.
                    mCount = 0;
                    lPage = new ServerUrlPage();
                    lPage.OK += LPage_OK;                    
                    Application.Current.MainPage.Navigation.PushModalAsync(lPage);
                }
                // Stored after the count check, so each tap is measured against the one before it.
                mTappedAt = lNow;
            } catch (Exception ex)
            {

            }
        }

        private async void LPage_OK(object sender, EventArgs e)
        {
            String lUrl;

            // The sender is the ServerUrlPage that raised OK, and its address is read before the
            // try.
            lUrl = ((ServerUrlPage)sender).ServerUrl;
            try
            {
                // Reloads from storage so that only the address changes in what is saved.
                mCache = await App.Api.Storage.LoadFromStorage();
                App.Api.ApiUrl = lUrl;
                mCache.ApiUrl = lUrl;
                await App.Api.Storage.SaveToStorage(mCache);
            } catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies the popup's text as the new API address and saves it into the current cache
        /// without reloading that cache first.
        /// </summary>
        private async void Popup_PopupClosed(object sender, EntryPopupClosedArgs e)
        {
            try
            {
                App.Api.ApiUrl = e.Text;
                mCache.ApiUrl = e.Text;
                await App.Api.Storage.SaveToStorage(mCache);
            } catch (Exception ex)
            {

            }
        }
        #endregion

        #region Login Stuff
        private async void CMBlack_Clicked(object sender, EventArgs e)
        {
            // Prevents overlapping logins. Login clears the flag when it finishes, even after an
            // error.
            if (!mLoginRunning)
            {
                mLoginRunning = true;
                await Login(txtAccount.Text, txtUsername.Text, txtPassword.Text, chkLogin.IsToggled);
            }
        }

        private async Task Login(String Account, String Username, String Password, Boolean RememberMe = false, Boolean AutoLogin = false)
        {
            try
            {
                Loading.IsVisible = true;
                Loading.IsRunning = true;
                lblError.IsVisible = false;
                LoginResult lResult = await App.Api.Login(Account, Username, Password, RememberMe, AutoLogin);
                switch (lResult)
                {
                    case LoginResult.Success:
						// The map page replaces the main page only if tracking starts. Otherwise
						// the spinner stops and the form stays as it was, with no error shown.
						Boolean started = await App.Api.StartTracking();
						if (started)
						{
							mMapPage = new MapPage();
							Application.Current.MainPage = mMapPage;
						}
                        break;
                    default:
                        // Only a network failure gets its own message. Every other result that is
                        // not a success is reported as invalid login details.
                        if (lResult == LoginResult.Network)
                        {
                            lblError.Text = "Unable to reach server. Please check your network settings.";
                        }
                        else
                        {
                            lblError.Text = "Invalid login details";
                        }
                        // Fixes the second grid row at 400 units before showing the login form and
                        // the error.
                        MainGrid.RowDefinitions[1].Height = new GridLength(400, GridUnitType.Absolute);
                        LoginStack.IsVisible = true;
                        lblError.IsVisible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                lblError.Text = ex.Message;               
                lblError.IsVisible = true;
            } finally
            {
                // Runs on every outcome, so the spinner stops and the login button works again.
                Loading.IsVisible = false;
                Loading.IsRunning = false;
                mLoginRunning = false;
            }
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
        }

        private void lvwLogins_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            LoginDetails lLogin = null;
            try
            {
                // Any selection that is not LoginDetails, including a cleared selection, empties
                // all three fields.
                if (lvwLogins.SelectedItem is LoginDetails) { lLogin = (LoginDetails)lvwLogins.SelectedItem; }
                if (lLogin == null)
                {
                    txtAccount.Text = "";
                    txtUsername.Text = "";
                    txtPassword.Text = "";
                } else
                {
                    txtAccount.Text = lLogin.AccountName;
                    txtUsername.Text = lLogin.Username;
                    txtPassword.Text = lLogin.Password;
                }
            } catch (Exception ex)
            {

            }
        }

        private async void Clear_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Reloads the cache first, so what other pages saved since this page loaded is kept.
                mCache = await App.Api.Storage.LoadFromStorage();
                mCache.Logins.Clear();
                // The remembered login goes too, or the next start's auto login would add it back.
                mCache.Account = null;
                await App.Api.Storage.SaveToStorage(mCache);
                // Setting null before assigning the same collection again makes the ListView
                // redraw from the cleared list.
                lvwLogins.ItemsSource = null;
                lvwLogins.ItemsSource = mCache.Logins;
            } catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
