/*
 * A modal page that changes the signed-in account's password. CMBlue_Clicked first checks the
 * entries locally, then asks the API to update the password. On success it copies the new password
 * into the stored cache, both for the current account and for its matching saved login, before
 * popping the page. Failures are shown in alerts, and exceptions go to App.Api.ErrorHandler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace RalmeLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        public ChangePassword()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private async void CMBlue_Clicked(object sender, EventArgs e)
        {
            AccountObj lAccount = App.Api.CurrentLogin;
            try
            {
                // The checks run in this order: new equals old, then new differs from confirm. The
                // server is called only when both pass. Two empty entries are equal, so they stop
                // at the first check.
                if (txtNew.Text == txtOld.Text)
                {
                    await DisplayAlert("", lAccount.TheNewandOldMatch, lAccount.OKText);
                }
                else if (txtNew.Text != txtConfirm.Text)
                {
                    await DisplayAlert("", "The new and confirmed passwords do not match", lAccount.OKText);
                }
                else if (await App.Api.UpdatePassword(txtOld.Text, txtNew.Text))
                {
                    CacheModel lCache = await App.Api.Storage.LoadFromStorage();
                    // When no account is cached, the server-side change still stands and the
                    // success alert still shows; only the local copy is skipped.
                    if (lCache.Account != null)
                    {
                        // The saved login is matched by account name and only the first match is
                        // updated. If nothing matches, the account's own password is still
                        // updated.
                        LoginDetails lInfo = lCache.Logins.Find(x => x.AccountName == lCache.Account.AccountName);
                        if (lInfo != null)
                        {
                            lInfo.Password = txtNew.Text;
                        }
                        lCache.Account.Password = txtNew.Text;
                        await App.Api.Storage.SaveToStorage(lCache);
                    }
                    await DisplayAlert("", lAccount.PasswordChangedSuccessfully, lAccount.OKText);
                    // Reached only after the server reported success, so a failed change keeps the
                    // page open for another try.
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                else
                {
                    await DisplayAlert("", lAccount.FailedToChangePassword, lAccount.OKText);
                }
            }
            catch (Exception ex)
            {
                App.Api.ErrorHandler(ex.Message + " occurred while changing password", LogItemTypeEnum.General);
            }
        }
    }
}
