/*
 * Shows either the error log or the call log from App.Api in one list, chosen by the constructor
 * argument. It lets the user clear that log or leave the modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogPage : ContentPage
    {
        /// <summary>
        /// Kept so that ClearLog_Clicked clears the same log that LoadPage bound.
        /// </summary>
        private LogTypeEnum mLogType;

        public LogPage(LogTypeEnum Log)
        {
            InitializeComponent();
            LoadPage(Log);
        }

        private void LoadPage(LogTypeEnum Log)
        {
            mLogType = Log;
            // Any value other than these two cases leaves the list with no items.
            switch (mLogType)
            {
                case LogTypeEnum.ErrorLog:
                    lvwLog.ItemsSource = App.Api.ErrorLog;
                    break;
                case LogTypeEnum.CallLog:
                    lvwLog.ItemsSource = App.Api.CallLog;
                    break;
            }
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Returning true tells the platform the back press is handled, so the modal is popped here
        /// instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
            return true;
        }

        private void ClearLog_Clicked(object sender, EventArgs e)
        {
            // Unbinding before the clear and rebinding after it makes the list re-read the emptied
            // log.
            lvwLog.ItemsSource = null;
            switch (mLogType)
            {
                case LogTypeEnum.ErrorLog:
                    App.Api.ClearErrorLog();
                    lvwLog.ItemsSource = App.Api.ErrorLog;
                    break;
                case LogTypeEnum.CallLog:
                    App.Api.ClearCallLog();
                    lvwLog.ItemsSource = App.Api.CallLog;
                    break;
            }
        }
    }
}
