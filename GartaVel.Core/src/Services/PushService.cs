/*
 * Starts OneSignal push handling as soon as the service is constructed, and keeps the device's
 * player id in memory and in secure storage. When a notification arrives, it publishes three
 * refresh messages. If the payload also carries a count that parses as an integer, it sets the app
 * badge to that count. Opening a notification navigates to TriggeredAlertsViewModel unless that
 * view model is already current. The two public methods switch the OneSignal subscription on or
 * off after initialization.
 */
using GartaVel.Core.Configurations;
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Plugin.Notifications;
using Plugin.SecureStorage;
using System;

namespace GartaVel.Core.Services
{
    public class PushService : IPushService
    {
        /// <summary>
        /// Last player id reported by OneSignal; compared on each IdsAvailable callback so secure
        /// storage is written only when the id changes.
        /// </summary>
        private string _oneSignalId;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigationService;
        private readonly INavigationHelper _navigationHelper;

        public string OneSignalId
        {
            get => _oneSignalId;
            set => _oneSignalId = value;
        }

        public PushService(IMvxMessenger messenger,
            IMvxNavigationService navigationService, 
            INavigationHelper navigationHelper)
        {
            _messenger = messenger;
            _navigationService = navigationService;
            _navigationHelper = navigationHelper;

            // Runs in the constructor, so OneSignal is configured the moment the service is
            // resolved.
            Initialize();
        }

        void Initialize()
        {
            OneSignal.Current
                .StartInit(Configuration.AppIdOneSignal)
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .EndInit();

            OneSignal.Current.IdsAvailable((playerID, pushToken) =>
            {
                if (OneSignalId != playerID)
                {
                    OneSignalId = playerID;

                    CrossSecureStorage.Current.SetValue("OneSignalDeviceKey", OneSignalId);
                }
            });
        }

        async void HandleNotificationReceived(OSNotification notification)
        {
            // These are published before the payload checks, so every received notification
            // triggers all three refreshes even when it has no count.
            _messenger.Publish(new TriggeredRefreshMessage(this, true));
            _messenger.Publish(new AlertRefreshMessage(this, true));
            _messenger.Publish(new WatchlistRefreshMessage(this, true));

            // The payload key is the enum member's name as a string, "NotificationsCount".
            var notificationCountString = Enum.GetName(typeof(NotificationKeys), NotificationKeys.NotificationsCount);

            if (notification.payload.additionalData == null ||
                !notification.payload.additionalData.ContainsKey(notificationCountString))
                return;

            if (!notification.payload.additionalData.TryGetValue(notificationCountString, out var numberOfObject))
                return;

            // The value goes through ToString, so a numeric or a string payload value both parse;
            // anything non-integer leaves the badge unchanged.
            if (!int.TryParse(numberOfObject.ToString(), out var numberOfNotification)) return;

            await CrossNotifications.Current.SetBadge(numberOfNotification);
        }

        void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            // Skips navigation when the triggered alerts screen is already showing, so it is not
            // pushed twice.
            if (_navigationHelper.CurrentViewModel == typeof(TriggeredAlertsViewModel))
                return;

            _navigationService.Navigate<TriggeredAlertsViewModel>();
        }

        public void UnsubscribeFromNotifications()
        {
            OneSignal.Current.SetSubscription(false);
        }

        public void SubscribeForNotifications()
        {
            OneSignal.Current.SetSubscription(true);
        }
    }
}
