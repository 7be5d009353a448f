/*
 * A modal page that shows a web view at the given URL, with a back image decoded from
 * App.BackBase64; tapping the image closes the modal.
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
    public partial class CameraWebPage : ContentPage
    {
        public CameraWebPage(string url)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // The factory decodes the base64 text whenever the image source opens its stream, so
            // this page keeps no decoded bytes.
            imgBack.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(App.BackBase64)));
            wvwCamera.Source = url;
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
