/*
 * Builds the side menu page. It binds a nested view model that holds five fixed menu entries,
 * exposes the menu list through a public field so other code can reach it, and shows the vendor
 * logo taken from App.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePageMaster : ContentPage
	{
		/// <summary>
		/// Set to MenuItemsListView in the constructor after InitializeComponent has created that
		/// control, so it is null until then.
		/// </summary>
		public ListView ListView;

		public HomePageMaster()
		{
			InitializeComponent();

			BindingContext = new HomePageMasterViewModel();
			ListView = MenuItemsListView;

			LoadPage();
        }

        private void LoadPage()
        {
            try
            {
                // Any failure while setting the logo is swallowed, so the menu still shows without
                // it.
                imgLogo.Source = App.VendorLogo;
            }
            catch (Exception)
            {

            }
        }

		class HomePageMasterViewModel : INotifyPropertyChanged
		{
			public System.Collections.ObjectModel.ObservableCollection<HomePageMasterMenuItem> MenuItems { get; set; }
			
			public HomePageMasterViewModel()
			{
				// Ids run from 0 to 4 in display order, and every entry targets HomePageDetail
				// through the menu item's constructor default.
				MenuItems = new System.Collections.ObjectModel.ObservableCollection<HomePageMasterMenuItem>(new[]
				{
					new HomePageMasterMenuItem { Id = 0, Title = "Your Fleet" },
					new HomePageMasterMenuItem { Id = 1, Title = "Reports" },
					new HomePageMasterMenuItem { Id = 2, Title = "GeoFences" },
					new HomePageMasterMenuItem { Id = 3, Title = "Notifications" },
					new HomePageMasterMenuItem { Id = 4, Title = "Settings" },
				});
			}
			
			#region INotifyPropertyChanged Implementation
			public event PropertyChangedEventHandler PropertyChanged;
			void OnPropertyChanged([CallerMemberName] string propertyName = "")
			{
				// Returning early avoids raising the event when nothing has subscribed.
				if (PropertyChanged == null)
					return;

				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
			#endregion
		}
	}
}
