// Stand-in for the OneSignal push service SDK (not served here): no push service is reached; the device gets
// an id made on this install, handed to IdsAvailable callbacks once initialisation ends.
using System;

namespace Com.OneSignal
{
    public class OneSignal
    {
        public delegate void IdsAvailableCallback(string playerID, string pushToken);

        public static OneSignal Current { get; } = new OneSignal();

        string mAppId;
        string mPlayerId;

        public OneSignal StartInit(string appId)
        {
            mAppId = appId;
            return this;
        }

        public void EndInit()
        {
            if (!string.IsNullOrEmpty(mAppId))
                mPlayerId = Guid.NewGuid().ToString();
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            if (mPlayerId != null)
                callback(mPlayerId, null);
        }
    }
}
