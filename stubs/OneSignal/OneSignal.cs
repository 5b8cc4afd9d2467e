// Stand-in for the OneSignal push service: it hands out a player id kept in the device data folder,
// and the device delivers a push (or a tap on it) through Receive and Open, which call the
// handlers the app gave at init.
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public interface IOneSignal
    {
        OneSignalBuilder StartInit(string appId);
        void IdsAvailable(IdsAvailableCallback callback);
        void SetSubscription(bool enable);
        void ClearAndroidOneSignalNotifications();
    }

    public class OneSignalBuilder
    {
        internal NotificationReceived Received;
        internal NotificationOpened Opened;

        public OneSignalBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            Received = handler;
            return this;
        }

        public OneSignalBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            Opened = handler;
            return this;
        }

        /// <summary>
        /// The option is ignored here. In OneSignal it decides how a push that arrives while the
        /// app is in front is shown.
        /// </summary>
        public OneSignalBuilder InFocusDisplaying(OSInFocusDisplayOption option) => this;

        public void EndInit() { }
    }
}

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new DeviceOneSignal();
    }

    public class DeviceOneSignal : IOneSignal
    {
        private OneSignalBuilder _builder = new OneSignalBuilder();

        /// <summary>
        /// Pushes shown in the notification shade, newest last.
        /// </summary>
        public List<OSNotification> Shown { get; } = new List<OSNotification>();

        public bool IsSubscribed { get; private set; } = true;

        /// <summary>
        /// The app id is ignored here. Each call only starts a fresh builder, which drops the
        /// handlers an earlier init set.
        /// </summary>
        public OneSignalBuilder StartInit(string appId) => _builder = new OneSignalBuilder();

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "onesignal-player-id.txt");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, Guid.NewGuid().ToString());
            }
            callback(File.ReadAllText(path), null);
        }

        public void SetSubscription(bool enable) => IsSubscribed = enable;

        public void ClearAndroidOneSignalNotifications() => Shown.Clear();

        /// <summary>
        /// This adds and delivers the push even after SetSubscription(false). A device unsubscribed
        /// through OneSignal receives no pushes.
        /// </summary>
        public void Receive(Dictionary<string, object> additionalData)
        {
            var notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } };
            Shown.Add(notification);
            _builder.Received?.Invoke(notification);
        }

        /// <summary>
        /// A tap on the newest shown push; false when none is shown.
        /// </summary>
        public bool Open()
        {
            if (Shown.Count == 0)
                return false;
            var notification = Shown[^1];
            Shown.Remove(notification);
            _builder.Opened?.Invoke(new OSNotificationOpenedResult { notification = notification });
            return true;
        }
    }
}
