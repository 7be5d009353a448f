/*
 * A modal settings page that shows the current API timeout, lets the user change it, and opens the
 * error log and call log pages. The constructor starts loading the stored cache into mCache
 * without waiting for it. CMBlue_Clicked later writes the new timeout into that same cache object
 * and saves it, so a save depends on the load having finished. CMBlue_Clicked, CMBlack_Clicked and
 * the back key pop the modal; the two log buttons push another modal on top.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsPage : ContentPage
    {
        /// <summary>
        /// Filled by LoadPage once the load completes. It stays null if loading fails or has not
        /// finished yet; CMBlue_Clicked's write to it then throws and is swallowed, so the timeout
        /// is still set for this run but is not saved.
        /// </summary>
        private CacheModel mCache;

        public AppSettingsPage()
        {
            InitializeComponent();
            // LoadPage is async void, so the constructor returns before the cache and the timeout
            // text are loaded.
            LoadPage();
        }

        private async void LoadPage()
        {
            try
            {
                mCache = await App.Api.Storage.LoadFromStorage();
                txtTimeout.Text = App.Api.ApiTimeout.ToString();
            }
            catch (Exception)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
            // Returning true stops the platform's own back handling, since the modal has been
            // popped above.
            return true;
        }

        private void ErrorLog_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new LogPage(LogTypeEnum.ErrorLog));
        }

        private void CallLog_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushModalAsync(new LogPage(LogTypeEnum.CallLog));
        }

        /// <summary>
        /// Keeps a timeout of more than 0 seconds for this run and in the stored cache, which
        /// MainPage applies at the next start.
        /// </summary>
        private async void CMBlue_Clicked(object sender, EventArgs e)
        {
            Double lTimeout;
            try
            {
                if (Double.TryParse(txtTimeout.Text, out lTimeout) && lTimeout > 0)
                {
                    App.Api.ApiTimeout = lTimeout;
                    mCache.Timeout = lTimeout;
                    await App.Api.Storage.SaveToStorage(mCache);
                }
            }
            catch (Exception)
            {

            }
            // Runs whether or not the entry was valid and saved, so an entry such as "0" or "abc"
            // closes the page with nothing changed.
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void CMBlack_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
