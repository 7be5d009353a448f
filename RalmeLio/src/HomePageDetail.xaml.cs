/*
 * Drives a device tracking map page. On construction it loads the stored settings cache, fills the
 * group and device pickers, and hooks map, device and app events. Choosing a device in the list
 * rebuilds the device picker, and that picker's change handler either shows one device, with a
 * drawer of auxiliary values, or handles the "All" entry (dbID -1) by fitting every listed device
 * into one view. The cached settings object is shared by the toolbar toggles: each flips a
 * setting, updates the map and icon, and saves the cache. DeviceGrid and MapGrid are shown in
 * turn; going back from the map returns to the list, and going back from the list logs out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using GalaSoft.MvvmLight.Messaging;

namespace RalmeLio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class HomePageDetail : ContentPage
	{
		/// <summary>
		/// Settings loaded from storage by LoadPage and reloaded by ContentPage_Appearing; it stays
		/// null until the first load's await completes.
		/// </summary>
		CacheModel mCache;
		ILocation mLocation;
		/// <summary>
		/// Markers for other app users, kept in step with MainMap.Pins by Api_OtherUsersUpdated;
		/// ClearMap leaves these pins in place when other users are shown.
		/// </summary>
		List<CMMarker> mOtherUsers;
		/// <summary>
		/// Bytes of the embedded otheruser.png, read when the first new other user arrives and
		/// shared by every such marker after that.
		/// </summary>
		byte[] mOtherUserImage;
		/// <summary>
		/// Whether the auxiliary drawer is open. Extras_Tapped toggles it and SelectAll forces it
		/// closed. LoadAuxData and Device_AuxDataChanged read it to decide whether to build or
		/// refresh the drawer rows.
		/// </summary>
		bool mDrawerOpen;
		/// <summary>Counts the drawer builds; a build that a later one has overtaken adds no more rows.</summary>
		int mAuxBuild;
		/// <summary>
		/// Stays true until the first single-device or all-devices view is shown; only that first
		/// view waits FmapTimeout milliseconds before MoveToRegion.
		/// </summary>
		bool FirstMapLoad = true;
		int FmapTimeout = 500;

		public HomePageDetail ()
		{
			// LoadPage is async void, so the constructor returns before the cache and pickers are
			// loaded.
			InitializeComponent ();
			// Keeps the page content out of the iOS unsafe areas.
			On<iOS> ().SetUseSafeArea (true);
			LoadPage ();
		}

		async void LoadPage()
		{
			List<CMGroup> lGroups = new List<CMGroup>();
			try
			{
				mCache = await App.Api.Storage.LoadFromStorage();
				mOtherUsers = new List<CMMarker>();
				// The stored zoom is a percentage, so 150 becomes 1.5; zero or a negative value
				// leaves the app's current zoom unchanged.
				if (mCache.MapIconZoom > 0)
				{
					App.Instance.MapIconZoom = mCache.MapIconZoom / 100.0;
				}

				// GroupID 0 is the everything group that FilterDevices shows as the full list.
				lGroups.Add(new CMGroup () { GroupID = 0, GroupName = App.Api.CurrentLogin.AllText });
				if (App.Api.CurrentLogin.Groups != null)
				{
					lGroups.AddRange(App.Api.CurrentLogin.Groups);
				}
				cmbGroups.ItemsSource = lGroups;
				// Index 0 is the everything group added just above.
				cmbGroups.SelectedIndex = 0;
				// The picker gets a leading "All" entry with dbID -1, followed by every device.
				cmbDevices.ItemsSource = BuildFilter(App.Api.Devices, true);

				// The handlers are attached only after the pickers are filled, so filling
				// cmbDevices above does not run cmbDevices_SelectedIndexChanged.
				lvwDevices.ItemSelected += this.lvwDevices_ItemSelected;
				cmbDevices.SelectedIndexChanged += this.cmbDevices_SelectedIndexChanged;
				MainMap.DeviceSelected += MainMap_DeviceSelected;
				App.Api.DebugMessage += Api_DebugMessage;
				App.Api.OtherUsersUpdated += Api_OtherUsersUpdated;
				App.Instance.ZoomUpdated += Instance_ZoomUpdated;
				App.Instance.CurrentLocationChanged += CurrentLocationChanged;

				// The user's own location dot is shown only when location access is allowed.
				MainMap.IsShowingUser = ApiAccess.LocationAllowed;
				MainMap.MapType = mCache.Satellite ? MapType.Hybrid : MapType.Street;
				MainMap.IsTrafficVisible = mCache.Traffic;
				if (mCache.ShowFencesOnMap)
				{
					MainMap.Fences = App.Api.Fences;
				}
				// Each lambda runs when the image opens its stream, so it decodes the Base64 icon
				// for the setting's value at that moment.
				imgFollow.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FollowBase64(mCache.Follow))));
				imgMapType.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.SatelliteBase64(mCache.Satellite))));
				imgTraffic.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.TrafficBase64(mCache.Traffic))));
				imgFence.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FenceBase64(mCache.ShowFencesOnMap))));
				imgRoute.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.RouteBase64(mCache.Route))));
			}
			catch (Exception ex)
			{
				// If an error is reported here, later setup steps in the try block did not run, so
				// some handlers may not be attached.
				App.Api.ErrorHandler(ex.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}
		}

		protected override bool OnBackButtonPressed ()
		{
			// VisibleRegion is null until the map has laid out a region, so the map's Center is
			// saved instead in that case.
			if (MainMap.VisibleRegion != null) {
				App.Api.MapPosition = new Coordinates () { Latitude = MainMap.VisibleRegion.Center.Latitude, Longitude = MainMap.VisibleRegion.Center.Longitude };
			} else {
				App.Api.MapPosition = new Coordinates () { Latitude = MainMap.Center.Latitude, Longitude = MainMap.Center.Longitude };
			}
			// A back press on the list logs out, and a back press on the map returns to the list.
			if (!MapGrid.IsVisible) {
				LogOut ();
			} else {
				// Clearing the selection lets the same device be chosen again, because
				// ItemSelected is raised only when the selection changes.
				this.lvwDevices.SelectedItem = null;
				MapGrid.IsVisible = false;
				DeviceGrid.IsVisible = true;
			}
			// Returning true stops the platform from doing its own back navigation.
			return true;
		}

		private async void LogOut()
		{
			try {
				// Cleanup and the switch to MainPage happen only when Logout reports success.
				if (App.Api.Logout ()) {
					// The handlers are removed before the sources are cleared, so clearing them
					// cannot start a device selection.
					lvwDevices.ItemSelected -= this.lvwDevices_ItemSelected;
					lvwDevices.Items = null;
					cmbDevices.SelectedIndexChanged -= this.cmbDevices_SelectedIndexChanged;
					cmbDevices.ItemsSource = null;
					Application.Current.MainPage = new MainPage (null, true);
				}
			}
			catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred during logout", LogItemTypeEnum.General);
			}
		}

		void Menu_Tapped(object sender, EventArgs e)
		{
			// Opens the menu pane only when the main page is a HomePage; otherwise the tap does
			// nothing.
			if (Application.Current.MainPage is HomePage) 
			{
				((HomePage)Application.Current.MainPage).IsPresented = true;
			}
		}

		async void Extras_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The icon's IsEnabled flag works as a guard: it stays false while a build runs,
				// so repeated taps are ignored until the finally block enables it again.
				if(imgExtras.IsEnabled)
				{
					actLoading.IsRunning = true;
					imgExtras.IsEnabled = false;
					// The flag is flipped before LoadAuxData runs, so that call builds rows when
					// the drawer opens and only clears them when it closes.
					mDrawerOpen = !mDrawerOpen;
					CMDevice device = App.Api.SelectedDevice;
					if(device.AuxDataInfo == null || device.AuxDataInfo.Count == 0)
					{
						// The full value rows are requested only when the device has auxiliary
						// items; otherwise only the last-comm row is built.
						await LoadAuxData(device, false);
					}
					else
					{
						await LoadAuxData(device, true);
					}
				}
			}
			catch(Exception) {}
			finally
			{
				actLoading.IsRunning = false;
				imgExtras.IsEnabled = true;
			}
		}

		void SelectAuxData(CMDevice Device)
		{
			try
			{
				if(Device == null || Device.AuxDataInfo == null || Device.AuxDataInfo.Count == 0)
				{
					// LoadAuxData is started without awaiting it, so the caller continues while
					// row images load; LoadAuxData reports its own errors. SelectAll sets
					// mDrawerOpen to false before it passes null, so LoadAuxData does not read the
					// null device.
					LoadAuxData(Device, false);
				}
				else
				{
					LoadAuxData(Device, true);
				}
			}
			catch(Exception) {}
		}

		void Device_AuxDataChanged(CMDevice Device)
		{
			try
			{
				int count = 0;
				// Refreshes the open drawer in place. Row 0 is the last-comm row, and each later
				// row holds either one or two image-and-label pairs.
				if(mDrawerOpen && Device != null)
				{
					Grid lGrid = (Grid)ExtrasGrid.Children[0];
					Label lValue = (Label)lGrid.Children[1];
					lValue.Text = Device.LastCommTimeString;
					if(Device.AuxDataInfo != null && Device.AuxDataInfo.Count > 0)
					{
						// Counts the items the rows show. A row with more than one child holds one
						// item, and a row with more than three holds two. For example, 5 items
						// build rows of 4, 4 and 2 children, which count as 2 + 2 + 1 = 5.
						for(int cnt = 1; cnt < ExtrasGrid.Children.Count; cnt++)
						{
							lGrid = (Grid)ExtrasGrid.Children[cnt];
							if(lGrid.Children.Count > 1) count++;
							if(lGrid.Children.Count > 3) count++;
						}
						if(count!= Device.AuxDataInfo.Count)
						{
							// A different item count, including rows not yet built or a build
							// still in progress, leads to a full rebuild rather than an in-place
							// update.
							LoadAuxData(Device, true);
						}
						else
						{
							count = 0;
							for(int cnt = 1; cnt < ExtrasGrid.Children.Count; cnt++)
							{
								lGrid = (Grid)ExtrasGrid.Children[cnt];
								// Children 1 and 3 of a row are its labels. Items are written in
								// order across and then down, matching how LoadAuxData paired
								// them.
								lValue = (Label)lGrid.Children[1];
								lValue.Text = Device.AuxDataInfo[count].Text;
								count++;
								if(lGrid.Children.Count > 3)
								{
									lValue = (Label)lGrid.Children[3];
									lValue.Text = Device.AuxDataInfo[count].Text;
									count++;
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

		async Task LoadAuxData(CMDevice Device, bool AuxData)
		{
			// Each call takes a new build number. A call whose number is no longer current when it
			// is ready to add a row returns without adding it.
			int lBuild = ++mAuxBuild;
			try
			{
				// -1 returns the scroll view to automatic height, so ExtrasGrid_SizeChanged can
				// apply its cap again for the new content.
				AuxScroll.HeightRequest = -1;
				// The grid is cleared before the first await, so the newest call always starts
				// from an empty drawer.
				ExtrasGrid.Children.Clear();

				if (mDrawerOpen) 
				{
					Grid lGrid = new Grid () { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 30, MinimumHeightRequest = 30 };
					Label lHeader = new Label () { TextColor = Color.FromHex("FF9600"), HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Fill };
					Label lValue = new Label () { TextColor = Color.FromHex("FF9600"), HorizontalOptions = LayoutOptions.Fill, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Fill };
					lHeader.Text = "Last Comm Time:";
					lValue.Text = Device.LastCommTimeString;
					lGrid.Children.Add (lHeader);
					lGrid.Children.Add (lValue);
					Grid.SetColumn (lHeader, 0);
					Grid.SetColumn (lValue, 1);
					ExtrasGrid.Children.Add (lGrid);

					if(AuxData)
					{
						// Items are laid out two per row in columns 0–1 and 2–3. For example, 3
						// items give one row with items 0 and 1 and a second row with item 2
						// alone.
						for (int cnt = 0; cnt < Device.AuxDataInfo.Count; cnt += 2) 
						{
							AuxDataModel lAux = Device.AuxDataInfo[cnt];
							lGrid = new Grid () { HorizontalOptions = LayoutOptions.Fill, HeightRequest = 20, MinimumHeightRequest = 20};
							// Each row has four columns: 60-unit icon columns and star-sized text
							// columns that share the remaining width.
							lGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(60)});
							lGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = GridLength.Star});
							lGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(60)});
							lGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = GridLength.Star});
							Image lImage = new Image ();
							lValue = new Label () { TextColor = Color.White, VerticalOptions = LayoutOptions.Fill, VerticalTextAlignment = TextAlignment.Center };
							// Awaiting the image lookup gives control back to the UI loop, so
							// another call can clear ExtrasGrid meanwhile; this one then stops
							// before adding its row.
							lImage.Source = await App.Api.AuxImages.GetImageByName(Device, lAux.Image);
							lValue.Text = lAux.Text;
							lGrid.Children.Add (lImage);
							lGrid.Children.Add (lValue);
							Grid.SetColumn (lImage, 0);
							Grid.SetColumn (lValue, 1);
							if(cnt + 1 < Device.AuxDataInfo.Count)
							{
								lAux = Device.AuxDataInfo[cnt + 1];
								lImage = new Image ();
								lValue = new Label () { TextColor = Color.White };
								lImage.Source = await App.Api.AuxImages.GetImageByName(Device, lAux.Image);
								lValue.Text = lAux.Text;
								lGrid.Children.Add (lImage);
								lGrid.Children.Add (lValue);
								Grid.SetColumn (lImage, 2);
								Grid.SetColumn (lValue, 3);
							}
							// Checked after both image awaits, just before the row is added. A
							// newer build may have cleared the grid in the meantime.
							if (lBuild != mAuxBuild)
								return;
							ExtrasGrid.Children.Add (lGrid);
						}
					}
					imgExtras.BackgroundColor = Color.FromHex ("555555");
					// The extra bottom padding is applied only when there are value rows below the
					// last-comm row.
					if (Device.AuxDataInfo == null || Device.AuxDataInfo.Count == 0)
					{
						ExtrasGrid.Padding = new Thickness (0, 0, 0, 0);
					} else
					{
						ExtrasGrid.Padding = new Thickness (0, 0, 0, 10);
					}
				} 
				else 
				{
					imgExtras.BackgroundColor = Color.Transparent;
					ExtrasGrid.Padding = new Thickness (0, 0, 0, 0);
				}
				// Stops the map from moving back to its last region when the drawer's row changes
				// size.
				MainMap.MoveToLastRegionOnLayoutChange = false;
				if(mDrawerOpen)
				{
					// Row 1 takes the remaining height and row 2 sizes to its content, so the map
					// shrinks as the drawer grows.
					MapGrid.RowDefinitions [1].Height = new GridLength (1, GridUnitType.Star);
					MapGrid.RowDefinitions [2].Height = new GridLength (1, GridUnitType.Auto);
				}
				else
				{
					MapGrid.RowDefinitions[1].Height = new GridLength (1, GridUnitType.Star);
					MapGrid.RowDefinitions[2].Height = new GridLength (1, GridUnitType.Auto);
				}
			}
			catch(Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while loading auxiliary data", LogItemTypeEnum.General);
			}
		}

		void Api_OtherUsersUpdated(List<AppUserLocations> Users)
		{
			CMMarker lMarker;
			try
			{
				// A null list changes nothing, so existing other-user markers stay on the map.
				if(Users != null)
				{
					foreach(AppUserLocations User in Users)
					{
						if(User.Show)
						{
							Position lPosition = new Position (User.Lat, User.Lon);
							// Markers are matched to users by DBID, which holds the user's ID. A
							// known user's marker is moved rather than created again.
							lMarker = mOtherUsers.Find (x => x.DBID == User.ID);
							if (lMarker == null) 
							{
								// If the embedded resource is missing, the image stays null, and
								// the next new user triggers another attempt to read it.
								if (mOtherUserImage == null) 
								{
									using (var otherUserStream = Assembly.GetExecutingAssembly ().GetManifestResourceStream (ApiAccess.ResourceSource + "otheruser.png")) 
									{
										if (otherUserStream != null) 
										{
											mOtherUserImage = new byte[otherUserStream.Length];
											otherUserStream.Position = 0;
											otherUserStream.Read (mOtherUserImage, 0, (int)otherUserStream.Length);
										}
									}
								}
								lMarker = new CMMarker
								{
									Type = PinType.Place,
									Position = lPosition,
									Label = User.Name,
									Id = User.ID,
									DBID = User.ID,
									Image = mOtherUserImage,
									IsUser = true
								};
								mOtherUsers.Add(lMarker);
								MainMap.Pins.Add (lMarker);
							} 
							else 
							{
								lMarker.Position = lPosition;
							}
						}
					}
					// Runs backwards so that RemoveAt does not shift markers that have not been
					// checked yet. Markers whose user is missing from the list or has Show set to
					// false are removed from both the map and mOtherUsers.
					for(int cnt = mOtherUsers.Count - 1; cnt >= 0; cnt--)
					{
						lMarker = mOtherUsers[cnt];
						AppUserLocations lUser = Users.Find(x => x.ID == lMarker.DBID);
						if (lUser == null || !lUser.Show)
						{
							MainMap.Pins.Remove (lMarker);
							mOtherUsers.RemoveAt (cnt);
						}
					}
				}
			}
			catch(Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while loading map page", LogItemTypeEnum.General);
			}
		}

		void Instance_ZoomUpdated (object sender, EventArgs e)
		{
			try
			{
				// Runs after the app's map icon zoom changes. The typed foreach casts every pin to
				// CMMarker.
				foreach(CMMarker lMarker in MainMap.Pins)
				{
					lMarker.Update();
				}
			}
			catch (Exception) 
			{
			}
		}

		void MainMap_DeviceSelected(CMDevice Device)
		{
			SelectDevice(Device, true);
		}

		void Api_DebugMessage(string Message)
		{
			lblBanner.Text = Message;
			// The banner is shown only while the message is non-empty.
			lblBanner.IsVisible = (!string.IsNullOrEmpty (Message));
		}

		void CurrentLocationChanged(Coordinates Location)
		{
			try
			{
				// Follows the user's location only in FollowMe mode, and keeps the current radius
				// so the zoom level is unchanged.
				if(mCache.Follow == FollowEnum.FollowMe && MainMap.VisibleRegion != null)
				{
					MainMap.MoveToRegion (MapSpan.FromCenterAndRadius (new Position (Location.Latitude, Location.Longitude), MainMap.VisibleRegion.Radius));
				}
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred during location change", LogItemTypeEnum.General);
			}
		}

		void AccountSettings_Tapped(object sender, EventArgs e)
		{
			try
			{
				// A new settings page is created on every tap. Its LoggedOut and FencesUpdated
				// events drive this page's logout and fence refresh.
				SettingsPage page = new SettingsPage();
				page.LoggedOut += LSettings_LoggedOut;
				page.FencesUpdated += LSettings_FencesUpdated;
				Application.Current.MainPage.Navigation.PushModalAsync(page);
			}
			catch (Exception) {}
		}

		void LSettings_FencesUpdated (object sender, EventArgs e)
		{
			MainMap.Fences = App.Api.Fences;
		}

		void AllDevices_Tapped(object sender, EventArgs e)
		{
			ObservableCollection<CMDevice> vDevices = new ObservableCollection<CMDevice>();

			try
			{
				// Rebuilds the device picker from the devices now listed, with the "All" sentinel
				// first.
				vDevices.Add(new CMDevice () { dbID = -1, Name = "All" });
				cmbDevices.ItemsSource = null;
				foreach (CMDevice device in lvwDevices.ItemsSource) 
				{
					vDevices.Add(device);
				}
				cmbDevices.ItemsSource = vDevices;
				// Setting -1 before 0 makes the index change even when 0 was already selected, so
				// SelectAll runs again.
				if(cmbDevices.SelectedIndex == 0)
				{
					cmbDevices.SelectedIndex = -1;
				}
				cmbDevices.SelectedIndex = 0;
			}
			catch(Exception) {}
		}

		async void LSettings_LoggedOut(object sender, EventArgs e)
		{
			try
			{
				// Does the same as LogOut, except that the new main page is given the login page's
				// background colour.
				if (App.Api.Logout ()) {
					lvwDevices.ItemSelected -= this.lvwDevices_ItemSelected;
					lvwDevices.Items = null;
					cmbDevices.SelectedIndexChanged -= this.cmbDevices_SelectedIndexChanged;
					cmbDevices.ItemsSource = null;
					Application.Current.MainPage = new MainPage (ApiAccess.LoginPageBackColor, true);
				}
			}
			catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred during logout", LogItemTypeEnum.General);
			}
		}

		void DeviceSettings_Tapped (object sender, EventArgs e)
		{
			try
			{
				DevicePage page = new DevicePage();
				Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page);
			} catch (Exception) {
			}
		}

		void History_Tapped (object sender, EventArgs e)
		{
			try
			{
				HistoryPage page = new HistoryPage();
				Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page);
			} catch (Exception) {
			}
		}

		async void Follow_Tapped(object sender, EventArgs e)
		{
			CMDevice device = null;
			try
			{
				device = App.Api.SelectedDevice;
				// Cycles Off to On to Me and back to Off. On goes straight to Off when location
				// access is not allowed. On centres the map on the selected device with a 1 mile
				// radius, and Me centres it on the user.
				switch(mCache.Follow)
				{
				case FollowEnum.FollowOff:
					mCache.Follow = FollowEnum.FollowOn;
					if(device != null)
					{
						Position lPosition = new Position(device.Lat, device.Lon);
						MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(lPosition, Xamarin.Forms.Maps.Distance.FromMiles(1)));
					}
					break;
				case FollowEnum.FollowOn:
					if(ApiAccess.LocationAllowed)
					{
						mCache.Follow = FollowEnum.FollowMe;
						// No visible region yet, or one of 90 latitude degrees, is treated as the
						// map not yet being zoomed in, so a 1 mile region is used instead of
						// keeping the current radius.
						if(MainMap.VisibleRegion == null || MainMap.VisibleRegion.LatitudeDegrees == 90)
						{
							MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.Instance.CurrentLocation.Latitude, App.Instance.CurrentLocation.Longitude), Xamarin.Forms.Maps.Distance.FromMiles(1)));
						}
						else
						{
							MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.Instance.CurrentLocation.Latitude, App.Instance.CurrentLocation.Longitude), MainMap.VisibleRegion.Radius));
						}
					}
					else
					{
						mCache.Follow = FollowEnum.FollowOff;
					}
					break;
				case FollowEnum.FollowMe:
					mCache.Follow = FollowEnum.FollowOff;
					break;
				}
				imgFollow.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FollowBase64(mCache.Follow))));
				// The new follow mode is saved with the rest of the cache so that it is still set
				// the next time the cache is loaded.
				await App.Api.Storage.SaveToStorage (mCache);
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change follow mode", LogItemTypeEnum.General);
			}
		}

		async void MapType_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Satellite view is shown as the hybrid map type, and the chosen type is saved so
				// LoadPage restores it.
				mCache.Satellite = !mCache.Satellite;
				if(mCache.Satellite)
				{
					MainMap.MapType = MapType.Hybrid;
				}
				else
				{
					MainMap.MapType = MapType.Street;
				}
				imgMapType.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.SatelliteBase64(mCache.Satellite))));
				await App.Api.Storage.SaveToStorage(mCache);
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change map type", LogItemTypeEnum.General);
			}
		}

		async void Traffic_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The traffic layer follows the cached flag, which is then saved.
				mCache.Traffic = !mCache.Traffic;
				MainMap.IsTrafficVisible = mCache.Traffic;
				imgTraffic.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.TrafficBase64(mCache.Traffic))));
				await App.Api.Storage.SaveToStorage(mCache);
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change traffic mode", LogItemTypeEnum.General);
			}
		}

		void Route_Tapped(object sender, EventArgs e)
		{
			SetRoute (!mCache.Route);
		}

		async void Fences_Tapped(object sender, EventArgs e)
		{
			try
			{
				mCache.ShowFencesOnMap = !mCache.ShowFencesOnMap;
				if (mCache.ShowFencesOnMap) 
				{
					MainMap.Fences = App.Api.Fences;
				} 
				else 
				{
					// A null Fences value removes the fences from the map.
					MainMap.Fences = null;
				}
				await App.Api.Storage.SaveToStorage(mCache);
				imgFence.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.FenceBase64(mCache.ShowFencesOnMap))));
			} 
			catch (Exception ex) 
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to change fence mode", LogItemTypeEnum.General);
			}
		}

		async void SetRoute(bool Routing)
		{
			CMDevice device;
			try
			{
				device = App.Api.SelectedDevice;
				// The flag is set even when no device is selected; in that case no route is
				// requested and the map's route is cleared.
				mCache.Route = Routing;
				List<Location> lRoute = null;
				if(mCache.Route && device != null)
				{
					// The route runs from the user's current location to the selected device's
					// last position.
					lRoute = await App.Api.GetRoute(App.Instance.CurrentLocation, new Coordinates(){Latitude = device.Lat, Longitude = device.Lon});
				}
				// Center and Radius have to fit the route before Route moves the map to them.
				if (lRoute != null && lRoute.Count > 0)
					MainMap.FitTo(lRoute);
				MainMap.Route = lRoute;
				imgRoute.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.RouteBase64(mCache.Route))));
			}
			catch(Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting to set route", LogItemTypeEnum.General);
			}
		}

		void StreetView_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Each number's ToString follows the current culture, so a decimal comma is
				// replaced with a point; for example, 52,5 becomes 52.5. The device heading is
				// placed into the cbp value.
				string lURI = "http://maps.google.com/maps?q=&layer=c&cbll=" + App.Api.SelectedDevice.Lat.ToString().Replace(",", ".") + "," + App.Api.SelectedDevice.Lon.ToString().Replace(",", ".") + "&cbp=12," + App.Api.SelectedDevice.Heading.ToString().Replace(",", ".") + ",0,0,0";
				Xamarin.Forms.Device.OpenUri(new Uri(lURI));
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while attempting StreetView", LogItemTypeEnum.General);
			}
		}

		void Commands_Tapped(object sender, EventArgs e)
		{
			try
			{
				CommandsPage page = new CommandsPage();
				Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page);
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Commands", LogItemTypeEnum.General);
			}
		}

		async void Camera_Tapped(object sender, EventArgs e)
		{
			try
			{
				string lURL;
				// The stream address is fetched first, and the camera page opens only after it
				// arrives.
				lURL = await App.Api.StreamUrl();
				CameraWebPage page = new CameraWebPage(lURL);
				await Application.Current.MainPage.Navigation.PushModalAsync(page);
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Camera", LogItemTypeEnum.General);
			}
		}

		void ClearFilter_Tapped(object sender, EventArgs e)
		{
			try
			{
				// Clearing the text returns FilterDevices to group mode, which shows the group
				// picker again.
				txtSearch.Text = "";
				FilterDevices();
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while opening Camera", LogItemTypeEnum.General);
			}
		}
		void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			FilterDevices();
		}

		void CmbGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			FilterDevices();
		}

		void SelectGroup(CMGroup Group)
		{
			try
			{
				ObservableCollection<CMDevice> vDevs = new ObservableCollection<CMDevice>();
				// Filters the devices already listed rather than the full device set; group 0
				// keeps them all.
				if(Group.GroupID == 0)
				{
					foreach(CMDevice device in lvwDevices.Items)
					{
						vDevs.Add(device);
					}
				}
				else
				{
					foreach(CMDevice device in lvwDevices.Items)
					{
						if(device.Groups.Exists(x => x == Group.GroupID))
						{
							vDevs.Add(device);
						}
					}
				}
				lvwDevices.Items = null;
				lvwDevices.Items = vDevs;			
			} catch(Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting group", LogItemTypeEnum.General);
			}
		}

		void FilterDevices()
		{
			string lFilterText;
			CMGroup lGroup = null;
			try
			{
				ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();
				lFilterText = txtSearch.Text;

				// Empty text filters by the selected group. Any other text hides the group picker
				// and matches all devices by text instead.
				if (string.IsNullOrEmpty (lFilterText)) 
				{
					// The row height and visibility change only when switching between the two
					// modes.
					if (!cmbGroups.IsVisible) 
					{
						DeviceGrid.RowDefinitions [1].Height = 40;
						cmbGroups.IsVisible = true;
						imgClearFilter.IsVisible = false;
					}
					if (cmbGroups.SelectedItem is CMGroup) {
						lGroup = (CMGroup)cmbGroups.SelectedItem;
					}
					if (lGroup != null) 
					{
						if (lGroup.GroupID == 0) 
						{
							// With the everything group or no group selected, the list gets the
							// API's device collection itself rather than a copy.
							lDevices = BuildFilter(App.Api.Devices);
						} 
						else 
						{
							foreach (CMDevice device in App.Api.Devices) {
								if (device.Groups.Exists (x => x == lGroup.GroupID)) {
									lDevices.Add (device);
								}
							}
						}
					} 
					else 
					{
						lDevices = BuildFilter(App.Api.Devices);
					}
				}
				else
				{
					if (cmbGroups.IsVisible) 
					{
						DeviceGrid.RowDefinitions [1].Height = 0;
						cmbGroups.IsVisible = false;
						imgClearFilter.IsVisible = true;
					}
					// The match is a case-insensitive substring test on Name, UID or Driver,
					// skipping null fields. For example, "ab" matches the name "Cab 12".
					lFilterText = lFilterText.ToLower();
					foreach (CMDevice lDevice in App.Api.Devices) 
					{
						if ((lDevice.Name != null && lDevice.Name.ToLower().Contains(lFilterText)) || (lDevice.UID != null && lDevice.UID.ToLower().Contains(lFilterText)) || (lDevice.Driver != null && lDevice.Driver.ToLower().Contains(lFilterText))) 
						{
							lDevices.Add (lDevice);
						}
					}
				}
				// The list is set to null before it receives the new collection.
				lvwDevices.Items = null;
				lvwDevices.Items = lDevices;
			} catch(Exception) {
			}
		}


		ObservableCollection<CMDevice> BuildFilter(ObservableCollection<CMDevice> Devices, bool AllDevices = false)
		{
			ObservableCollection<CMDevice> vDevices = new ObservableCollection<CMDevice> (); ;

			// With AllDevices set, the result is a new collection with the "All" sentinel (dbID
			// -1) followed by every device. Otherwise the given collection itself is returned
			// unchanged.
			if (AllDevices) 
			{
				vDevices.Add (new CMDevice () { dbID = -1, Name = "All" });
				foreach (CMDevice device in Devices) 
				{
					vDevices.Add(device);
				}
			} 
			else
			{
				vDevices = Devices;
			}
			return vDevices;
		}

		void Back_Tapped(object sender, EventArgs e)
		{
			// Does the same as the back button on the map, and also hides the navigation bar
			// again.
			NavigationPage.SetHasNavigationBar (this, false);
			if (MainMap.VisibleRegion != null) {
				App.Api.MapPosition = new Coordinates () { Latitude = MainMap.VisibleRegion.Center.Latitude, Longitude = MainMap.VisibleRegion.Center.Longitude };
			} else {
				App.Api.MapPosition = new Coordinates () { Latitude = MainMap.Center.Latitude, Longitude = MainMap.Center.Longitude };
			}
			this.lvwDevices.SelectedItem = null;
			MapGrid.IsVisible = false;
			DeviceGrid.IsVisible = true;
		}

		void MapPin_Clicked(object sender, EventArgs e)
		{
			
		}

		async void ContentPage_Appearing(object sender, EventArgs e)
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

		async void SelectDevice(CMDevice Device, bool PanMap)
		{
			CMDevice lDevice = null;
			// Row span 1 leaves room for the device status rows; SelectAll gives the map 6 rows
			// instead.
			Grid.SetRowSpan (MainMap, 1);
			DeviceGrid.IsVisible = false;
			MapGrid.IsVisible = true;
			try
			{
				NavigationPage.SetHasNavigationBar (this, true);
				// The picker is set only when it shows a different device. Setting it raises
				// SelectedIndexChanged, which calls this method again, and the equality check ends
				// that repeat.
				if (cmbDevices.SelectedItem is CMDevice && (CMDevice)cmbDevices.SelectedItem != Device) 
				{
					cmbDevices.SelectedItem = Device;
				}
				imgDevice.IsVisible = true;
				imgHistory.IsVisible = true;
				imgCommands.IsVisible = true;
				imgCamera.IsVisible = false;
				if (ApiAccess.LocationAllowed)
				{
					imgRoute.IsVisible = true;
				} 
				else 
				{
					imgRoute.IsVisible = false;
				}
				imgStreet.IsVisible = true;

				ClearMap ();

				MapDevStatusIcons.IsVisible = true;

				// SelectedDevice still refers to the previous selection here, so its handlers are
				// removed before the new one is hooked. When it is null, the map was showing all
				// devices, and UnhookAll removes the handlers SelectAll added.
				lDevice = App.Api.SelectedDevice;
				if (lDevice != null) {
					lDevice.PositionChanged -= Device_PositionChanged;
					lDevice.IconChanged -= Device_IconChanged;
					lDevice.AuxDataChanged -= Device_AuxDataChanged;
				} else {
					UnhookAll ();
				}
				DevStatusRow0.IsVisible = true;
				DevStatusRow1.IsVisible = true;

				// Any active route is turned off when the selected device changes.
				if (mCache != null && mCache.Route) {
					SetRoute (false);
				}

				if (Device != null) {

					imgCamera.IsVisible = Device.isCamera;

					lblAccuracy.IsVisible = (Device.PositionAccuracy > 0);

					lblActive.Text = Device.Name;
					imgActive.Source = Device.ListImageSource;
					Device.PositionChanged += Device_PositionChanged;
					Device.IconChanged += Device_IconChanged;
					Device.AuxDataChanged += Device_AuxDataChanged;
					Position lPosition = new Position (Device.Lat, Device.Lon);
					// DBID links the marker to the device for Device_PositionChanged and
					// Device_IconChanged.
					CMMarker lMarker = new CMMarker {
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
					MainMap.Pins.Add (lMarker);
					if (App.Api != null) 
					{
						App.Api.SelectedDevice = Device;
					}
					MapGrid.BindingContext = Device;
					imgExtras.IsVisible = true;
					SelectAuxData(Device);

					// In FollowMe mode the map stays on the user; otherwise it centres on the
					// device with a half-mile radius.
					if (mCache != null && mCache.Follow != FollowEnum.FollowMe) {
						MainMap.Center = lPosition;
						if (FirstMapLoad) 
						{
							FirstMapLoad = false;
							await Task.Delay(FmapTimeout);
						}
						MainMap.MoveToRegion (MapSpan.FromCenterAndRadius (lPosition, Xamarin.Forms.Maps.Distance.FromMiles (0.5)));
					}

					if(Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS && mCache.ShowFencesOnMap)
					{
						MainMap.Fences = App.Api.Fences;
					}
				}
			} catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting device B", LogItemTypeEnum.General);
			}
		}

		void lvwDevices_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			CMDevice lDevice = null;
			ObservableCollection<CMDevice> lDevices = new ObservableCollection<CMDevice>();

			try
			{
				// A cleared selection leaves lDevice null, so the picker is rebuilt without a
				// selection and its handler does nothing.
				if (lvwDevices.SelectedItem is CMDevice) 
				{
					lDevice = (CMDevice)lvwDevices.SelectedItem;
				}
				lDevices.Add (new CMDevice () { dbID = -1, Name = "All" });
				cmbDevices.ItemsSource = null;
				foreach (CMDevice device in lvwDevices.ItemsSource) 
				{
					lDevices.Add(device);
				}
				cmbDevices.ItemsSource = lDevices;
				// Setting the picker's item raises cmbDevices_SelectedIndexChanged, which shows
				// the chosen device.
				cmbDevices.SelectedItem = lDevice;
			}
			catch(Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred during device selection", LogItemTypeEnum.General);
			}
		}

		void Device_IconChanged(CMDevice Device)
		{
			try
			{
				// Other-user markers are skipped, so a user whose ID equals the device's dbID
				// keeps its own icon.
				CMMarker lMarker = MainMap.Pins.OfType<CMMarker>().FirstOrDefault(x => !x.IsUser && x.DBID == Device.dbID);
				if (lMarker != null) 
				{
					lMarker.Image = Device.MapImage;
				}
			} 
			catch(Exception ex) 
			{
				App.Api.ErrorHandler(ex.Message + " occurred while updating map icon", LogItemTypeEnum.General);
			}
		}

		void Device_PositionChanged(CMDevice Device)
		{
			try
			{
				CMMarker lMarker = MainMap.Pins.OfType<CMMarker>().FirstOrDefault(x => !x.IsUser && x.DBID == Device.dbID);
				if (lMarker != null) 
				{
					lMarker.Position = new Position (Device.Lat, Device.Lon);
					lMarker.PositionType = Device.PositionType;
					lMarker.Address = Device.Address;
					lMarker.Radius = Device.PositionAccuracy;
					lblAccuracy.IsVisible = (Device.PositionAccuracy > 0);
					lMarker.Move();
					// Recentres only in FollowOn mode with a device selected; in the all-devices
					// view SelectedDevice is null, so the map does not follow. A region spanning
					// 90 latitude degrees is treated as not yet zoomed, so a 1 mile radius is used
					// instead.
					if (mCache.Follow == FollowEnum.FollowOn && App.Api.SelectedDevice != null && MainMap.VisibleRegion != null)
					{
						if (MainMap.VisibleRegion.LatitudeDegrees == 90) {
							MainMap.MoveToRegion (MapSpan.FromCenterAndRadius (lMarker.Position, Xamarin.Forms.Maps.Distance.FromMiles (1)));
						} else {
							MainMap.MoveToRegion (MapSpan.FromCenterAndRadius (lMarker.Position, MainMap.VisibleRegion.Radius));
						}
					}
				} 
			} 
			catch(Exception ex) 
			{
				App.Api.ErrorHandler(ex.Message + " occurred while updating map position", LogItemTypeEnum.General);
			}
		}

		void cmbDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			CMDevice lDevice = null;
			try
			{
				if (cmbDevices.SelectedItem is CMDevice) {
					lDevice = (CMDevice)cmbDevices.SelectedItem;
				}
				if (lDevice != null) {
					// dbID -1 marks the "All" sentinel entry.
					if (lDevice.dbID == -1) {
						SelectAll ();
					} else {
						SelectDevice (lDevice, true);
					}
				}
			}
			catch (Exception ex)
			{
				App.Api.ErrorHandler(ex.Message + " occurred while selecting device A", LogItemTypeEnum.General);
			}


		}

		async void SelectAll()
		{
			double lMinLat = Double.MaxValue;
			double lMinLon = Double.MaxValue;
			double lMaxLat = Double.MinValue;
			double lMaxLon = Double.MinValue;
			double lCenterLat;
			double lCenterLon;
			double lVerticalDifference;
			double lHorizontalDifference;
			double lRadius = 1;
			try
			{
				// The map spans all 6 rows because the device status rows and tools are hidden in
				// this view.
				Grid.SetRowSpan (MainMap, 6);
				DeviceGrid.IsVisible = false;
				MapGrid.IsVisible = true;
				imgDevice.IsVisible = false;
				imgHistory.IsVisible = false;
				imgCommands.IsVisible = false;
				imgRoute.IsVisible = false;
				imgStreet.IsVisible = false;
				imgCamera.IsVisible = false;
				MapDevStatusIcons.IsVisible = false;
				imgExtras.IsVisible = false;
				// The drawer is closed before SelectAuxData(null), so LoadAuxData only clears the
				// drawer.
				mDrawerOpen = false;
				SelectAuxData (null);
				DevStatusRow0.IsVisible = false;
				DevStatusRow1.IsVisible = false;
				CMDevice lDevice = App.Api.SelectedDevice;
				if (lDevice != null) {
					lDevice.PositionChanged -= Device_PositionChanged;
					lDevice.IconChanged -= Device_IconChanged;
					lDevice.AuxDataChanged -= Device_AuxDataChanged;
				} else {
					UnhookAll ();
				}
				ClearMap ();
				App.Api.SelectedDevice = null;
				// Entries with a dbID of 0 or less, including the "All" sentinel, are skipped.
				// Each real device gets a marker and the position and icon handlers.
				foreach (CMDevice device in cmbDevices.ItemsSource) {
					if (device.dbID > 0) {
						device.PositionChanged += Device_PositionChanged;
						device.IconChanged += Device_IconChanged;
						Position lPosition = new Position (device.Lat, device.Lon);
						CMMarker lMarker = new CMMarker () {
							Type = PinType.Place,
							Position = lPosition,
							Label = device.Name,
							Address = device.Address,
							Id = device.UID,
							DBID = device.dbID,
							Image = device.MapImage,
							Radius = device.PositionAccuracy,
							PositionType = device.PositionType
						};
						MainMap.Pins.Add (lMarker);
						// A position with a latitude or longitude of exactly zero adds a marker
						// but is left out of the bounds.
						if ((lPosition.Latitude != 0) && (lPosition.Longitude != 0)) {
							lMinLat = Math.Min (lPosition.Latitude, lMinLat);
							lMaxLat = Math.Max (lPosition.Latitude, lMaxLat);
							lMinLon = Math.Min (lPosition.Longitude, lMinLon);
							lMaxLon = Math.Max (lPosition.Longitude, lMaxLon);
						}
					}
				}
				// With no nonzero position there is nothing to fit, and the map stays where it is.
				if (lMinLat == Double.MaxValue)
					return;
				// Centres on the midpoint of the bounds and uses the largest distance from the
				// centre to a corner as the radius, plus 20 percent. For example, latitudes 10 to
				// 12 and longitudes 20 to 24 give a centre of 11, 22, and the radius is 1.2 times
				// the farthest of the four corner distances.
				lCenterLat = (lMinLat + lMaxLat) / 2;
				lCenterLon = (lMinLon + lMaxLon) / 2;
				lVerticalDifference = CMMap.GetDistance(lCenterLat, lCenterLon, lMinLat, lMinLon);
				lHorizontalDifference = CMMap.GetDistance(lCenterLat, lCenterLon, lMinLat, lMaxLon);
				lVerticalDifference = Math.Max (lVerticalDifference, CMMap.GetDistance (lCenterLat, lCenterLon, lMaxLat, lMinLon));
				lHorizontalDifference = Math.Max (lHorizontalDifference, CMMap.GetDistance (lCenterLat, lCenterLon, lMaxLat, lMaxLon));
				lRadius = Math.Max (lVerticalDifference, lHorizontalDifference);
				lRadius *= 1.2;
				MainMap.Radius = lRadius;
				MainMap.Center = new Position (lCenterLat, lCenterLon);

				if(FirstMapLoad)
				{
					FirstMapLoad = false;
					await Task.Delay(FmapTimeout);
				}
				// The radius from CMMap.GetDistance is used here as kilometres.
				MainMap.MoveToRegion (MapSpan.FromCenterAndRadius (new Position (lCenterLat, lCenterLon), Xamarin.Forms.Maps.Distance.FromKilometers(lRadius)));
			} 
			catch (Exception ex) {
				App.Api.ErrorHandler(ex.Message + " occurred while selecting all", LogItemTypeEnum.General);
			}
		}

		/// <summary>Takes off the handlers that SelectAll put on every device.</summary>
		void UnhookAll()
		{
			// Removing a handler that was never added has no effect, so this can run even when
			// SelectAll has not hooked a device.
			foreach (CMDevice device in App.Api.Devices) {
				device.PositionChanged -= Device_PositionChanged;
				device.IconChanged -= Device_IconChanged;
			}
		}

		void ClearMap()
		{
			try {
				// When other app users are shown, only non-user markers are removed, iterating
				// backwards so the removals do not shift pins not yet checked. Otherwise
				// MainMap.Clear is used.
				if (App.Api.CurrentLogin.ShowOtherAppUsers) {
					CMMarker lMarker;
					for (int cnt = MainMap.Pins.Count - 1; cnt >= 0; cnt--) {
						var lPin = MainMap.Pins [cnt];
						if (lPin is CMMarker) {
							lMarker = (CMMarker)lPin;
							if (!lMarker.IsUser) {
								MainMap.Pins.Remove (lPin);
							}
						}
					}
				} else {
					MainMap.Clear ();
				}
			} 
			catch (Exception ex) 
			{
				App.Api.ErrorHandler(ex.Message + " occurred while clearing map", LogItemTypeEnum.General);
			}
		}

		void ExtrasGrid_SizeChanged(object sender, EventArgs e)
		{
			double lDisplayHeight = this.Height;

			// Caps the drawer at a third of the page height; for example, a 900-unit page limits
			// it to 300. LoadAuxData resets HeightRequest, so the cap is applied again after each
			// build.
			if (AuxScroll.Height > lDisplayHeight/3)
			{
				AuxScroll.HeightRequest = lDisplayHeight/3;
			}
		}
	}
}
