/*
 * A modal page showing the selected device's recorded positions for one date, both in a list and
 * as waypoints on HistoryMap, with an optional list of journeys. LoadHistory runs on open and on
 * each date change. It clears the list, the journeys and the map, fetches history with
 * App.Api.History and reads lDevice.History back. Then, when the account has ShowReplayJourneys,
 * it fetches journeys and flattens them into one list. Selecting a journey replaces the map's
 * waypoints with that journey's route.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage : ContentPage
    {
        public HistoryPage()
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
                lblTitle.Text = App.Api.SelectedDevice.Name;
                dtpDate.Date = DateTime.Today;
                // The journey list is hidden, not just left empty, when the account has no replay
                // journeys.
                lvwJourneys.IsVisible = App.Api.CurrentLogin.ShowReplayJourneys;
                LoadHistory();
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while loading history", LogItemTypeEnum.General);
            }
        }

        /// <summary>
        /// Positions fill the list and the map; journeys are fetched only when the account shows them.
        /// </summary>
        private async void LoadHistory()
        {
            CMDevice lDevice = App.Api.SelectedDevice;
            try
            {
                Loading.IsRunning = true;
                Loading.IsVisible = true;
                lblEmpty.IsVisible = false;
                // Clearing first means a failed or throwing fetch leaves an empty view rather than
                // the previous date's data.
                lvwHistory.ItemsSource = null;
                lvwJourneys.ItemsSource = null;
                HistoryMap.Waypoints = null;

                // The positions are read back from lDevice.History afterwards. A false result
                // leaves the view empty, with the empty label hidden.
                bool lResult = await App.Api.History(lDevice, dtpDate.Date);
                if (lResult)
                {
                    lvwHistory.ItemsSource = lDevice.History;
                    HistoryMap.Waypoints = lDevice.History;
                    lblEmpty.IsVisible = lDevice.History.Length == 0;
                    if (lDevice.History.Length > 0)
                    {
                        // Centres the map on the first recorded position of the day.
                        HistoryMap.SetCenter(new Position(lDevice.History[0].Lat, lDevice.History[0].Lon));
                    }
                }

                // Runs even when the history call failed. Journeys is not called at all unless
                // ShowReplayJourneys is on.
                if (App.Api.CurrentLogin.ShowReplayJourneys && await App.Api.Journeys(lDevice, dtpDate.Date))
                {
                    List<Journeyoverview> lJourneys = new List<Journeyoverview>();
                    foreach (DayOverview lDay in lDevice.Journeys)
                    {
                        // Days without journeys are skipped, so the combined list can be empty but
                        // is not null.
                        if (lDay.JourneyOverview != null)
                        {
                            lJourneys.AddRange(lDay.JourneyOverview);
                        }
                    }
                    lvwJourneys.ItemsSource = lJourneys;
                }
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while loading history", LogItemTypeEnum.General);
            }
            finally
            {
                Loading.IsRunning = false;
                Loading.IsVisible = false;
            }
        }

        /// <summary>
        /// Each date change starts another LoadHistory without waiting for the previous one, so two
        /// fetches can be in progress together.
        /// </summary>
        private void dtpDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            LoadHistory();
        }

        private void lvwJourneys_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A journey without waypoints is ignored and the map stays as it was. An empty
            // waypoint list clears the map without moving its centre.
            if (lvwJourneys.SelectedItem is Journeyoverview lJourney && lJourney.Waypoints != null)
            {
                HistoryMap.Waypoints = lJourney.Waypoints.ToArray();
                if (lJourney.Waypoints.Count > 0)
                {
                    HistoryMap.SetCenter(new Position(lJourney.Waypoints[0].Lat, lJourney.Waypoints[0].Lon));
                }
            }
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
