/*
 * A modal page that edits the selected device's name, driver and odometer. The constructor fills
 * the labels from the signed-in account's texts and the entries from App.Api.SelectedDevice.
 * Save_Clicked builds DeviceSettings from the entries, sends them through App.Api.UpdateDevice and
 * reports the outcome in an alert, showing the Loading indicator while it waits. Exceptions go to
 * App.Api.ErrorHandler.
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
    public partial class DevicePage : ContentPage
    {
        public DevicePage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            LoadPage();
        }

        private void LoadPage()
        {
            try
            {
                imgBack.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.BackBase64)));

                var lAccount = App.Api.CurrentLogin;
                lblTitle.Text = lAccount.DeviceSettingsText;
                lblName.Text = lAccount.NameText;
                lblDriver.Text = lAccount.DriverNameText;
                lblOdometer.Text = lAccount.OdometerText;
                btnSave.Text = lAccount.SaveText;

                // Needs a selected device. A null SelectedDevice throws here and is logged,
                // leaving the entries blank.
                CMDevice lDevice = App.Api.SelectedDevice;
                txtName.Text = lDevice.Name;
                txtDriver.Text = lDevice.Driver;
                // Shown in the current culture's default number format; Save_Clicked parses it
                // back with the same culture, so a value such as 1234.5 round-trips.
                txtOdometer.Text = lDevice.Odometer.ToString();
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while loading device settings", LogItemTypeEnum.General);
            }
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// An odometer that does not parse is sent as null, which leaves the stored value unchanged.
        /// </summary>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            var lAccount = App.Api.CurrentLogin;
            try
            {
                Loading.IsRunning = true;
                Loading.IsVisible = true;

                double lOdometer;
                // Name and Driver are sent as typed, even when empty; only the odometer has a
                // fallback.
                DeviceSettings lSettings = new DeviceSettings
                {
                    Name = txtName.Text,
                    Driver = txtDriver.Text,
                    Odometer = double.TryParse(txtOdometer.Text, out lOdometer) ? lOdometer : (double?)null
                };

                bool lResult = await App.Api.UpdateDevice(App.Api.SelectedDevice, lSettings);

                // Stops the spinner before the alert, but IsVisible stays true until the finally
                // block runs after the alert is dismissed.
                Loading.IsRunning = false;
                if (lResult)
                {
                    await DisplayAlert("", lAccount.DevSettingsSavedText, lAccount.OKText);
                }
                else
                {
                    await DisplayAlert("", lAccount.FailedSaveDevText, lAccount.OKText);
                }
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while saving device settings", LogItemTypeEnum.General);
            }
            finally
            {
                // Runs after success, failure or an exception, so the indicator is cleared in each
                // case.
                Loading.IsRunning = false;
                Loading.IsVisible = false;
            }
        }
    }
}
