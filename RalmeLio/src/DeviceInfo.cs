using System.Threading.Tasks;

namespace RalmeLio
{
    /// <summary>
    /// The install's identity: the UID is made once and kept in the stored cache.
    /// </summary>
    public class DeviceInfo
    {
        public string UniqueIdentifier
        {
            get
            {
                CacheModel lCache = Task.Run(() => App.Api.Storage.LoadFromStorage()).Result;
                if (string.IsNullOrEmpty(lCache.UID))
                {
                    lCache.UID = MainPage.GenerateUID();
                    Task.Run(() => App.Api.Storage.SaveToStorage(lCache)).Wait();
                }
                return lCache.UID;
            }
        }
    }
}
