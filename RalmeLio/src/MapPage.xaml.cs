/*
 * Runs a map page that lists a login's devices, lets the user pick one device or all of them, and
 * shows them as pins with a drawer of auxiliary readings. LoadPage reads the stored settings into
 * mCache, fills the group and device pickers and hooks the API, app and map events. A choice in
 * the list feeds the device picker, whose change handler calls SelectDevice for one device or
 * SelectAll for the "All" entry. Those two methods rebuild the pins and move the per-device event
 * handlers, so position, icon, aux and alarm events touch only what is shown. Toolbar handlers
 * flip settings in mCache and save it, and the appearing handler reloads it but keeps the route
 * flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RalmeLio;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using System.Collections.ObjectModel;

namespace RalmeLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapPage : ContentPage
	{
		/// <summary>
		/// Stored map settings: follow mode, map type, traffic, fences, route and icon zoom. The
		/// toolbar handlers change and save it, and each appearance of the page replaces it with
		/// the stored copy, keeping only Route.
		/// </summary>
		private CacheModel mCache;
		private ILocation mLocation;
		/// <summary>
		/// Markers for other app users. Api_OtherUsersUpdated keeps this list in step with
		/// MainMap.Pins, so that users who drop out of an update can be found and removed.
		/// </summary>
		private List<CMMarker> mOtherUsers;
		/// <summary>
		/// Image bytes for other-user markers. They are read from the embedded resource the first
		/// time a new marker needs them, and the same array is then given to every such marker.
		/// </summary>
		private byte[] mOtherUserImage;
		/// <summary>
		/// Stays true until SelectDevice or SelectAll first moves the map. That first move waits
		/// FmapTimeout milliseconds (500) before calling MoveToRegion, and later moves happen at
		/// once.
		/// </summary>
		private bool FirstMapLoad = true;
		private int FmapTimeout = 500;
		/// <summary>
		/// Whether the aux drawer is shown. Extras_Tapped flips it and SelectAll forces it false.
		/// LoadAuxData builds rows and Device_AuxDataChanged refreshes them only while it is true.
		/// </summary>
		private bool mDrawerOpen;
		/// <summary>Counts the drawer builds; a build that a later one has overtaken adds no more rows.</summary>
		private int mAuxBuild;

		/// <summary>
		/// InitializeComponent has to run first so the named controls exist. LoadPage is async
		/// void, so the constructor returns before the cache is read and the pickers are filled.
		/// </summary>
		public MapPage()
		{
			InitializeComponent();
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
			LoadPage();
        }

		private async void LoadPage()
		{
			List<CMGroup> lGroups = new List<CMGroup>();
			try
			{
				mCache = await App.Api.Storage.LoadFromStorage();
				mOtherUsers = new List<CMMarker>();
				// MapIconZoom is stored as a percentage, so a stored 150 becomes a scale of 1.5. A
				// value of zero or less keeps the app's current scale.
				if (mCache.MapIconZoom > 0)
					App.Instance.MapIconZoom = mCache.MapIconZoom / 100.0;

				// GroupID 0 is the everything group that FilterDevices shows as the full list.
				lGroups.Add(new CMGroup { GroupID = 0, GroupName = App.Api.CurrentLogin.AllText });
				if (App.Api.CurrentLogin.Groups != null)
					lGroups.AddRange(App.Api.CurrentLogin.Groups);
				cmbGroups.ItemsSource = lGroups;
				// The device picker gets a new collection with an "All" entry (dbID -1) ahead of
				// every device, and the list shows the group filter's result.
				cmbGroups.SelectedIndex = 0;
				cmbDevices.ItemsSource = BuildFilter(App.Api.Devices, true);

				// The list and device-picker handlers are hooked here and unhooked again on
				// logout, before those controls are cleared.
				lvwDevices.ItemSelected += lvwDevices_ItemSelected;
				cmbDevices.SelectedIndexChanged += cmbDevices_SelectedIndexChanged;
				MainMap.DeviceSelected += MainMap_DeviceSelected;
				App.Api.DebugMessage += Api_DebugMessage;
				App.Api.OtherUsersUpdated += Api_OtherUsersUpdated;
				App.Instance.ZoomUpdated += Instance_ZoomUpdated;
				App.Instance.CurrentLocationChanged += CurrentLocationChanged;

				// The user's own location dot is shown only when the app has location permission.
				MainMap.IsShowingUser = ApiAccess.LocationAllowed;
				MainMap.MapType = mCache.Satellite ? MapType.Hybrid : MapType.Street;
				MainMap.IsTrafficVisible = mCache.Traffic;
				if (mCache.ShowFencesOnMap)
					MainMap.Fences = App.Api.Fences;
				// Each toggle icon is a base64 string that App picks for the current setting. The
				// stream factory decodes it into a fresh MemoryStream every time the image asks
				// for data.
				imgFollow.Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FollowBase64(mCache.Follow))));
				imgMapType.Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.SatelliteBase64(mCache.Satellite))));
				imgTraffic.Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.TrafficBase64(mCache.Traffic))));
				imgFence.Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FenceBase64(mCache.ShowFencesOnMap))));
				imgRoute.Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.RouteBase64(mCache.Route))));
			}
			catch (Exception e)
			{
				// If any step fails, for example the storage read, the message is passed to the
				// error handler and the steps after it are skipped.
				App.Api.ErrorHandler(e.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}
		}



        /// <summary>
        /// Saves the map centre in App.Api.MapPosition, using the visible region's centre when the
        /// map has one and the map's Center otherwise. From the map view, back returns to the
        /// device list; from the list it logs out. Returning true keeps the platform from handling
        /// back itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
			if(MainMap.VisibleRegion != null)
            {
				App.Api.MapPosition = new RalmeLio.Coordinates { Latitude = MainMap.VisibleRegion.Center.Latitude, Longitude = MainMap.VisibleRegion.Center.Longitude };
			}
            else
            {
				App.Api.MapPosition = new RalmeLio.Coordinates { Latitude = MainMap.Center.Latitude, Longitude = MainMap.Center.Longitude };
			}
			
            if(!MapGrid.IsVisible)
            {
				LogOut();
			}
            else
            {
                // Clearing the list selection lets the same device be tapped again later and still
                // raise ItemSelected.
                lvwDevices.SelectedItem = null;
                MapGrid.IsVisible = false;
                DeviceGrid.IsVisible = true;
            }
			return true;
        }

        /// <summary>
        /// The page is replaced only when Logout returns true; otherwise the page stays as it is.
        /// The handlers are removed before the list and picker are cleared, so clearing them does
        /// not run the selection code.
        /// </summary>
        private async void LogOut()
        {
            try
            {
				if (App.Api.Logout() == true)
				{
					lvwDevices.ItemSelected -= lvwDevices_ItemSelected;
					lvwDevices.Items = null;
					cmbDevices.SelectedIndexChanged -= cmbDevices_SelectedIndexChanged;
					cmbDevices.ItemsSource = null;
					Application.Current.MainPage = new MainPage(null, true);
				}
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred during logout", LogItemTypeEnum.General);
            }
        }


        private void CloseReports_Tapped(object sender, EventArgs e)
        {
			ReportsPopup.IsVisible = false;
        }



        /// <summary>
        /// actLoading acts as a busy flag: a tap while it is spinning does nothing, and the finally
        /// block stops it on every path, including the early return. A null result means the server
        /// gave no reports. An empty list still opens the popup, just with nothing selected.
        /// </summary>
        private async void Reports_Tapped(object sender, EventArgs e)
        {
			try
			{
				if (actLoading.IsRunning == false)
				{
					actLoading.IsRunning = true;
					List<ReportModel> Reports = await App.Api.GetReports();

					if(Reports == null)
					{
						await Application.Current.MainPage.DisplayAlert("", "Unable to retrieve reports from this server at the moment", "OK");
						return;
					}
					cmbReports.ItemsSource = Reports;
					if(Reports.Count > 0)
                    {
						cmbReports.SelectedIndex = 0;
                    }
					ReportsPopup.IsVisible = true;
				}
			}
			catch(Exception ex)
            {
				await Application.Current.MainPage.DisplayAlert("", ex.Message, "OK");
				return;
			}
            finally
            {
				actLoading.IsRunning = false;
			}
		}



		/// <summary>
		/// Hides the popup and opens ReportPage modally with the chosen report and the from and to
		/// dates. If nothing is selected in the report picker, only the popup closes.
		/// </summary>
		private async void Reports_Clicked(object sender, EventArgs e)
        {
			try
			{
				ReportsPopup.IsVisible = false;

				if (actLoading.IsRunning == false)
				{
					actLoading.IsRunning = true;
					if (cmbReports.SelectedItem is ReportModel)
					{
						ReportPage lPage = new ReportPage((ReportModel)cmbReports.SelectedItem, this.dtpFrom.Date, this.dtpTo.Date);
						await Application.Current.MainPage.Navigation.PushModalAsync(lPage);
					}
				}

			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while opening report", LogItemTypeEnum.General);
				return;
			}
			finally
			{
				actLoading.IsRunning = false;
			}
		}



		/// <summary>
		/// Toggles the aux drawer for the selected device. imgExtras is disabled while the drawer
		/// is rebuilt, so a second tap cannot start another build until the finally block enables
		/// it again. With no selected device the property access throws, and the catch returns
		/// quietly.
		/// </summary>
		private async void Extras_Tapped(object sender, EventArgs e)
        {
			CMDevice lDevice = null;
			try
            {
                if (imgExtras.IsEnabled == true)
				{
					actLoading.IsRunning = true;
					imgExtras.IsEnabled = false;
					// The flag flips before LoadAuxData runs, because LoadAuxData reads it to
					// decide whether to build the rows or collapse the drawer.
					mDrawerOpen = !mDrawerOpen;

					lDevice = App.Api.SelectedDevice;

					if (lDevice.AuxDataInfo == null || lDevice.AuxDataInfo.Count == 0)
						await LoadAuxData(lDevice, false);
					else
						await LoadAuxData(lDevice, true);
				}
			}
			catch (Exception ex)
            {
				return;
            }
			finally
            {
				actLoading.IsRunning = false;
				imgExtras.IsEnabled = true;
			}
			
        }

        /// <summary>
        /// Synchronous wrapper used by SelectDevice and SelectAll. The rebuild task it starts is
        /// not awaited, so it can finish after the caller has moved on. A null device is passed
        /// with AuxData false, and LoadAuxData touches the device only while the drawer is open,
        /// which SelectAll has just turned off.
        /// </summary>
        private void SelectAuxData(CMDevice Device)
        {
			try
            {
				if (Device == null || Device.AuxDataInfo == null || Device.AuxDataInfo.Count == 0)
					LoadAuxData(Device, false);
				else
					LoadAuxData(Device, true);

			}
			catch(Exception ex)
            {

            }
        }


        /// <summary>
        /// Refreshes the open drawer in place when its rows still match the device's aux items, and
        /// rebuilds it otherwise. Row 0 is the time row, whose value label is child 1. Each aux row
        /// holds image-label pairs, so 2 children mean one item and 4 mean two.
        /// </summary>
        private void Device_AuxDataChanged(CMDevice Device)
        {
			Grid lGrid;
			Label lValue;
			int auxrow = 0;
			try
            {
				if(mDrawerOpen && Device != null)
                {
					lGrid = (Grid)ExtrasGrid.Children[0];
					lValue = (Label)lGrid.Children[1];
					lValue.Text = Device.LastCommTimeString;
					if (Device.AuxDataInfo != null && Device.AuxDataInfo.Count > 0)
                    {
						// Counts the items on screen. For example, 3 items give rows of 4 and 2
						// children, so auxrow = 2 + 1 = 3. That matches Count, so the texts are
						// overwritten in place: items 0 and 1 go to the first row and item 2 to
						// the second.
						for (int i = 1; i < ExtrasGrid.Children.Count; i++)
                        {
							lGrid = (Grid)ExtrasGrid.Children[i];
							if (lGrid.Children.Count > 1)
								auxrow++;
							if (lGrid.Children.Count > 3)
								auxrow++;
						}
						// A different count, for example after the device gains a fourth item,
						// means the layout no longer fits, so the whole drawer is rebuilt.
						if (auxrow != Device.AuxDataInfo.Count)
							LoadAuxData(Device, true);
						else
                        {
							auxrow = 0;
							for (int i = 1; i < ExtrasGrid.Children.Count; i++)
							{
								lGrid = (Grid)ExtrasGrid.Children[i];
								lValue = (Label)lGrid.Children[1];
								// Items fill the labels in the order LoadAuxData laid them out:
								// child 1, then child 3 of each row.
								lValue.Text = Device.AuxDataInfo[auxrow].Text;
								auxrow++;
								if(lGrid.Children.Count > 3)
                                {
									lValue = (Label)lGrid.Children[3];
									lValue.Text = Device.AuxDataInfo[auxrow].Text;
									auxrow++;
								}
							}
						}
					}
				}
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while updating auxiliary data", LogItemTypeEnum.General);
			}
        }
		/// <summary>
		/// Rebuilds the drawer from scratch: row 0 is the last-comm-time row, then one row per pair
		/// of aux items. With AuxData false only the time row is added. Device must be non-null
		/// whenever the drawer is open; a null AuxDataInfo counts as no items.
		/// </summary>
		private async Task LoadAuxData(CMDevice Device, bool AuxData)
        {
			// The build number is taken before the grid is cleared, so the newest call owns the
			// cleared grid and older calls stop adding rows after their awaits.
			int lBuild = ++mAuxBuild;
			Label lValue;
			Grid lGrid;
			Image lImage;
			AuxDataModel lAux;
			try
			{
				// Setting -1 lets the scroll view size itself to its content again, after
				// ExtrasGrid_SizeChanged may have capped it.
				AuxScroll.HeightRequest = -1;
				ExtrasGrid.Children.Clear();

				if (mDrawerOpen == true)
				{
					lGrid = new Grid
					{
						HorizontalOptions = LayoutOptions.Fill,
						HeightRequest = 30,
						MinimumHeightRequest = 30
					};

					lValue = new Label
					{
						TextColor = Color.FromHex("FF9600"),
						HorizontalOptions = LayoutOptions.Fill,
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.Fill
					};

					Label lLabel = new Label
					{
						TextColor = Color.FromHex("FF9600"),
						HorizontalOptions = LayoutOptions.Fill,
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						VerticalOptions = LayoutOptions.Fill
					};


					lLabel.Text = "Last Comm Time:";
					lValue.Text = Device.LastCommTimeString;
					lGrid.Children.Add(lLabel);
					lGrid.Children.Add(lValue);
					Grid.SetColumn(lLabel, 0);
					Grid.SetColumn(lValue, 1);
					ExtrasGrid.Children.Add(lGrid);

					if (AuxData == true)
					{
						// Items go two to a row: item i in columns 0 and 1, and item i+1 in
						// columns 2 and 3 when it exists. With 5 items, rows start at i = 0, 2 and
						// 4, and the last row holds one pair of controls.
						for (int i = 0; i < Device.AuxDataInfo.Count; i += 2)
						{
							lAux = Device.AuxDataInfo[i];
							lGrid = new Grid
							{
								HorizontalOptions = LayoutOptions.Fill,
								HeightRequest = 20,
								MinimumHeightRequest = 20
							};

							// The fixed 24-unit columns hold the icons, and the star columns split
							// the rest of the width between the two texts.
							lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
							lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
							lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
							lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

							lImage = new Image();
							lValue = new Label
							{
								TextColor = Color.White,
								VerticalOptions = LayoutOptions.Fill,
								VerticalTextAlignment = TextAlignment.Center,
								HorizontalOptions = LayoutOptions.Start,
							};
							// Awaiting inside the loop means rows are added one at a time, and a
							// later build can clear ExtrasGrid in the meantime; this build then
							// stops before adding its row.
							lImage.Source = await App.Api.AuxImages.GetImageByName(Device, lAux.Image);
							lValue.Text = lAux.Text;

							lGrid.Children.Add(lImage);
							lGrid.Children.Add(lValue);
							Grid.SetColumn(lImage, 0);
							Grid.SetColumn(lValue, 1);

							if (i + 1 < Device.AuxDataInfo.Count)
							{
								lAux = Device.AuxDataInfo[i + 1];
								lImage = new Image();
								lValue = new Label
								{
									TextColor = Color.White,
									VerticalOptions = LayoutOptions.Fill,
									VerticalTextAlignment = TextAlignment.Center,
									HorizontalOptions = LayoutOptions.Start,
								};
								lImage.Source = await App.Api.AuxImages.GetImageByName(Device, lAux.Image);
								lValue.Text = lAux.Text;

								lGrid.Children.Add(lImage);
								lGrid.Children.Add(lValue);
								Grid.SetColumn(lImage, 2);
								Grid.SetColumn(lValue, 3);

							}
							if (lBuild != mAuxBuild)
								return;
							ExtrasGrid.Children.Add(lGrid);

						}
					}

					// The button background shows that the drawer is open. Bottom padding is added
					// only when there are aux rows under the time row.
					imgExtras.BackgroundColor = Color.FromHex("555555");
					if (Device.AuxDataInfo == null || Device.AuxDataInfo.Count == 0)
						ExtrasGrid.Padding = new Thickness(0, 0, 0, 0);
					else
						ExtrasGrid.Padding = new Thickness(0, 0, 0, 10);
				}
				else
				{
					imgExtras.BackgroundColor = Color.Transparent;
					ExtrasGrid.Padding = new Thickness(0, 0, 0, 0);
				}
				MainMap.MoveToLastRegionOnLayoutChange = false;
				if (mDrawerOpen)
				{
					MapGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
					MapGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
				}
				else
				{
					MapGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
					MapGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
				}
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while loading auxiliary data", LogItemTypeEnum.General);
            }
        }
        /// <summary>
        /// Syncs other-user markers with an update. Each user with Show true gets a new marker or
        /// has its existing marker moved. A null list leaves every marker as it is. If the image
        /// resource is not found, the image stays null and the next new marker tries to read it
        /// again.
        /// </summary>
        private void Api_OtherUsersUpdated(List<AppUserLocations> Users)
        {
			CMMarker lMarker;
			try
			{
				if (Users != null)
				{
					Position lPos;
					foreach (AppUserLocations User in Users)
					{
						if (User.Show == true)
						{
							lPos = new Position(User.Lat, User.Lon);
							lMarker = mOtherUsers.Find(x => x.DBID == User.ID);
							if (lMarker == null)
							{
								if (mOtherUserImage == null)
								{
									var assembly = System.Reflection.Assembly.GetExecutingAssembly();
									// The resource name is ApiAccess.ResourceSource followed by
									// the file name. The whole stream is read into a buffer sized
									// from its Length.
									using (var input = assembly.GetManifestResourceStream(ApiAccess.ResourceSource + "otheruser.png"))
									{
										if (input != null)
										{
											mOtherUserImage = new byte[input.Length];
											input.Position = 0;
											input.Read(mOtherUserImage, 0, (int)input.Length);
										}
									}
								}
								lMarker = new CMMarker
								{
									Type = PinType.Place,
									Position = lPos,
									Label = User.Name,
									Id = User.ID,
									DBID = User.ID,
									Image = mOtherUserImage,
									IsUser = true
								};
								mOtherUsers.Add(lMarker);
								MainMap.Pins.Add(lMarker);
							}
							else
							{
								lMarker.Position = lPos;
							}
						}
					}
					// Walks backwards so that RemoveAt does not shift items that are still to be
					// checked. A marker is removed when its user is missing from this update or
					// has Show false.
					for (int i = mOtherUsers.Count - 1; i >= 0; i--)
					{
						lMarker = mOtherUsers[i];
						AppUserLocations User = Users.Find(x => x.ID == lMarker.DBID);
						if (User == null || User.Show == false)
						{
							MainMap.Pins.Remove(lMarker);
							mOtherUsers.RemoveAt(i);
						}
					}
				}
			}
			catch(Exception e)
            {
				App.Api.ErrorHandler(e.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}
        }

        /// <summary>
        /// Runs when the app's icon zoom changes and calls Update on every pin, other-user markers
        /// included. Any exception ends the loop with nothing reported.
        /// </summary>
        private void Instance_ZoomUpdated(object sender, EventArgs e)
        {
			try
			{
				foreach (CMMarker item in MainMap.Pins)
				{
					item.Update();
				}
			}
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// A pin tap selects a device along the same path as a list or picker choice, panning the
        /// map to it.
        /// </summary>
        private void MainMap_DeviceSelected(CMDevice Device)
        {
			SelectDevice(Device, true);
        }


        private void Api_DebugMessage(string Message)
        {
			lblBanner.Text = Message;
			// The banner is hidden for a null or empty message.
			this.lblBanner.IsVisible = string.IsNullOrEmpty(Message) ? false : true;
        }


        /// <summary>
        /// Only in FollowMe mode: recentres the map on the new location and keeps the current
        /// radius. Without a visible region the map is not moved.
        /// </summary>
        private void CurrentLocationChanged(Coordinates Location)
        {
			try
			{
				if (mCache.Follow == FollowEnum.FollowMe)
				{
					if (MainMap.VisibleRegion != null)
					{
						MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Location.Latitude, Location.Longitude), MainMap.VisibleRegion.Radius));
					}
				}
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred during location change", LogItemTypeEnum.General);
			}
        }



        private void AccountSettings_Tapped(object sender, EventArgs e)
        {
			try
            {
				SettingsPage lSettingsPage = new SettingsPage();
				// The settings page can log out or change fences. Push is not awaited, so errors
				// raised after the push starts do not reach this catch.
				lSettingsPage.LoggedOut += LSettings_LoggedOut;
				lSettingsPage.FencesUpdated += LSettings_FencesUpdated;
				Application.Current.MainPage.Navigation.PushModalAsync(lSettingsPage);
            }
			catch(Exception ex)
            {

            }
		}

        private void LSettings_FencesUpdated(object sender, EventArgs e)
        {
			MainMap.Fences = App.Api.Fences;
		}

        /// <summary>
        /// Rebuilds the device picker from the list's current items, with "All" first, and selects
        /// index 0 so that SelectAll runs. If index 0 is already selected, the picker is set to -1
        /// first, so that setting 0 is a real change and raises SelectedIndexChanged.
        /// </summary>
        private void AllDevices_Tapped(object sender, EventArgs e)
        {
			ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
			try
			{
				lDevices.Add(new CMDevice { dbID = -1, Name = "All" });
				cmbDevices.ItemsSource = null;
				foreach (var item in lvwDevices.ItemsSource)
				{
					lDevices.Add((CMDevice)item);
				}
				cmbDevices.ItemsSource = lDevices;
				if (cmbDevices.SelectedIndex == 0)
					cmbDevices.SelectedIndex = -1;
				cmbDevices.SelectedIndex = 0;
			}
			catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Same steps as LogOut, except that the new MainPage is given the login page background
        /// colour.
        /// </summary>
        private async void LSettings_LoggedOut(object sender, EventArgs e)
        {
            try
            {
				if (App.Api.Logout() == true)
				{
					lvwDevices.ItemSelected -= lvwDevices_ItemSelected;
					lvwDevices.Items = null;
					cmbDevices.SelectedIndexChanged -= cmbDevices_SelectedIndexChanged;
					cmbDevices.ItemsSource = null;
					Application.Current.MainPage = new MainPage(ApiAccess.LoginPageBackColor, true);
				}
            }
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred during logout", LogItemTypeEnum.General);
			}
        }

        private void DeviceSettings_Tapped(object sender, EventArgs e)
        {
			try
            {
				DevicePage lDevicePage = new DevicePage();
				Application.Current.MainPage.Navigation.PushModalAsync(lDevicePage);
			}
            catch(Exception ex)
            {

            }
        }

        private void History_Tapped(object sender, EventArgs e)
        {
			try
			{
				HistoryPage hPage = new HistoryPage();
				Application.Current.MainPage.Navigation.PushModalAsync(hPage);
			}
			catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Cycles the follow mode FollowMe, then Off, then On, then FollowMe, and saves the result.
        /// FollowOn centres on the selected device with a 1-mile radius. FollowMe needs location
        /// permission; without it, On falls back to Off. The default branch also catches any value
        /// outside the first two.
        /// </summary>
        private async void Follow_Tapped(object sender, EventArgs e)
        {
			CMDevice lDevice = null;
			try
			{
                lDevice = App.Api.SelectedDevice;

				switch (mCache.Follow)
				{
					case FollowEnum.FollowMe:
						mCache.Follow = FollowEnum.FollowOff;
						break;
					case FollowEnum.FollowOff:
						mCache.Follow = FollowEnum.FollowOn;
						if (lDevice != null)
						{
							var lPosition = new Position(lDevice.Lat, lDevice.Lon);
							MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(lPosition, Distance.FromMiles(1)));
						}
						break;
					default:
						if (ApiAccess.LocationAllowed == true)
						{
							mCache.Follow = FollowEnum.FollowMe;
							// No region yet, or a 90-degree latitude span, is treated as the map not
							// yet having a real region, so a fixed 1-mile radius is used instead of
							// the visible one.
							if (MainMap.VisibleRegion == null || MainMap.VisibleRegion.LatitudeDegrees == 90)
								MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.Instance.CurrentLocation.Latitude, App.Instance.CurrentLocation.Longitude), Distance.FromMiles(1)));
							else
								MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.Instance.CurrentLocation.Latitude, App.Instance.CurrentLocation.Longitude), MainMap.VisibleRegion.Radius));
						}
						else
							mCache.Follow = FollowEnum.FollowOff;
						break;
				}
				imgFollow.Source = Xamarin.Forms.ImageSource.FromStream(() =>
				{
					return new MemoryStream(Convert.FromBase64String(App.FollowBase64(mCache.Follow)));
				});
				await App.Api.Storage.SaveToStorage(mCache);
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change follow mode", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Satellite true shows the hybrid map and false shows the street map; the choice is saved.
		/// </summary>
		private async void MapType_Tapped(object sender, EventArgs e)
        {
			try
			{
				mCache.Satellite = !mCache.Satellite;
				if (mCache.Satellite == true)
					MainMap.MapType = MapType.Hybrid;
				else
					MainMap.MapType = MapType.Street;
				imgMapType.Source = Xamarin.Forms.ImageSource.FromStream(() =>
				{
					return new MemoryStream(Convert.FromBase64String(App.SatelliteBase64(mCache.Satellite)));
				});
				await App.Api.Storage.SaveToStorage(mCache);
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change map type", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Flips traffic display, updates its icon and saves the setting.
		/// </summary>
		private async void Traffic_Tapped(object sender, EventArgs e)
		{
			try
			{
				mCache.Traffic = !mCache.Traffic;
				MainMap.IsTrafficVisible = mCache.Traffic;
				imgTraffic.Source = Xamarin.Forms.ImageSource.FromStream(() =>
				{
					return new MemoryStream(Convert.FromBase64String(App.TrafficBase64(mCache.Traffic)));
				});
				await App.Api.Storage.SaveToStorage(mCache);
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change traffic mode", LogItemTypeEnum.General);
			}
		}

		private void Route_Tapped(object sender, EventArgs e)
		{
			SetRoute(!mCache.Route);
		}

		/// <summary>
		/// A null Fences hides them. Fences are read from App.Api each time they are turned on, so
		/// they are current.
		/// </summary>
		private async void Fences_Tapped(object sender, EventArgs e)
		{
			try
			{
				mCache.ShowFencesOnMap = !mCache.ShowFencesOnMap;
				if (mCache.ShowFencesOnMap)
					MainMap.Fences = App.Api.Fences;
				else
					MainMap.Fences = null;
				await App.Api.Storage.SaveToStorage(mCache);
				imgFence.Source = Xamarin.Forms.ImageSource.FromStream(() =>
				{
					return new MemoryStream(Convert.FromBase64String(App.FenceBase64(mCache.ShowFencesOnMap)));
				});
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change fence mode", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Requests an alert change with SetAlert. On a null reply the user is told and the button
		/// is left unchanged. Otherwise the button shows the device's StartAlert: Disabled gives
		/// the arm image, Enabled the disarm image and Triggered the unarm image, the same mapping
		/// used elsewhere on this page.
		/// </summary>
		private async void Arm_Tapped(object sender, EventArgs e)
        {
			CMDevice lDevice = App.Api.SelectedDevice;
			int lAlert = 0;
			switch (lDevice.StartAlert)
            {
				case (int)AlertState.Disabled:
					lAlert = (int)AlertState.Enabled;
					break;
				case (int)AlertState.Enabled:
					lAlert = (int)AlertState.Triggered;
					break;
				case (int)AlertState.Triggered:
					lAlert = (int)AlertState.Disabled;
					break;
			}
			AlertMessageModel lMessage = await App.Api.SetAlert();
			
			if (lMessage == null)
            {
				await Application.Current.MainPage.DisplayAlert("", "Unable to set alert level at the moment", "OK");
				return;
			}
			else
            {
				switch (lDevice.StartAlert)
				{
					case (int)AlertState.Disabled:
						imgArm.Source = "armbtn.png";
						break;
					case (int)AlertState.Enabled:
						imgArm.Source = "disarmbtn.png";
						break;
					case (int)AlertState.Triggered:
						imgArm.Source = "unarm.png";
						break;
				}
				if (!string.IsNullOrEmpty(lMessage.Message))
					await Application.Current.MainPage.DisplayAlert("", lMessage.Message, "OK");
            }
		}

		/// <summary>
		/// Sets mCache.Route in memory only, without calling SaveToStorage. When routing is on and
		/// a device is selected, it asks for a route from the user's location to the device.
		/// Otherwise lRoute stays null, and assigning null to MainMap.Route removes the route. The
		/// icon follows the flag even if no route came back.
		/// </summary>
		private async void SetRoute(bool Routing)
		{
			CMDevice lDevice = null;
			List<Location> lRoute = null;
			try
			{
				lDevice = App.Api.SelectedDevice;
				mCache.Route = Routing;
				if (mCache.Route && lDevice != null)
				{
					lRoute = await App.Api.GetRoute(App.Instance.CurrentLocation, new Coordinates { Latitude = lDevice.Lat, Longitude = lDevice.Lon });
				}
				// Center and Radius have to fit the route before Route moves the map to them.
				if (lRoute != null && lRoute.Count > 0)
					MainMap.FitTo(lRoute);
				MainMap.Route = lRoute;
				imgRoute.Source = Xamarin.Forms.ImageSource.FromStream(() =>
				{
					return new MemoryStream(Convert.FromBase64String(App.RouteBase64(mCache.Route)));
				});
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to set route", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Opens a Google Maps street-view link built from the device's latitude, longitude and
		/// heading. Commas become dots because ToString uses the current culture, so a value such
		/// as 51,5 would break the query; it becomes 51.5.
		/// </summary>
		private void StreetView_Tapped(object sender, EventArgs e)
		{
			try
			{
				string lURI = "http://maps.google.com/maps?q=&layer=c&cbll=" + App.Api.SelectedDevice.Lat.ToString().Replace(",", ".") + "," +
					App.Api.SelectedDevice.Lon.ToString().Replace(",", ".") + "&cbp=12," + App.Api.SelectedDevice.Heading.ToString().Replace(",", ".") + ",0,0,0";
				Xamarin.Forms.Device.OpenUri(new System.Uri(lURI));
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting StreetView", LogItemTypeEnum.General);
			}
		}

		private void Commands_Tapped(object sender, EventArgs e)
        {
			try
			{
				CommandsPage lCommandsPage = new CommandsPage();
				Application.Current.MainPage.Navigation.PushModalAsync(lCommandsPage);
			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Commands", LogItemTypeEnum.General);
			}
		}



		/// <summary>
		/// Uses actLoading as a busy flag, like Reports_Tapped. An empty stream URL is reported and
		/// nothing opens. The spinner is stopped before the modal camera page is pushed.
		/// </summary>
		private async void Camera_Tapped(object sender, EventArgs e)
        {
			try
			{
                if (actLoading.IsRunning == false)
				{
					actLoading.IsRunning = true;

					var lURL = await App.Api.StreamUrl();
					if(string.IsNullOrEmpty(lURL))
                    {
						App.Api.ErrorHandler("Unable to contact the server at the moment. Please try again later.", LogItemTypeEnum.General);
						return;
                    }
					actLoading.IsRunning = false;
					var CameraPage = new CameraWebPage(lURL);
					await Application.Current.MainPage.Navigation.PushModalAsync(CameraPage);
				}

			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Camera", LogItemTypeEnum.General);
			}
			finally
            {
				actLoading.IsRunning = false;
			}
		}



		/// <summary>
		/// Emptying the search text makes FilterDevices bring back the group picker and apply the
		/// group filter.
		/// </summary>
		private void ClearFilter_Tapped(object sender, EventArgs e)
        {
			try
            {
				this.txtSearch.Text = "";
				FilterDevices();
			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Camera", LogItemTypeEnum.General);
			}
		}

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
			FilterDevices();
		}


        private void CmbGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
			FilterDevices();
        }

        /// <summary>
        /// Filters the items already shown in the list, not the full device list. GroupID 0 keeps
        /// them all; any other id keeps devices whose Groups list contains it. Setting Items to
        /// null before the new collection makes the list rebind.
        /// </summary>
        private void SelectGroup(CMGroup Group)
        {
			try
            {
				ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
				if(Group.GroupID == 0)
                {
                    foreach (CMDevice dev in lvwDevices.Items)
                    {
						lDevices.Add(dev);
                    }
				}
                else
                {
					foreach (CMDevice dev in lvwDevices.Items)
                    {
                        if (dev.Groups.Exists(x => x == Group.GroupID) == true)
                        {
							lDevices.Add(dev);
                        }
                    }
				}
				lvwDevices.Items = null;
				lvwDevices.Items = lDevices;
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting group", LogItemTypeEnum.General);
			}

        }
		/// <summary>
		/// Has two modes. With an empty search, the group row is shown at height 40 and the list
		/// shows all devices (group 0 or no group) or that group's members. With text, the group
		/// row collapses to 0, the clear button appears and the group is ignored. Any exception
		/// leaves the list unchanged.
		/// </summary>
		private void FilterDevices()
        {
			CMGroup lGroup = null;
			try
            {
				string lFilter;
				ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
				lFilter = txtSearch.Text;
				if (string.IsNullOrEmpty(lFilter))
				{
					if (cmbGroups.IsVisible == false)
                    {
						DeviceGrid.RowDefinitions[1].Height = 40;
						cmbGroups.IsVisible = true;
						imgClearFilter.IsVisible = false;
					}

					if(cmbGroups.SelectedItem is CMGroup)
						lGroup = (CMGroup)cmbGroups.SelectedItem;
					if (lGroup != null)
					{
						if(lGroup.GroupID == 0)
						{
							lDevices = this.BuildFilter(App.Api.Devices);
						}
						else
						{
							foreach (CMDevice dev in App.Api.Devices)
							{
								if (dev.Groups.Exists(x => x == lGroup.GroupID) == true)
								{
									lDevices.Add(dev);
								}
							}
						}
					}
					else
					{
						lDevices = this.BuildFilter(App.Api.Devices);
					}
				}
				else
				{
					if (cmbGroups.IsVisible == true)
					{
						DeviceGrid.RowDefinitions[1].Height = 0;
						cmbGroups.IsVisible = false;
						imgClearFilter.IsVisible = true;
					}
					// The match is a case-insensitive substring test on Name, UID or Driver, and
					// null fields are skipped. For example, "ab" matches a device named "Cabin".
					lFilter = lFilter.ToLower();
					foreach (CMDevice dev in App.Api.Devices)
					{
                        if ((dev.Name != null && dev.Name.ToLower().Contains(lFilter)) ||
							(dev.UID != null && dev.UID.ToLower().Contains(lFilter)) ||
							(dev.Driver != null && dev.Driver.ToLower().Contains(lFilter)))
                        {
							lDevices.Add(dev);
						}
					}
				}
				lvwDevices.Items = null;
				lvwDevices.Items = lDevices;
			}
			catch(Exception ex)
            {

            }
		}
		/// <summary>
		/// With AllDevices false it returns the Devices collection itself, not a copy. With true it
		/// builds a new collection that starts with an "All" entry (dbID -1) and then lists every
		/// device.
		/// </summary>
		private ObservableCollection<CMDevice> BuildFilter(ObservableCollection<CMDevice> Devices, bool AllDevices = false)
        {
			ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
			if (AllDevices)
			{
				lDevices.Add(new CMDevice { dbID = -1, Name = "All" });
				foreach (CMDevice dev in Devices) 
					lDevices.Add(dev);
			}
			else
				lDevices = Devices;
			return lDevices;
		}

		/// <summary>
		/// Does the same as the back button does from the map view: saves the map centre and
		/// returns to the device list.
		/// </summary>
		private void Back_Tapped(object sender, EventArgs e)
        {
			if (MainMap.VisibleRegion != null)
			{
				App.Api.MapPosition = new RalmeLio.Coordinates { Latitude = MainMap.VisibleRegion.Center.Latitude, Longitude = MainMap.VisibleRegion.Center.Longitude };
			}
			else
			{
				App.Api.MapPosition = new RalmeLio.Coordinates { Latitude = MainMap.Center.Latitude, Longitude = MainMap.Center.Longitude };
			}
			lvwDevices.SelectedItem = null;
			MapGrid.IsVisible = false;
			DeviceGrid.IsVisible = true;
		}

		private void MapPin_Clicked(object sender, EventArgs e)
		{

		}

		private async void ContentPage_Appearing(object sender, EventArgs e)
		{
			bool lRoute;
			try
			{
				// The pages opened over the map save their own settings in the stored cache, so it is
				// read again before the next map change saves it; the route is not stored and stays.
				if (mCache != null)
				{
					lRoute = mCache.Route;
					mCache = await App.Api.Storage.LoadFromStorage();
					mCache.Route = lRoute;
				}
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Switches to the map view with MainMap in one row (SelectAll spans six) and shows the
		/// device buttons. The map is cleared and handlers leave the previous device. If Device is
		/// non-null, it becomes the only device pin, the selected device and the binding context,
		/// and its drawer is rebuilt. A null Device leaves an empty device map.
		/// </summary>
		private async void SelectDevice(CMDevice Device, bool PanMap)
        {
			CMDevice lDevice = null;
			Grid.SetRowSpan(MainMap, 1);
			DeviceGrid.IsVisible = false;
			MapGrid.IsVisible = true;
			try
			{
				// Keeps the picker in step with the chosen device. The picker's change handler
				// then calls SelectDevice again with the same device, and this check stops it from
				// going further.
				if (cmbDevices.SelectedItem is CMDevice && (CMDevice)cmbDevices.SelectedItem != Device)
				{
					cmbDevices.SelectedItem = Device;
				}
				imgDevice.IsVisible = true;
				imgHistory.IsVisible = true;
				imgCommands.IsVisible = true;
				imgCamera.IsVisible = false;
				imgArm.IsVisible = false;
                if (ApiAccess.LocationAllowed == true)
                    imgRoute.IsVisible = true;
                else
                    imgRoute.IsVisible = false;
				imgStreet.IsVisible = true;

				ClearMap();
				MapDevStatusIcons.IsVisible = true;
				lDevice = App.Api.SelectedDevice;
				// A previously selected device loses its four handlers. With no previous device,
				// SelectAll may have hooked PositionChanged and IconChanged on every device, so
				// UnhookAll removes those.
				if (lDevice != null)
				{
					lDevice.PositionChanged -= Device_PositionChanged;
					lDevice.IconChanged -= Device_IconChanged;
					lDevice.AuxDataChanged -= Device_AuxDataChanged;
					lDevice.MotionAlarmChanged -= Device_MotionAlarmChanged;
				}
				else
				{
					UnhookAll();
				}
				DevStatusRow0.IsVisible = true;
				DevStatusRow1.IsVisible = true;

				// Any active route leads to the old device, so it is turned off. SetRoute is async
				// void and runs on its own.
				if (mCache != null && mCache.Route)
                {
					SetRoute(false);
                }
				if (Device != null)
				{
					imgCamera.IsVisible = Device.isCamera;
					lblAccuracy.IsVisible = Device.PositionAccuracy > 0;
					if(App.Api.CurrentLogin.ShowStartAlerts)
                    {
						imgArm.IsVisible = true;
						switch (Device.StartAlert)
                        {
							case (int)AlertState.Disabled:
								imgArm.Source = "armbtn.png";
								break;
							case (int)AlertState.Enabled:
								imgArm.Source = "disarmbtn.png";
								break;
							case (int)AlertState.Triggered:
								imgArm.Source = "unarm.png";
								break;
                        }
                    }
						

					// Hooked here so that only the selected device's changes reach the single pin
					// and the status controls. They are removed again on the next selection.
					Device.PositionChanged += Device_PositionChanged;
					Device.IconChanged += Device_IconChanged;
					Device.AuxDataChanged += Device_AuxDataChanged;
					Device.MotionAlarmChanged += Device_MotionAlarmChanged;
					var lPosition = new Position(Device.Lat, Device.Lon);
					CMMarker lMarker = new CMMarker
					{
						Type = PinType.Place,
						Position = lPosition,
						Label = Device.Name,
						Address = Device.Address,
						Id = Device.UID,
						DBID = Device.dbID,
						Image = Device.MapImage,
						Radius = Device.PositionAccuracy,
						PositionType = Device.PositionType

                    };
					MainMap.Pins.Add(lMarker);
					if(App.Api != null)
					    App.Api.SelectedDevice = Device;
					MapGrid.BindingContext = Device;
					imgExtras.IsVisible = true;
					SelectAuxData(Device);
					// Unless following the user, the map centres on the device with a half-mile
					// radius. The first load waits before MoveToRegion.
					if (mCache != null && mCache.Follow != FollowEnum.FollowMe)
					{
						MainMap.Center = lPosition;
						if (this.FirstMapLoad)
                        {
							FirstMapLoad = false;
							await Task.Delay(FmapTimeout);
                        }
						MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(lPosition, Distance.FromMiles(.5)));
					}
					if(Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                    {
						if (mCache.ShowFencesOnMap)
							MainMap.Fences = App.Api.Fences;
					}
				}
			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting device B", LogItemTypeEnum.General);
            }
		}

        /// <summary>
        /// Updates the arm button when the device's alarm state changes, using the same image
        /// mapping as Arm_Tapped. It hides the button when the login does not show start alerts.
        /// </summary>
        private void Device_MotionAlarmChanged(CMDevice Device)
        {
			if (App.Api.CurrentLogin.ShowStartAlerts)
			{
				imgArm.IsVisible = true;
				switch (Device.StartAlert)
				{
					case (int)AlertState.Disabled:
						imgArm.Source = "armbtn.png";
						break;
					case (int)AlertState.Enabled:
						imgArm.Source = "disarmbtn.png";
						break;
					case (int)AlertState.Triggered:
						imgArm.Source = "unarm.png";
						break;
				}
			}
            else
            {
				imgArm.IsVisible = false;
			}
		}

        /// <summary>
        /// Rebuilds the device picker from the list's items with "All" first, then selects the
        /// tapped device, which runs cmbDevices_SelectedIndexChanged and so SelectDevice. When the
        /// list selection is cleared, the picker gets null and its handler does nothing.
        /// </summary>
        private void lvwDevices_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
			CMDevice lDevice = null;
			ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
			try
			{
				if (lvwDevices.SelectedItem is CMDevice)
					lDevice = (CMDevice)lvwDevices.SelectedItem;
				lDevices.Add(new CMDevice { dbID = -1, Name = "All" });
				cmbDevices.ItemsSource = null;
				foreach (var item in lvwDevices.ItemsSource)
				{
					lDevices.Add((CMDevice)item);
				}
				cmbDevices.ItemsSource = lDevices;
				cmbDevices.SelectedItem = lDevice;
			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred during device selection", LogItemTypeEnum.General);
			}
		}



        private void Device_IconChanged(CMDevice Device)
        {
			try
			{
				// Finds the device's pin by dbID. Other-user markers are skipped because their
				// DBID holds a user ID.
				var lPin = MainMap.Pins.OfType<CMMarker>().FirstOrDefault(x => !x.IsUser && x.DBID == Device.dbID);
				if (lPin != null)
				{
					lPin.Image = Device.MapImage;
				}
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while updating map icon", LogItemTypeEnum.General);
			}
		}

        /// <summary>
        /// Copies the device's new position, fix type, address and accuracy radius onto its pin and
        /// calls Move. In FollowOn mode the map recentres on the pin and keeps its radius, or uses
        /// 1 mile when the span is 90 degrees. The arm button changes only for the selected device,
        /// so in the all-devices view it is left alone.
        /// </summary>
        private void Device_PositionChanged(CMDevice Device)
        {
			try
			{
				var lPin = MainMap.Pins.OfType<CMMarker>().FirstOrDefault(x => !x.IsUser && x.DBID == Device.dbID);
				if (lPin != null)
				{
					lPin.Position = new Position(Device.Lat, Device.Lon);
					lPin.PositionType = Device.PositionType;
					lPin.Address = Device.Address;
					lPin.Radius = Device.PositionAccuracy;
					lblAccuracy.IsVisible = Device.PositionAccuracy > 0;
					lPin.Move();
					if (mCache.Follow == FollowEnum.FollowOn)
					{
						if (App.Api.SelectedDevice != null && MainMap.VisibleRegion != null)
						{
							if (MainMap.VisibleRegion.LatitudeDegrees == 90)
								MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(lPin.Position, Distance.FromMiles(1)));
							else
								MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(lPin.Position, MainMap.VisibleRegion.Radius));
						}
					}
					if (Device == App.Api.SelectedDevice && App.Api.CurrentLogin.ShowStartAlerts)
					{
						imgArm.IsVisible = true;
						switch (Device.StartAlert)
						{
							case (int)AlertState.Disabled:
								imgArm.Source = "armbtn.png";
								break;
							case (int)AlertState.Enabled:
								imgArm.Source = "disarmbtn.png";
								break;
							case (int)AlertState.Triggered:
								imgArm.Source = "unarm.png";
								break;
						}
					}
					else if (Device == App.Api.SelectedDevice)
					{
						imgArm.IsVisible = false;
					}

				}
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while updating map position", LogItemTypeEnum.General);
			}
		}

        private void cmbDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
			CMDevice lDevice = null;

			try
			{
				if (cmbDevices.SelectedItem is CMDevice)
				{
					lDevice = (CMDevice)cmbDevices.SelectedItem;
				}
				if (lDevice != null)
				{
					// dbID -1 marks the "All" entry that BuildFilter and the list handlers put
					// first.
					if (lDevice.dbID == -1)
						SelectAll();
					else
						SelectDevice(lDevice, true);
				}
			}
			catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting device A", LogItemTypeEnum.General);
			}
		}

		/// <summary>
		/// Shows every device in the picker on a full-height map. Device buttons are hidden, the
		/// drawer is closed and emptied, and the selected device is cleared. Each real device is
		/// hooked for position and icon changes and gets a pin. The map then fits the bounding box
		/// of their positions.
		/// </summary>
		private async void SelectAll()
		{
			Double lMinLat = Double.MaxValue;
			Double lMinLon = Double.MaxValue;
			Double lMaxLat = Double.MinValue;
			Double lMaxLon = Double.MinValue;
			Double lLat = 0;
			Double lLon = 0;
			Double lRadius = 1;
			try
			{
				Xamarin.Forms.Grid.SetRowSpan(MainMap, 6);
				DeviceGrid.IsVisible = false;
				MapGrid.IsVisible = true;
				try
				{
					imgDevice.IsVisible = false;
					imgHistory.IsVisible = false;
					imgCommands.IsVisible = false;
					imgRoute.IsVisible = false;
					imgStreet.IsVisible = false;
					imgCamera.IsVisible = false;
					imgArm.IsVisible = false;
					MapDevStatusIcons.IsVisible = false;
					imgExtras.IsVisible = false;
					mDrawerOpen = false;
					SelectAuxData(null);
					DevStatusRow0.IsVisible = false;
					DevStatusRow1.IsVisible = false;
					var lDevice = App.Api.SelectedDevice;
					if (lDevice != null)
					{
						lDevice.PositionChanged -= Device_PositionChanged;
						lDevice.IconChanged -= Device_IconChanged;
						lDevice.AuxDataChanged -= Device_AuxDataChanged;
						lDevice.MotionAlarmChanged -= Device_MotionAlarmChanged;
					}
					else
					{
						UnhookAll();
					}
					ClearMap();
					App.Api.SelectedDevice = null;
					foreach(var item in cmbDevices.ItemsSource)
                    {
						CMDevice Device = (CMDevice)item;
						// A dbID above 0 skips the "All" entry.
						if (Device.dbID > 0)
						{
							Device.PositionChanged += Device_PositionChanged;
							Device.IconChanged += Device_IconChanged;

							var lPosition = new Position(Device.Lat, Device.Lon);
							CMMarker lMarker = new CMMarker
							{
								Type = PinType.Place,
								Position = lPosition,
								Label = Device.Name,
								Address = Device.Address,
								Id = Device.UID,
								DBID = Device.dbID,
								Image = Device.MapImage,
								Radius = Device.PositionAccuracy,
								PositionType = Device.PositionType
							};
							MainMap.Pins.Add(lMarker);
							// A latitude or longitude of exactly 0 is treated as no fix. Such a
							// device still gets a pin but is left out of the bounds.
							if (lPosition.Latitude != 0 && lPosition.Longitude != 0)
							{
								if (lPosition.Latitude < lMinLat)
									lMinLat = lPosition.Latitude;
								if (lPosition.Latitude > lMaxLat)
									lMaxLat = lPosition.Latitude;
								if (lPosition.Longitude < lMinLon)
									lMinLon = lPosition.Longitude;
								if (lPosition.Longitude > lMaxLon)
									lMaxLon = lPosition.Longitude;
							}
						}

					}
					// With no usable position there is nothing to fit, and the map stays where it is.
					if (lMinLat == Double.MaxValue)
						return;
					lLat = (lMinLat + lMaxLat) / 2.0;
					lLon = (lMinLon + lMaxLon) / 2.0;
					Double lD1 = CMMap.GetDistance(lLat, lLon, lMinLat, lMinLon);
					Double lD2 = CMMap.GetDistance(lLat, lLon, lMinLat, lMaxLon);
					Double lD3 = CMMap.GetDistance(lLat, lLon, lMaxLat, lMinLon);
					Double lD4 = CMMap.GetDistance(lLat, lLon, lMaxLat, lMaxLon);
					// The radius is the largest distance from the box centre to a corner, times
					// 1.2 for margin, and it is passed on as kilometres. For example, devices at
					// (10,20) and (12,24) give a centre of (11,22), and the largest of the four
					// corner distances, times 1.2, becomes the radius.
					lRadius = Math.Max(lD1, Math.Max(lD2, Math.Max(lD3, lD4))) * 1.2;
					MainMap.Radius = lRadius;
					MainMap.Center = new Position(lLat, lLon);
                    if (this.FirstMapLoad)
                    {
						FirstMapLoad = false;
						await Task.Delay(FmapTimeout);
					}
					MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lLat, lLon), Distance.FromKilometers(lRadius)));
				}
				catch (Exception ex)
				{
					App.Api.ErrorHandler(ex.Message + " occurred while selecting all", LogItemTypeEnum.General);
				}
			}
			catch(Exception e)
            {
				App.Api.ErrorHandler(e.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}

        }

		/// <summary>Takes off the handlers that SelectAll put on every device.</summary>
		private void UnhookAll()
		{
			foreach (CMDevice lDevice in App.Api.Devices)
			{
				lDevice.PositionChanged -= Device_PositionChanged;
				lDevice.IconChanged -= Device_IconChanged;
			}
		}

		/// <summary>
		/// When other app users are shown, only non-user markers are removed, walking backwards so
		/// removals do not skip pins. Otherwise MainMap.Clear is called.
		/// </summary>
		private void ClearMap()
        {
			try
            {
				if (App.Api.CurrentLogin.ShowOtherAppUsers)
				{
					for (int i = MainMap.Pins.Count - 1; i >= 0; i--)
					{
						var current = MainMap.Pins[i];
						if (current is CMMarker)
						{
							var pin = (CMMarker)current;
							if (!pin.IsUser)
								MainMap.Pins.Remove(current);
						}
					}
				}
				else
				{
					MainMap.Clear();
				}
			}
            catch(Exception ex)
            {
				App.Api.ErrorHandler(ex.Message + " occurred while clearing map", LogItemTypeEnum.General);
			}
		}
		/// <summary>
		/// Caps the aux scroll view at a third of the page height; on a 900-unit page that is 300.
		/// LoadAuxData sets HeightRequest back to -1 before each rebuild.
		/// </summary>
		private void ExtrasGrid_SizeChanged(object sender, EventArgs e)
        {
			double max = this.Height;
			if(this.AuxScroll.Height > max/3)
            {
				this.AuxScroll.HeightRequest = max / 3;
            }
        }
	}
}
