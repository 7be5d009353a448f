/*
 * A modal page that lists geofences and edits one at a time. Two stacks share the page: ListStack
 * shows mFences, and EditStack shows mFence, which is either a copy of a tapped fence or a new one
 * centred on the given position. Saving or deleting sends mFence through App.Api.UpdateFence,
 * reloads the list with App.Api.GetFences, returns to the list and raises FencesUpdated so the
 * opener can refresh. The back image leaves the editor for the list before it closes the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditFencesPage : ContentPage
    {
        /// <summary>
        /// Raised with null args after a successful save or delete, once the fences have been
        /// reloaded.
        /// </summary>
        public event EventHandler FencesUpdated;

        /// <summary>
        /// Starts as the list passed in and is replaced by App.Api.Fences after each successful
        /// save.
        /// </summary>
        List<Fence> mFences;
        /// <summary>
        /// The centre given to new fences. It may be null, in which case a new fence starts with no
        /// path.
        /// </summary>
        Coordinates mPosition;
        /// <summary>
        /// The fence being edited. ShowFence sets it and it is null until then, so Search, Save and
        /// Delete rely on the editor having been opened.
        /// </summary>
        Fence mFence;

        public EditFencesPage(List<Fence> Fences, Coordinates Position)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            mFences = Fences;
            mPosition = Position;
            LoadPage();
        }

        private void LoadPage()
        {
            lvwFences.ItemsSource = mFences;
            EditStack.IsVisible = false;
            ListStack.IsVisible = true;
        }

        private void ShowFence(Fence Fence)
        {
            mFence = Fence;
            txtName.Text = mFence.Name;
            txtRadius.Text = mFence.RadiusMetres.ToString();
            chkEntry.IsToggled = mFence.AlertOnEntry;
            chkExit.IsToggled = mFence.AlertOnExit;
            txtAddress.Text = "";
            ShowCentre();
            // A fence without a DBID has not been stored yet, so there is nothing to delete.
            btnDelete.IsVisible = mFence.DBID != null;
            ListStack.IsVisible = false;
            EditStack.IsVisible = true;
        }

        private void ShowCentre()
        {
            if (mFence.Path != null && mFence.Path.Count > 0)
            {
                // The first path point is taken as the centre and shown to five decimal places,
                // for example "51.50735, -0.12776".
                lblCentre.Text = mFence.Path[0].Latitude.ToString("0.00000") + ", " + mFence.Path[0].Longitude.ToString("0.00000");
            }
            else
            {
                lblCentre.Text = "";
            }
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            if (EditStack.IsVisible)
            {
                LoadPage();
            }
            else
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }

        private void lvwFences_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Fence lFence)
            {
                // Edits a copy, so leaving the editor with the back image leaves the listed fence
                // unchanged.
                ShowFence(Fence.Copy(lFence));
            }
        }

        private void Add_Clicked(object sender, EventArgs e)
        {
            Fence lFence = new Fence();
            if (mPosition != null)
            {
                lFence.Path = new List<Location> { new Location { Latitude = mPosition.Latitude, Longitude = mPosition.Longitude } };
            }
            ShowFence(lFence);
        }

        private async void Search_Clicked(object sender, EventArgs e)
        {
            try
            {
                Location lLocation = await App.Api.SearchAddress(txtAddress.Text);
                if (lLocation != null)
                {
                    mFence.Path = new List<Location> { lLocation };
                    ShowCentre();
                }
                else
                {
                    await DisplayAlert("", "Address not found", App.Api.CurrentLogin.OKText);
                }
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while searching for address", LogItemTypeEnum.General);
            }
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            double lRadius;
            mFence.Name = txtName.Text;
            // A radius that does not parse becomes 0, because TryParse sets its out value to 0 on
            // failure.
            double.TryParse(txtRadius.Text, out lRadius);
            mFence.RadiusMetres = lRadius;
            mFence.AlertOnEntry = chkEntry.IsToggled;
            mFence.AlertOnExit = chkExit.IsToggled;
            await SaveFence();
        }

        private async void Delete_Clicked(object sender, EventArgs e)
        {
            // The Delete flag makes UpdateFence remove the fence rather than store it.
            mFence.Delete = true;
            await SaveFence();
        }

        private async System.Threading.Tasks.Task SaveFence()
        {
            try
            {
                // Both calls must succeed. GetFences runs only if UpdateFence returned true, and a
                // failure of either shows the same alert.
                if (await App.Api.UpdateFence(mFence) && await App.Api.GetFences())
                {
                    mFences = App.Api.Fences;
                    LoadPage();
                    if (FencesUpdated != null)
                    {
                        FencesUpdated(this, null);
                    }
                }
                else
                {
                    // Clearing the flag means a later Save of the same fence stores it instead of
                    // deleting it again.
                    mFence.Delete = false;
                    await DisplayAlert("", "Failed to save the fence", App.Api.CurrentLogin.OKText);
                }
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while saving fence", LogItemTypeEnum.General);
            }
        }
    }
}
