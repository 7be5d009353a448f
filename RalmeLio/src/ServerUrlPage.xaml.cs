/*
 * A modal page for the API address and two stored switches: one that shows the app-settings
 * button, and one for minimum stream quality. The switches are read from the storage cache in
 * LoadPage. Each toggle writes its flag into that cache and saves the whole cache back. One button
 * raises OK and then closes the page, so a listener can read ServerUrl. The other button closes
 * the page without raising OK.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerUrlPage : ContentPage
    {
        private CacheModel mCache;

        /// <summary>
        /// Raised only from CMBlue_Clicked, before the page is popped, while txtCustom still holds
        /// the entered address.
        /// </summary>
        public event EventHandler OK;

        public ServerUrlPage()
        {
            InitializeComponent();
            LoadPage();
        }

        /// <summary>
        /// Runs both from the constructor and on every Appearing, so the switches are refreshed
        /// from storage each time the page is shown; an address already typed is kept. Any
        /// exception is swallowed, leaving the controls as they were.
        /// </summary>
        private async void LoadPage()
        {
            try
            {
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea
                (On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

                mCache = await App.Api.Storage.LoadFromStorage();
                // Fills the box from the cache only when it is empty, so text typed earlier or set
                // through ServerUrl is kept.
                if (string.IsNullOrEmpty(txtCustom.Text))
                    txtCustom.Text = mCache.ApiUrl;
                chkAppSettings.IsToggled = mCache.AppSettings;
                btnAppSettings.IsVisible = mCache.AppSettings;
                chkQuality.IsToggled = mCache.GetMinStreamQuality;
            }
            catch (Exception)
            {

            }
        }

        private void AppSettings_Clicked(object sender, EventArgs e)
        {
            AppSettingsPage lPage = new AppSettingsPage();

            // Pushes the app-settings page as another modal on top of this one.
            Application.Current.MainPage.Navigation.PushModalAsync(lPage);
        }

        private void CMBlue_Clicked(object sender, EventArgs e)
        {
            if (OK != null)
            {
                OK(this, new EventArgs());
            }
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void CMBlack_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Reads and writes the text box directly, so a value set before the page appears survives
        /// LoadPage.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return txtCustom.Text;

            }
            set
            {
                txtCustom.Text = value;
            }
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            LoadPage();
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
        }

        private async void chkAppSettings_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // Toggled also fires when LoadPage sets IsToggled to a new value, which saves the
                // just-loaded cache straight back.
                mCache.AppSettings = chkAppSettings.IsToggled;
                btnAppSettings.IsVisible = chkAppSettings.IsToggled;
                await App.Api.Storage.SaveToStorage(mCache);
            }
            catch (Exception)
            {

            }
        }

        private async void chkQuality_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                mCache.GetMinStreamQuality = chkQuality.IsToggled;
                // Any exception during the save is caught and ignored, so the switch keeps its new
                // position either way.
                await App.Api.Storage.SaveToStorage(mCache);
            }
            catch (Exception)
            {

            }
        }
    }
}
