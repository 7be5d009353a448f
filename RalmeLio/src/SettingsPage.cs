/*
 * Modal settings screen that fills a map-icon zoom picker with fixed percentages, restores the
 * saved choice and button visibility from the cached settings, and writes each new zoom choice
 * back to storage. Its buttons push further modal pages, and the fences page opens centred on the
 * best position available. Logging out pops this page and raises LoggedOut, and FencesUpdated is
 * passed on to the fences page so the owner hears of fence edits. Failures in loading, saving and
 * opening fences are logged through App.Api.ErrorHandler rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Maps;

namespace RalmeLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : ContentPage
	{
		public event EventHandler LoggedOut;
		public event EventHandler FencesUpdated;
		public SettingsPage()
		{
			InitializeComponent();
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
			// LoadPage is async void, so the constructor returns before the cache is read and the
			// picker selection is applied later.
			LoadPage();

		}

		 /// <summary>
		 /// Keeps two forms of the zoom: choosing the 150% item sets MapIconZoom in memory to 1.5
		 /// while the cache stores 150. The whole cache is loaded, changed and saved so its other
		 /// settings survive.
		 /// </summary>
		 async void SaveMapZoom()
        {
			try
            {
				if (cmbMapIcon.SelectedItem is BaseModel lBase)
				{
					App.Instance.MapIconZoom = lBase.ID / 100.0;
					CacheModel lCache = await App.Api.Storage.LoadFromStorage();
					lCache.MapIconZoom = lBase.ID;
					await App.Api.Storage.SaveToStorage(lCache);
				}
            }
            catch (Exception e)
            {
				App.Api.ErrorHandler(e.Message + " occurred while saving zoom", LogItemTypeEnum.General);
			}	
        }


		async void LoadPage()
        {
			int lIndex = -1;
            try
			{
				List<BaseModel> lItems = new List<BaseModel>();
				lItems.Add(new BaseModel() { ID = 50, Name = "50%" });
				lItems.Add(new BaseModel() { ID = 75, Name = "75%" });
				lItems.Add(new BaseModel() { ID = 100, Name = "100%" });
				lItems.Add(new BaseModel() { ID = 150, Name = "150%" });
				lItems.Add(new BaseModel() { ID = 200, Name = "200%" });
				lItems.Add(new BaseModel() { ID = 250, Name = "250%" });
				lItems.Add(new BaseModel() { ID = 300, Name = "300%" });
				lItems.Add(new BaseModel() { ID = 350, Name = "350%" });
				lItems.Add(new BaseModel() { ID = 400, Name = "400%" });
				lItems.Add(new BaseModel() { ID = 450, Name = "450%" });
				lItems.Add(new BaseModel() { ID = 500, Name = "500%" });

				cmbMapIcon.ItemsSource = lItems;
				CacheModel lCache = await App.Api.Storage.LoadFromStorage();
				// A fresh cache holds MapIconZoom 0, which matches no item, so lIndex stays -1 and
				// the picker is left with no selection.
				lIndex = lItems.FindIndex(x => x.ID == lCache.MapIconZoom);
				if (lIndex > -1)
				{
					cmbMapIcon.SelectedIndex = lIndex;
				}
				btnApp.IsVisible = lCache.AppSettings;
				btnFences.IsVisible = App.Api.CurrentLogin.FencesEnabled;
			}
			catch (Exception e)
			{
				App.Api.ErrorHandler(e.Message + " while loading zoom", LogItemTypeEnum.General);
			}
		}




        private void Back_Tapped(object sender, EventArgs e)
        {
			Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void Settings_Clicked(object sender, EventArgs e)
        {
			AccountSettings lSettings = new AccountSettings();
			Application.Current.MainPage.Navigation.PushModalAsync(lSettings);
        }

		private void Password_Clicked(object sender, EventArgs e)
        {
			ChangePassword changePassword = new ChangePassword();
			Application.Current.MainPage.Navigation.PushModalAsync(changePassword);
		}

		private async void Push_Clicked(object sender, EventArgs e)
        {
			// The push settings page opens only when fetching the settings succeeds; otherwise the
			// tap does nothing.
			bool lResult = await App.Api.GetPushSettings();
			if (lResult)
            {
				PushSettingsPage lPushSettings = new PushSettingsPage();
				await Application.Current.MainPage.Navigation.PushModalAsync(lPushSettings);
            }
        }

		private async void App_Clicked(object sender, EventArgs e)
        {
			try
			{
				AppSettingsPage lSettings = new AppSettingsPage();
				await Application.Current.MainPage.Navigation.PushModalAsync(lSettings);
			}
			catch (Exception)
			{

			}
		}

		

		private void Logout_Clicked(object sender, EventArgs e)
        {
			Application.Current.MainPage.Navigation.PopModalAsync();
			// PopModalAsync is not awaited, so LoggedOut is raised while the page may still be
			// closing, and it is sent with null sender and arguments.
			if (LoggedOut != null)
            {
				LoggedOut(null,null);
            }
        }

        private void cmbMapIcon_SelectedIndexChanged(object sender, EventArgs e)
		{
			SaveMapZoom();
		}

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
			
		}

		

        private async void btnFences_Clicked(object sender, EventArgs e)
        {
			try
			{
				Coordinates lPosition = null;
				// The start position falls back from the map's position, to the device's current
				// location, to the first tracked device; if none applies, null is passed.
				if (App.Api.MapPosition != null && App.Api.MapPosition.ValidCoordinates)
                {
					lPosition = new Coordinates() { Latitude = App.Api.MapPosition.Latitude, Longitude = App.Api.MapPosition.Longitude };
				}
				else if (App.Instance.CurrentLocation != null && App.Instance.CurrentLocation.ValidCoordinates)
                {
					lPosition = new Coordinates() { Latitude = App.Instance.CurrentLocation.Latitude, Longitude = App.Instance.CurrentLocation.Longitude };
				}
				else if (App.Api.Devices.Count > 0)
                {
					CMDevice lDevice = App.Api.Devices.First();
					lPosition = new Coordinates() { Latitude = lDevice.Lat, Longitude = lDevice.Lon };
				}

				EditFencesPage lFences = new EditFencesPage(App.Api.Fences, lPosition);
				// This copies the handlers subscribed to FencesUpdated at this moment. Handlers
				// added to this page later are not forwarded, and if none are subscribed nothing
				// is added.
				lFences.FencesUpdated += FencesUpdated;
				await Application.Current.MainPage.Navigation.PushModalAsync(lFences);
			}
			catch (Exception lError)
            {
				App.Api.ErrorHandler(lError.Message + " occurred while attempting to edit fences", LogItemTypeEnum.General);
			}
        }

        
    }
}
