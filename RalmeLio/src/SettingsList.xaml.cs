/*
 * Shows a list of BaseModel items and raises SettingChanged when one is selected. The event
 * carries the mode given at construction, so one page can serve several kinds of setting, and
 * listeners tell them apart by mode. Leaving the page pops the top modal if there is one.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    /// <summary>
    /// Mode is the value given to the SettingsList constructor, and SelectedItem is the list item
    /// that was picked.
    /// </summary>
    public delegate void SettingChangedHandler(int Mode, BaseModel SelectedItem);

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsList : ContentPage
    {
        public event SettingChangedHandler SettingChanged;

        int mMode;

        public SettingsList(int Mode, List<BaseModel> Settings)
        {
            InitializeComponent();
            

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea
            (On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);


            mMode = Mode;
            LoadPage(Settings);
        }

        private void LoadPage(List<BaseModel> Settings)
        {
            lvwSettings.ItemsSource = Settings;
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void lvwSettings_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // When the selection is cleared, SelectedItem is null and the pattern fails, so no
            // event is raised. Selecting the same item again does not raise it either, since the
            // selection does not change.
            if ((lvwSettings.SelectedItem is BaseModel item) && SettingChanged != null)
            {
                SettingChanged(mMode, item);
            }
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // The count check avoids calling PopModalAsync when the modal stack is empty.
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }
    }
}
