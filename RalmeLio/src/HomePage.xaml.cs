/*
 * A master-detail shell. Picking a menu item builds a new page of the item's TargetType, shows it
 * in a NavigationPage as the detail and closes the menu.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : MasterDetailPage
	{
		public HomePage()
		{
			InitializeComponent();
			MasterPage.ListView.ItemSelected += ListView_ItemSelected;
		}

		private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			HomePageMasterMenuItem lItem = e.SelectedItem as HomePageMasterMenuItem;
			if (lItem == null)
				return;

			// TargetType needs a public parameterless constructor. Each selection creates a fresh
			// page, so the state of the previous detail is lost.
			Page lPage = (Page)Activator.CreateInstance(lItem.TargetType);
			lPage.Title = lItem.Title;

			Detail = new NavigationPage(lPage);
			IsPresented = false;

			// Clearing the selection lets the same item be picked again. The handler then fires
			// with null and returns early.
			MasterPage.ListView.SelectedItem = null;
		}
	}
}
