/*
 * Drives a page that lists the commands for the selected device, sends the chosen one, and shows
 * the device's command responses in a panel that can be collapsed. The constructor calls LoadPage,
 * which binds the command list, sets the auto-refresh switch from stored settings and then clears
 * mLoading, so later toggles are saved. Refresh reloads the response list. AutoRefresh repeats
 * Refresh every five seconds through a device timer that keeps running only while mLoaded and the
 * switch are both true. Appearing and Disappearing set mLoaded, so leaving the page stops the
 * timer on its next tick and returning starts it again.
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
    public partial class CommandsPage : ContentPage
    {
		/// <summary>
		/// mLoading starts true until LoadPage has set the switch from the stored cache, so the
		/// toggle handler skips its body while the page loads.
		/// </summary>
		bool mLoading = true;
        /// <summary>
        /// True while the page is on screen; the timer callback reads it to decide whether to
        /// refresh and whether to keep ticking. It starts true so a timer started by LoadPage
        /// refreshes even if it ticks before Appearing has run.
        /// </summary>
        bool mLoaded = true;
        /// <summary>Set while the auto-refresh timer is running.</summary>
        bool mTimerRunning;

        public CommandsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // LoadPage is async void, so the constructor returns before the commands and the
            // stored settings have loaded.
            LoadPage();
        }

        private async void LoadPage()
        {
            // The back-button image is decoded from a base64 string held on App; the lambda builds
            // a fresh MemoryStream when the image source asks for one.
            imgBack.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.BackBase64)));

            var lAccount = App.Api.CurrentLogin;

            if (ResponseGrid.IsVisible == false)
            {
                ResponseGrid.IsVisible = true;
            }

          
            try
            {
                // A null login makes this line throw, and the empty catch then skips everything
                // below, including clearing mLoading.
                TachoGrid.IsVisible = App.Api.CurrentLogin.Account.JMDSite;
                lblTitle.Text = lAccount.CommandHeaderText;
                btnSave.Text = lAccount.SendCommandText;
                btnResponse.IsVisible = lAccount.EnableDeviceResponseScreen;
                // The list is bound only when GetDeviceCommands reports success; otherwise it
                // keeps whatever source it already had.
                if (await App.Api.GetDeviceCommands())
                {
                    lvwCommands.ItemsSource = App.Api.ActiveCommands;
                }
                var lCache = await App.Api.Storage.LoadFromStorage();
                // Setting IsToggled fires ChkAutoRefresh_Toggled, but mLoading is still true, so
                // that handler neither saves the value back nor starts a timer; AutoRefresh below
                // starts it instead.
                chkAutoRefresh.IsToggled = lCache.AutoRefreshResponses;
                btnRefresh.IsVisible = !chkAutoRefresh.IsToggled;
                mLoading = false;

            // One immediate refresh fills the response list, because the timer's first tick comes
            // only five seconds later.
            Refresh();
                AutoRefresh();
            }
            catch (Exception ex)
            {

            }
            finally
            {

            }
		}
		private void Responses_Tapped(object sender, EventArgs e)
		{

            // RefreshStack's visibility holds the expanded or collapsed state: collapsing pins the
            // third grid row to 50 units, and expanding gives it the remaining space through a
            // star height.
            if (RefreshStack.IsVisible)
            {
                MainGrid.RowDefinitions[2].Height = new GridLength (50, GridUnitType.Absolute);
                RefreshStack.IsVisible = false;
                ResponseBody.IsVisible = false;
            }
            else
            {
                MainGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                RefreshStack.IsVisible = true;
                ResponseBody.IsVisible = true;
            }
		}
        private async void Refresh()
        {
            try
            {
                actResponses.IsRunning = true;
                // Refresh is async void, so callers, the timer included, do not wait for it to
                // finish.
                bool lRefreshresult = await App.Api.GetCommandsResponse();
            	if(lRefreshresult == true)
            	{
            		// Clearing ItemsSource first makes the list rebind even when
            		// ActiveCommandResponses is the same collection instance as before.
            		lvwResponses.ItemsSource = null;
            		lvwResponses.ItemsSource = App.Api.ActiveCommandResponses;
            	}
	        }
	        catch (Exception ex)
	        {
	        }
	        finally
            {
	            // The spinner is stopped in finally, so it also clears when the request throws and
	            // the empty catch swallows the exception.
	            actResponses.IsRunning = false;
	        }
		}
		/// <summary>
		/// Starts the 5-second timer unless one is still running, so there is only ever one.
		/// </summary>
		private void AutoRefresh()
		{
			if(chkAutoRefresh.IsToggled == true && !mTimerRunning)
			{
				mTimerRunning = true;
				// StartTimer repeats the callback every five seconds for as long as the callback
				// returns true.
				Xamarin.Forms.Device.StartTimer (TimeSpan.FromSeconds(5), () =>
				{
					if(mLoaded == true)
					{						
						Refresh();
					}
				    // Storing the result lets a later AutoRefresh start a new timer once this one
				    // has stopped. For example, with the page hidden, mLoaded is false, so the
				    // tick skips Refresh, sets mTimerRunning to false and returns false; Appearing
				    // then calls AutoRefresh and a new timer starts.
				    mTimerRunning = mLoaded == true && chkAutoRefresh.IsToggled == true;
				    return mTimerRunning;
				});
			}
		}
        private async void ChkAutoRefresh_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                if (!mLoading)
                {
                    // The cache is reloaded and saved whole with only AutoRefreshResponses
                    // changed, so the other values read from storage are written back as they
                    // were.
                    var lCache = await App.Api.Storage.LoadFromStorage();

                    lCache.AutoRefreshResponses = chkAutoRefresh.IsToggled;
                    await App.Api.Storage.SaveToStorage(lCache);
                    // Turning the switch on starts a timer if none is running; turning it off
                    // leaves a running timer to stop itself on its next tick, when it sees the
                    // switch is off.
                    AutoRefresh();
                        btnRefresh.IsVisible = !chkAutoRefresh.IsToggled;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler(ex.Message);
            }
        }
        private void ErrorHandler(string Message)
        {
            // The alert is shown on the app's main page rather than on this page, and it is not
            // awaited; in this file only the toggle handler's catch calls it.
            Application.Current.MainPage.DisplayAlert("Failed to Send Command", Message, App.Api.CurrentLogin.OKText);
        }

		private void Back_Tapped(object sender, System.EventArgs e)
		{
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private async void btnSave_Clicked(object sender, System.EventArgs e)
        {
			try
			{

                Loading.IsRunning = true;
                Loading.IsVisible = true;

                var lAccount = App.Api.CurrentLogin;


                Commands lActive = null;
                // A selection counts only when it is a Commands instance; no selection, or any
                // other item, leaves lActive null and the user is asked to pick one.
                if(lAccount != null)
                {
                    object lcomm = lvwCommands.SelectedItem;
                    if (lcomm is Commands)
                    {
                        lActive = (Commands)lcomm;
                    }
                }

                if (lActive == null)
                {
                    // lAccount can be null here, in which case this throws and the catch logs it.
                    await Application.Current.MainPage.DisplayAlert("", lAccount.SelectCommandText, lAccount.OKText);

                    return;
                }

                // Sends the chosen command's ID for the device held in App.Api.SelectedDevice; the
                // result's Success decides which alert follows.
                CMResult lresult = await App.Api.SendCommand(App.Api.SelectedDevice, lActive.CommandID);

                Loading.IsRunning = false;
                if (lresult.Success == true)
                {
                    await DisplayAlert("", lAccount.CommandSentText, lAccount.OKText);
                }
                else
                {
                    await DisplayAlert("Failed to Send Command", lresult.Message, lAccount.OKText);
                }

            }
			catch (Exception ex)
			{
                // Exceptions are logged as General items instead of being shown, and finally hides
                // the spinner either way.
                App.Api.ErrorHandler(ex.Message + " occurred while sending command", LogItemTypeEnum.General);
			}
            finally
            {
                Loading.IsRunning = false;
                Loading.IsVisible = false;
            }
		}

        /// <summary>
        /// A failure goes to the error log: TachoCheck logs a rejected entry, and the catch logs
        /// an exception.
        /// </summary>
        private async void Tacho_Clicked(object sender, EventArgs e)
        {
            string lMessage = null;
            try
            {
               // The text box content goes to TachoCheck unchanged, and whatever message it
               // returns is shown in an alert.
               lMessage = await App.Api.TachoCheck(txtTacho.Text);
                await DisplayAlert("", lMessage, App.Api.CurrentLogin.OKText);
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while checking the tacho entry", LogItemTypeEnum.General);

            }

        }
        private async void btnResponse_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the full response page modally over the app's main page; a navigation
                // error is swallowed.
                await Application.Current.MainPage.Navigation.PushModalAsync(new CommandsResponsePage());
            }
            catch (Exception ex)
            {

            }
        }
        private void btnRefresh_Clicked(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // A timer that returned false while the page was away is started again.
            mLoaded = true;
            AutoRefresh();
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Clearing mLoaded makes the next timer tick skip its refresh and return false, which
            // stops the timer.
            mLoaded = false;
        }
    }
}
