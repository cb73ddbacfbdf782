// Stand-in for OneSignalSDK.Xamarin (4.x): written from this app's callers
// (ViewModels/FavoritesViewModel.cs, ViewModels/AppMenuViewModel.cs).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OneSignalSDK.Xamarin.Core;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;

namespace OneSignalSDK.Xamarin
{
    public static class OneSignal
    {
        public static OneSignalImplementation Default { get; private set; } = new OneSignalImplementation();

        /// <summary>The phone stand-in calls this when it stops, as the app's process would end.</summary>
        public static void Reset() => Default = new OneSignalImplementation();
    }
}

namespace OneSignalSDK.Xamarin.Core
{
    public delegate void NotificationOpenedDelegate(NotificationOpenedResult result);

    public enum NotificationPermission
    {
        NotDetermined,
        Denied,
        Authorized
    }

    public class NotificationOpenedResult
    {
        public Notification notification;
    }

    public class Notification
    {
        public Dictionary<string, object> additionalData;
    }

    public class PushSubscriptionState
    {
        public string userId;
        public string pushToken;
    }

    public static class Json
    {
        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);
    }
}

// The app imports this as a namespace; the SDK object that OneSignal.Default returns lives here.
namespace OneSignalSDK.Xamarin.Core.OneSignalSDKInternal
{
    /// <summary>
    /// The device's push registration: Initialize gives it a subscription (player id and push
    /// token); PushEnabled and the external user id are kept as set. Notifications arrive
    /// through the phone stand-in, which calls Open when the user taps one.
    /// </summary>
    public class OneSignalImplementation
    {
        readonly object sync = new object();
        string appId;
        string userId;
        string pushToken;
        string externalUserId;

        public event NotificationOpenedDelegate NotificationOpened;

        public bool PushEnabled { get; set; } = true;

        public PushSubscriptionState PushSubscriptionState
        {
            get
            {
                lock (sync)
                    return new PushSubscriptionState { userId = userId, pushToken = pushToken };
            }
        }

        public void Initialize(string appId)
        {
            lock (sync)
            {
                this.appId = appId;
                if (userId == null)
                {
                    userId = Guid.NewGuid().ToString();
                    pushToken = Guid.NewGuid().ToString("N");
                }
            }
        }

        /// <summary>Android below 13 grants notifications without asking.</summary>
        public Task<NotificationPermission> PromptForPushNotificationsWithUserResponse()
        {
            return Task.FromResult(NotificationPermission.Authorized);
        }

        public Task<bool> SetExternalUserId(string externalId)
        {
            externalUserId = externalId;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Called by the phone stand-in when the user taps a push notification whose additional
        /// data is the given JSON object (null for none): raises NotificationOpened as the SDK
        /// does. A notification only reaches a device that is initialized with push enabled, so
        /// otherwise nothing is raised and false is returned.
        /// </summary>
        public bool Open(string additionalDataJson)
        {
            lock (sync)
            {
                if (appId == null || !PushEnabled)
                {
                    Console.WriteLine("[push] no notification: push is not initialized or is disabled");
                    return false;
                }
            }

            var data = additionalDataJson == null ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(additionalDataJson);
            var result = new NotificationOpenedResult { notification = new Notification { additionalData = data } };
            NotificationOpened?.Invoke(result);
            return true;
        }
    }
}
