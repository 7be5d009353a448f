/*
 * Login screen that restores cached server settings and saved logins, then signs in and, once
 * tracking starts, replaces the app's main page with MapPage. LoadPage applies a stored API URL
 * and timeout and shows the device UID. A quick run of taps opens ServerUrlPage, whose OK writes
 * the new URL to App.Api and to storage. Handlers that write storage reload mCache first, and
 * mLoginRunning stops a second login from starting while one is awaited.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms.PlatformConfiguration;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AltLoginPage : ContentPage
  {
    MapPage mMapPage;
    int mCount;
    CacheModel mCache;
    /// <summary>
    /// Time of the last tap, starting at construction, used to measure the gap to the next one.
    /// </summary>
    DateTime mTappedAt = DateTime.Now;
    bool mLoginRunning = false;
    public AltLoginPage()
    {
      InitializeComponent();
      On<iOS>().SetUseSafeArea(true);
      LoadPage();
    }

    /// <summary>
    /// Returning true consumes the back button, so it cannot leave the login screen.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
      return true;
    }

    async void LoadPage()
    {
      try
      {
        mCache = await App.Api.Storage.LoadFromStorage();
        // Only a non-blank URL and a positive timeout override App.Api's current values; a stored
        // timeout of 0 leaves it unchanged.
        if (!string.IsNullOrWhiteSpace(mCache.ApiUrl))
        {
          App.Api.ApiUrl = mCache.ApiUrl;
        }
        if (mCache.Timeout > 0) { App.Api.ApiTimeout = mCache.Timeout; }
        // The UID always comes from the device, replacing any cached value.
        mCache.UID = App.Api.Device.UniqueIdentifier;
        if (!string.IsNullOrWhiteSpace(mCache.UID))
        {
          lblUID.Text = NameUIDConverter.Convert(mCache.UID).ToUpper();
        }
        // The login list becomes visible only when the cache holds at least one saved login.
        txtAccount.IsVisible = false;
        lvwLogins.IsVisible = false;
        if (mCache != null)
        {
          if (mCache.Logins.Count > 0)
          {
            lvwLogins.IsVisible = true;
            lvwLogins.ItemsSource = mCache.Logins;
          }
        }
        else
        {
          mCache = new CacheModel();
        }
        if(Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
        {
          loginbtn.BackgroundColor = Color.White;
        }
      }
      catch
      {
        // Any failure leaves a fresh CacheModel so later handlers have an object to write to.
        mCache = new CacheModel();
      }
    }

    /// <summary>
    /// Hashes a new GUID's ASCII text with MD5 and appends each of the 16 bytes as two lowercase
    /// hex digits, giving 32 characters; an exception returns whatever was appended before it.
    /// </summary>
    string GenerateUID()
    {
      string lGuid;
      string UID = "";
      try
      {
        lGuid = Guid.NewGuid().ToString();
        MD5 md5Hasher = MD5.Create();
        byte[] data = Encoding.ASCII.GetBytes(lGuid);
        data = md5Hasher.ComputeHash(data);

        for (int i = 0; i < data.Length; i++)
        {
          UID += data[i].ToString("x2");
        }
      }
      catch
      {

      }
      return UID;
    }

    void LTap_Tapped(object sender, EventArgs e)
    {
      try
      {
        // A gap over 500 ms resets the count, and each quicker tap adds one. Trace: the first tap
        // after a pause gives 0, seven more quick taps reach 7, and since 7 > 6 the eighth tap
        // opens the page.
        if (DateTime.Now.Subtract(mTappedAt).TotalMilliseconds > 500)
        {
          mCount = 0;
        }
        else
        {
          mCount++;
        }
        if (mCount > 6)
        {
          ServerUrlPage lPage = new ServerUrlPage();
          lPage.OK += LPage_OK;
          Application.Current.MainPage.Navigation.PushModalAsync(lPage);
        }
        // Updated after the check so each gap is measured from the previous tap.
        mTappedAt = DateTime.Now;
      }
      catch (Exception)
      {

      }
    }

    async void LPage_OK(object sender, EventArgs e)
    {
      string lUrl = ((ServerUrlPage)sender).ServerUrl;
      try
      {
        // Reloads storage before writing so the save keeps the stored logins rather than this
        // page's older copy.
        mCache = await App.Api.Storage.LoadFromStorage();
        App.Api.ApiUrl = lUrl;
        mCache.ApiUrl = lUrl;
        await App.Api.Storage.SaveToStorage(mCache);
      }
      catch (Exception)
      {

      }
    }

    async void Popup_PopupClosed(object sender, EntryPopupClosedArgs e)
    {
      try
      {
        // Unlike LPage_OK, this writes the page's current mCache without reloading it from
        // storage.
        App.Api.ApiUrl = e.Text;
        mCache.ApiUrl = e.Text;
        await App.Api.Storage.SaveToStorage(mCache);
      }
      catch (Exception)
      {

      }
    }

    async void CMBlack_Clicked(object sender, EventArgs e)
    {
      if(!mLoginRunning)
      {
        // Set before the await; Login's finally clears it, so taps made while a login is in
        // progress are ignored.
        mLoginRunning = true;
        await Login(txtAccount.Text, txtUsername.Text, txtPassword.Text, chkLogin.IsToggled);
      }
    }

    async System.Threading.Tasks.Task Login(string Account, string Username, string Password, bool RememberMe = false)
    {
      try
      {
        Loading.IsVisible = true;
        Loading.IsRunning = true;
        lblError.IsVisible = false;
        LoginResult lLogin = await App.Api.Login(Account, Username, Password, RememberMe, false);
        switch (lLogin)
        {
          case LoginResult.Success:
            // When StartTracking returns false, the page stays as it is and no error is shown.
            bool lLoggedIn = await App.Api.StartTracking();
            if (lLoggedIn)
            {
              mMapPage = new MapPage();
              Application.Current.MainPage = mMapPage;
            }
            break;
          case LoginResult.Network:
            lblError.Text = "Unable to reach server. Please check your network settings.";
            LoginStack.IsVisible = true;
            lblError.IsVisible = true;
            break;
          default:
            lblError.Text = "Invalid login details";
            LoginStack.IsVisible = true;
            lblError.IsVisible = true;
            break;
        }
      }
      catch (Exception x)
      {
        lblError.Text = x.Message;
        lblError.IsVisible = true;
      }
      finally
      {
        // Runs after success, failure or exception, hiding the spinner and allowing the next
        // login.
        Loading.IsVisible = false;
        Loading.IsRunning = false;
        mLoginRunning = false;
      }
    }

    async void ContentPage_Appearing(object sender, EventArgs e)
    {
    }

    void lvwLogins_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      LoginDetails lSelected = null;
      try
      {
        // A deselection or an item that is not LoginDetails clears all three fields.
        if(lvwLogins.SelectedItem is LoginDetails)
        {
          lSelected = (LoginDetails)lvwLogins.SelectedItem;
        }
        if(lSelected == null)
        {
          txtAccount.Text = "";
          txtUsername.Text = "";
          txtPassword.Text = "";
        }
        else
        {
          txtAccount.Text = lSelected.AccountName;
          txtUsername.Text = lSelected.Username;
          txtPassword.Text = lSelected.Password;
        }
      }
      catch(Exception )
      {

      }
    }

    async void Clear_Clicked(object sender, EventArgs e)
    {
      try
      {
        // Reloads, clears the saved logins and Account, then saves.
        mCache = await App.Api.Storage.LoadFromStorage();
        mCache.Logins.Clear();
        mCache.Account = null;
        await App.Api.Storage.SaveToStorage(mCache);
        // Setting ItemsSource to null before reassigning makes the ListView rebind to the cleared
        // list.
        lvwLogins.ItemsSource = null;
        lvwLogins.ItemsSource = mCache.Logins;
      }
      catch (Exception)
      {

      }
    }
  }
}
