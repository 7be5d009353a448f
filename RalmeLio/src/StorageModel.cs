/*
 * Keeps one CacheModel of app settings and saved logins as JSON in CMStorage/CMStorage.json under
 * the app's local storage, using PCLStorage for files and Json.NET for serialisation. StorageModel
 * remembers the last saved or loaded cache in mCache. Callers read it with LoadFromStorage, change
 * it and pass it back to SaveToStorage. Load never returns null, and file or parse errors are
 * swallowed in all three methods.
 */
using System;
using System.Collections.Generic;
using PCLStorage;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace RalmeLio
{
    public class StorageModel
    {
        CacheModel mCache;
        
        public async Task SaveToStorage(CacheModel Cache)
        {
            string lStorage = "";
            try
            {
                // The in-memory copy is replaced before writing, so it reflects the new settings
                // even if the file write then fails silently.
                mCache = Cache;
                
                lStorage = JsonConvert.SerializeObject(mCache);
                IFolder rootFolder = FileSystem.Current.LocalStorage;
                IFolder folder = await rootFolder.CreateFolderAsync("CMStorage", CreationCollisionOption.OpenIfExists);
                IFile file = await folder.CreateFileAsync("CMStorage.json", CreationCollisionOption.OpenIfExists);
                await file.WriteAllTextAsync(lStorage);
            }
            catch (Exception)
            {
            }
        }
        public async Task<CacheModel> LoadFromStorage()
        {
            try
            {
                IFolder rootFolder = FileSystem.Current.LocalStorage;
                IFolder folder = await rootFolder.CreateFolderAsync("CMStorage", CreationCollisionOption.OpenIfExists);
                IFile file = await folder.CreateFileAsync("CMStorage.json", CreationCollisionOption.OpenIfExists);
                // On first run the file is created empty, and deserialising empty text yields
                // null, which the check below turns into a default CacheModel.
                string lText = await file.ReadAllTextAsync();

                mCache = JsonConvert.DeserializeObject<CacheModel>(lText);
            }
            catch (Exception)
            {
            }
            // If reading or parsing threw, mCache still holds the previous load or save, and that
            // is returned instead of defaults.
            if (mCache == null)
            {
                mCache = new CacheModel();
            }
            return mCache;
        }

        public async Task<bool> ClearStorage()
        {
            bool lResult = false;
            try
            {
                IFolder rootFolder = FileSystem.Current.LocalStorage;
                // OpenIfExists creates the folder when it is missing, so the delete runs either
                // way. Clearing mCache makes the next load start from defaults.
                IFolder folder = await rootFolder.CreateFolderAsync("CMStorage", CreationCollisionOption.OpenIfExists);
                if (folder != null)
                {
                    await folder.DeleteAsync();
                }
                lResult = true;
                mCache = null;
            }
            catch (Exception)
            {

            }
            return lResult;
        }
    }

    

    /// <summary>
    /// Unset values are what a fresh install sees: follow on, an empty login list, and zero, false
    /// or null for everything else.
    /// </summary>
    public class CacheModel
    {
        public FollowEnum Follow { get; set; } = FollowEnum.FollowOn;
        public List<LoginDetails> Logins { get; set; } = new List<LoginDetails>();
        public bool Satellite { get; set; }
        public bool Traffic { get; set; }
        public bool Route { get; set; }
        public bool ShowFencesOnMap { get; set; }
        public int PushSettings { get; set; } = 0;
        public PushSettingsModel Push { get; set; }
        //Adding account settings to be recalled as needed to verify settings
        public AccountObj Account { get; set; }

        public string ApiUrl { get; set; }
        public string UID { get; set; }
        public int MapIconZoom { get; set; }
        public bool AppSettings { get; set; }
        public double Timeout { get; set; } //Contains ApiTimeout account setting



        public bool EngineerData { get; set; }
        public bool AutoRefreshResponses { get; set; }
        public bool AutoLogin { get; set; }
        public bool GetMinStreamQuality { get; set; }
    }

    public class LoginDetails
    {
        public string TColor { get; set; } = "#FFFFFF";

        public LoginDetails()
		{
        }
        public LoginDetails(string Account, string User, string Pwd)
		{
            AccountName = Account;
            Username = User;
            Password = Pwd;
        }
        public string AccountName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public override string ToString()
        {
            // Returning the account name lets lists and pickers that display ToString show each
            // saved login by its account.
            return AccountName;
        }


    }
}
