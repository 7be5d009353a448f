/*
 * Shows a device's command responses on a page of their own, with an auto-refresh switch that
 * reloads the list every five seconds while it is on and the page is visible. LoadPage reads the
 * stored switch state, clears mLoading, refreshes once and starts the timer; this page reads the
 * setting but never saves it.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommandsResponsePage : ContentPage
    {
        /// <summary>
        /// True until LoadPage has set the switch from the stored cache, so setting it there does
        /// not start a second timer.
        /// </summary>
        bool mLoading = true;
        /// <summary>
        /// Read on each timer tick: while it is false, the tick skips the refresh and stops the
        /// timer.
        /// </summary>
        bool mLoaded = true;

        public CommandsResponsePage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            LoadPage();
        }

        private async void LoadPage()
        {
                imgBack.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.BackBase64)));
                var lCache = await App.Api.Storage.LoadFromStorage();
                // Setting IsToggled here fires ChkAutoRefresh_Toggled, which does nothing because
                // mLoading is still true.
                chkAutoRefresh.IsToggled = lCache.AutoRefreshResponses;
                mLoading = false;
                Refresh();
                AutoRefresh();
        }
        private async void Refresh()
        {
            try
            {
                Loading.IsRunning = true;
                bool lRefreshresult = await App.Api.GetCommandsResponse();
                if (lRefreshresult == true)
                {
                    // Clearing ItemsSource first forces a rebind even when the same collection
                    // instance comes back.
                    lvwResponses.ItemsSource = null;
                    lvwResponses.ItemsSource = App.Api.ActiveCommandResponses;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                Loading.IsRunning = false;
            }
        }
        private void AutoRefresh()
        {
            // Each call made while the switch is on starts a new timer, because no flag tracks a
            // timer that is already running.
            if (chkAutoRefresh.IsToggled == true)
            {
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    if (mLoaded == true)
                    {
                        Refresh();
                    }
                    // The timer stops on the first tick after the page disappears or the switch is
                    // turned off.
                    return (mLoaded == true && chkAutoRefresh.IsToggled == true);
                });
            }
        }
        private async void ChkAutoRefresh_Toggled(object sender, ToggledEventArgs e)
        {
            if (!mLoading)
            {
                // Turning the switch on starts a timer; turning it off needs no action here,
                // because the running timer sees the switch on its next tick.
                AutoRefresh();
            }
        }

        private void Back_Tapped(object sender, System.EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
        private void ErrorHandler(string Message)
        {
            Application.Current.MainPage.DisplayAlert("Failed to Send Command", Message, App.Api.CurrentLogin.OKText);
        }

        private async void btnRefresh_Clicked(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Appearing only sets the flag, so a timer that stopped while the page was hidden
            // starts again only when the switch is toggled on.
            mLoaded = true;
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            mLoaded = false;
        }
    }
}
