using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Syncfusion.SfPdfViewer.XForms;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        /// <summary>
        /// Report, From and To are passed straight to LoadPage while the page is being built.
        /// </summary>
        public ReportPage(ReportModel Report, DateTime From, DateTime To)
        {
            InitializeComponent();

            LoadPage(Report, From, To);
        }

     
        /// <summary>
        /// Returning true suppresses the default back handling. The modal pop above is the only
        /// navigation that happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
            return true;
        }


        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
