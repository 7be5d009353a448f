/*
 * Shows the signed-in account's distance unit, date format and language, lets the user pick new
 * values in a modal SettingsList, and saves them. LoadPage builds three ID/Name option lists and
 * fills the labels from the current login. Tapping a row opens SettingsList with a mode number (0
 * speed, 1 date, 2 language) and that row's list. Its SettingChanged callback puts the choice in
 * App.Api's Selected slots, and the save button copies only non-null selections onto CurrentLogin
 * before calling UpdateAccount.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.PlatformConfiguration;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.Xaml;
namespace RalmeLio
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AccountSettings : ContentPage
  {
    /// <summary>
    /// Each option's ID is its enum's integer value, so a chosen option maps back to the enum by a
    /// cast when saved.
    /// </summary>
    List<BaseModel> mDistances = new List<BaseModel>();
    List<BaseModel> mFormats = new List<BaseModel>();
    List<BaseModel> mLanguages = new List<BaseModel>();
    public AccountSettings()
    {
      InitializeComponent();
      On<iOS>().SetUseSafeArea(true);
      LoadPage();
    }

    void LoadPage()
    {
      try
      {
        // Only what this visit picks is saved.
        App.Api.SelectedUnitSpeed = App.Api.SelectedDateFormat = App.Api.SelectedLanguage = null;
        var lAccount = App.Api.CurrentLogin;
        // Every DistanceUnits member becomes an option named by its enum name; languages are built
        // the same way below.
        foreach (DistanceUnits lUnit in Enum.GetValues(typeof(DistanceUnits)))
        {
          mDistances.Add(new BaseModel() { ID = (int)lUnit, Name = lUnit.ToString() });
        }
        // Date formats take their names from the account's text fields rather than from the enum
        // names.
        mFormats.Add(new BaseModel() { ID = (int)DateFormat.GB, Name = lAccount.DMYText });
        mFormats.Add(new BaseModel() { ID = (int)DateFormat.US, Name = lAccount.MDYText });
        foreach (Language lLang in Enum.GetValues(typeof(Language)))
        {
          mLanguages.Add(new BaseModel() { ID = (int)lLang, Name = lLang.ToString() });
        }
        // The label gets the name whose ID equals the account's value, for example ID 1 for a unit
        // stored as 1; with no match Find returns null and the label text becomes null.
        lblSpeed.Text = mDistances.Find(x => x.ID == (int?)lAccount.DistanceUnits)?.Name;
        lblDate.Text = mFormats.Find(x => x.ID == (int?)lAccount.DateFormat)?.Name;
        lblLanguage.Text = mLanguages.Find(x => x.ID == (int?)lAccount.Lang)?.Name;
      }
      catch (Exception e)
      {
        // Labels filled before a failure keep their text; the rest stay as the XAML left them.
        App.Api.ErrorHandler(e.Message + " occurred while loading account settings", LogItemTypeEnum.General);
      }
    }

    void Setting_Tapped(object sender, EventArgs e)
    {
      SettingsList lSettings;
      // Any sender other than SpeedGrid or DateGrid opens the language list.
      if (sender == SpeedGrid)
      {
        lSettings = new SettingsList(0, mDistances);
      }
      else if (sender == DateGrid)
      {
        lSettings = new SettingsList(1, mFormats);
      }
      else
      {
        lSettings = new SettingsList(2, mLanguages);
      }
      // Each tap builds a new SettingsList, so the handler is attached to that instance only.
      lSettings.SettingChanged += LSettings_SettingChanged;
      Application.Current.MainPage.Navigation.PushModalAsync(lSettings);
    }

    void LSettings_SettingChanged(int Mode, BaseModel Setting)
    {
      // Mode values are the ones Setting_Tapped passed; anything other than 0 or 1 is treated as
      // language.
      switch (Mode)
      {
        case 0:
          App.Api.SelectedUnitSpeed = Setting;          
          lblSpeed.Text = Setting.Name;
          break;
        case 1:
          App.Api.SelectedDateFormat = Setting;
          lblDate.Text = Setting.Name;
          break;
        default:
          App.Api.SelectedLanguage = Setting;
          lblLanguage.Text = Setting.Name;
          break;
      }
    }

    void Back_Tapped(object sender, EventArgs e)
    {
      Application.Current.MainPage.Navigation.PopModalAsync();
    }

    async void CMBlue_Clicked(object sender, EventArgs e)
    {
      var lAccount = App.Api.CurrentLogin;
      // Set only when the chosen language differs from the current one, so re-picking the same
      // language still shows the plain saved message.
      bool lLanguageChanged = false;
      if (App.Api.SelectedUnitSpeed != null)
      {
        lAccount.DistanceUnits = (DistanceUnits)App.Api.SelectedUnitSpeed.ID;
      }
      if (App.Api.SelectedDateFormat != null)
      {
        lAccount.DateFormat = (DateFormat)App.Api.SelectedDateFormat.ID;
      }
      if (App.Api.SelectedLanguage != null)
      {
       if(lAccount.Lang != (Language)App.Api.SelectedLanguage.ID)
        {
          lLanguageChanged = true;
        }
        lAccount.Lang = (Language)App.Api.SelectedLanguage.ID;
      }
      // lAccount already holds the new values when UpdateAccount runs, and they stay set whichever
      // result it returns.
      var lResult = await App.Api.UpdateAccount();
      if(lResult)
      {
          if(lLanguageChanged)
          {
            await Application.Current.MainPage.DisplayAlert("", lAccount.LangChangeText,lAccount.OKText);
          }
          else
          {
            await Application.Current.MainPage.DisplayAlert("", lAccount.AccountSettingsSavedText,lAccount.OKText);
          }
      }
      else
      {
        await Application.Current.MainPage.DisplayAlert("", lAccount.FailedSaveAccText,lAccount.OKText);
      }
    }
  }
}
