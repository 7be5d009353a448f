/*
 * Fetches a report as soon as the page is constructed. It first sends a ReportRequest through
 * GetReportRequest, then passes that result to GetReport for the bytes, which it shows in the PDF
 * viewer. If no bytes come back, or a step throws, it shows a message instead. A loading spinner
 * runs for the whole fetch. Both the back button and the back tap close the page by popping the
 * modal stack.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Syncfusion.SfPdfViewer.XForms;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage(ReportModel Report, DateTime From, DateTime To)
        {
            InitializeComponent();

            LoadPage(Report, From, To);
        }

        private async void LoadPage(ReportModel Report, DateTime From, DateTime To)
        {
            ReportRequest lRequest = new ReportRequest();
            ReportResult lResult = null;
            byte[] lReport = null;
            try
            {
                actLoading.IsRunning = true;
                lblTitle.Text = Report.ReportName;
                lRequest.Report = Report.ReportID;
                lRequest.InputParamaters = Report.ReportOptions;
                // Only the date part is sent, so From becomes 00:00:00 of its day.
                lRequest.StartDate = From.Date.ToString("yyyy-MM-dd HH:mm:ss");
                // Moving to the next midnight and stepping back one second gives 23:59:59 of To's
                // day, so the range covers both end days in full.
                lRequest.EndDate = To.Date.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
                lRequest.GUID = App.Api.CurrentLogin.mSessionGUID;
                // With no selected device, AssetID keeps its default of 0.
                if (App.Api.SelectedDevice != null)
                    lRequest.AssetID = App.Api.SelectedDevice.dbID;

                lResult = await App.Api.GetReportRequest(lRequest);
                lReport = await App.Api.GetReport(lResult);
                if (lReport != null)
                {
                    pdfViewer.InputFileStream = new MemoryStream(lReport);
                }
                else
                {
                    // Prefers the server's message, and falls back to a fixed text when there is
                    // no result or its message is empty.
                    lblMessage.Text = (lResult != null && !string.IsNullOrEmpty(lResult.Message)) ? lResult.Message : "Unable to retrieve this report at the moment";
                    lblMessage.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
                lblMessage.IsVisible = true;
            }
            finally
            {
                // Runs on success, on failure and on an exception, so the spinner always stops.
                actLoading.IsRunning = false;
            }
        }

     
        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
            // Returning true marks the press as handled, so only this modal pop takes effect.
            return true;
        }


        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
