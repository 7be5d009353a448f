/*
 * Builds a row for each push type in App.Api.PushSettings, holding a label and a switch that
 * starts on when that type's Bit is set in Value. Saving ORs the bits of the switched-on rows into
 * a new mask and sends it with SetPushSettings. On success, it writes App.Api.PushSettings into
 * the storage cache loaded by LoadPage. The page relies on PushStack's rows matching the order of
 * types, one switch per row.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushSettingsPage : ContentPage
    {
        
        private CacheModel mCache;

        public PushSettingsPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea
                (On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            LoadPage();
            
        }


        private async void LoadPage()
        {
            try
            {
                foreach (PushModel lType in App.Api.PushSettings.types)
                {
                    Grid lRow = new Grid();
                    lRow.ColumnDefinitions.Add(new ColumnDefinition());
                    lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    lRow.Children.Add(new Label { Text = lType.Desc, VerticalOptions = LayoutOptions.Center }, 0, 0);
                    // For example, with Value 5, a type with Bit 4 starts on (5 & 4 = 4), and a
                    // type with Bit 2 starts off (5 & 2 = 0).
                    lRow.Children.Add(new Switch { IsToggled = (App.Api.PushSettings.Value & lType.Bit) != 0 }, 1, 0);
                    PushStack.Children.Add(lRow);
                }
                // The cache loads only after every row is built, so an exception while building
                // the rows leaves mCache unset.
                mCache = await App.Api.Storage.LoadFromStorage();
            }
            catch (Exception e)
            {
                App.Api.ErrorHandler(e.Message + " occurred while loading push settings", LogItemTypeEnum.General);
            }
        }
       

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            AccountObj lAccount = App.Api.CurrentLogin;

            int lValue = 0;
            // i counts every switch, toggled or not, so it stays the index into types of the row
            // being read.
            int i = 0;

            foreach (Grid g in PushStack.Children)
            {
                foreach(View v in g.Children)
                {
                    if(v is Switch s)
                    {
                        if (s.IsToggled)
                        {
                            // For example, if only the switches for Bit 1 and Bit 4 are on, lValue
                            // ends as 5.
                            lValue = lValue | App.Api.PushSettings.types[i].Bit;
                        }
                        i++;
                    }
                }
            }

            bool lResult = await App.Api.SetPushSettings(lValue);
            if (lResult)
            {
                await DisplayAlert("", "Settings Saved", lAccount.OKText);
                // The cache receives App.Api.PushSettings as it stands after the call, not lValue
                // itself.
                mCache.Push = App.Api.PushSettings;
                await App.Api.Storage.SaveToStorage(mCache);
            }
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
        }
    }
}
