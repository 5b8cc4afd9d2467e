/*
 * Shows the user's triggered alerts and lets each one be deleted, edited or marked as viewed.
 * Alerts are loaded from the alert provider and mapped into item models, and each item's callbacks
 * point back to this view model. On appearing it clears notification badges, subscribes to refresh
 * messages and starts a load; on disappearing it detaches those hooks. Local viewed marks reach
 * the server only through MarkReadedAlertsAsyncCommand. Watchlist counters returned by deletions,
 * together with the unread triggered count, become the close result when navigating back.
 */
using AutoMapper;
using Com.OneSignal;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.NavigateModels.Parameters;
using GartaVel.Core.NavigateModels.Results;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Threading.Tasks;

namespace GartaVel.Core.ViewModels
{
    public class TriggeredAlertsViewModel : BaseViewModel<bool, NavigateResultTriggeredAlertsModel>
    {
        private readonly IAlertProvider _alertsProvider;
        private readonly INotificationProvider _notificationProvider;
        private readonly IAlertService _alertService;
        private readonly IMapper _mapper;
        private readonly IUserHelper _userHelper;
        private readonly INavigationHelper _navigationHelper;
        private MvxSubscriptionToken _token;
        /// <summary>
        /// The item last handed to the per-item delete callback. The parameterless DeleteAlert
        /// reads it, and does nothing while it is null.
        /// </summary>
        private TriggeredAlertItemModel _deleteModel;

        /// <summary>
        /// Holds at most one entry per watchlist that has had an alert deleted here, with the
        /// server's latest totals for it. It is handed back to the caller in OnBack.
        /// </summary>
        private List<NavigateResultTriggeredAlertsModelItem> _watchlistsCounters;

        public TriggeredAlertsViewModel(IAlertProvider alertsProvider, IAlertService alertService,
                                      IMapper mapper, INotificationProvider notificationProvider,
                                      IUserHelper userHelper, INavigationHelper navigationHelper) : base()
        {
            _alertsProvider = alertsProvider;
            _alertService = alertService;
            _mapper = mapper;
            _notificationProvider = notificationProvider;
            _userHelper = userHelper;
            _navigationHelper = navigationHelper;

            _watchlistsCounters = new List<NavigateResultTriggeredAlertsModelItem>();

        }


        public MvxNotifyTask LoadTriggeredAlertsTask { get; private set; }

        private MvxObservableCollection<TriggeredAlertItemModel> _triggeredAlerts;
        public MvxObservableCollection<TriggeredAlertItemModel> TriggeredAlerts
        {
            get
            {
                // Created on first read, so ViewAppearing can attach its handler before any load
                // has filled the list.
                _triggeredAlerts = _triggeredAlerts ?? new MvxObservableCollection<TriggeredAlertItemModel>();
                return _triggeredAlerts;
            }
            set => SetProperty(ref _triggeredAlerts, value);
        }

        public override TaskCompletionSource<object> CloseCompletionSource { get; set; }

        private bool _isTriggeredAlertsListEmpty;
        public bool IsTriggeredAlertsListEmpty
        {
            get => _isTriggeredAlertsListEmpty;
            set => SetProperty(ref _isTriggeredAlertsListEmpty, value);
        }
        public override IMvxCommand BackCommand => new MvxCommand(OnBack);

        public MvxAsyncCommand MarkReadedAlertsAsyncCommand => new MvxAsyncCommand(MarkReadedAlerts);


        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // Attached before the load starts, so the Clear and AddRange in LoadTriggeredAlerts
            // keep IsTriggeredAlertsListEmpty current.
            TriggeredAlerts.CollectionChanged += OnTriggeredAlertsListChanged;

            _navigationHelper.CurrentViewModel = typeof(TriggeredAlertsViewModel);

            Title = "Triggered Alerts";

            // Clear badgeCount for iOS devices
            var badge = await Plugin.Notifications.CrossNotifications.Current.GetBadge();
            // All notifications are cancelled only when a badge is currently shown.
            if(badge != 0)
            {
                await Plugin.Notifications.CrossNotifications.Current.CancelAll();
            }

            // OneSignal clear badgeCount for Android
            OneSignal.Current.ClearAndroidOneSignalNotifications();

            // The token is kept in a field so ViewDisappearing can remove this exact subscription.
            _token = _messenger.Subscribe<TriggeredRefreshMessage>(OnTriggeredRefresh);
            // The task is exposed through LoadTriggeredAlertsTask so the view can observe the
            // load's completion or failure; OnTriggeredRefresh replaces it with each reload.
            LoadTriggeredAlertsTask = MvxNotifyTask.Create(LoadTriggeredAlerts);
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            TriggeredAlerts.CollectionChanged -= OnTriggeredAlertsListChanged;

            if (_token != null)
                _messenger.Unsubscribe<TriggeredRefreshMessage>(_token);

            _navigationHelper.CurrentViewModel = null;
        }

        private async void OnBack()
        {
            // The unread count includes items marked viewed only locally, unless MarkReadedAlerts
            // has already had them confirmed. The watchlists view is opened first, and then this
            // view closes with the result.
            var resultModel = new NavigateResultTriggeredAlertsModel()
            {
                WatchListsCounters = _watchlistsCounters,
                TriggeredNotReadedAlertsCount = TriggeredAlerts.Where(x => x.IsNotificationReaded == false && x.IsTriggered == true).Count()
            };
            await _navigationService.Navigate<WatchlistsViewModel>();
            await _navigationService.Close(this, resultModel);
        }

        public override void Prepare(bool parameter)
        {
        }

        private void OnTriggeredRefresh(TriggeredRefreshMessage obj)
        {
            // Refresh messages whose Refresh flag is false leave the list as it is.
            if (!obj.Refresh) return;

            LoadTriggeredAlertsTask = MvxNotifyTask.Create(LoadTriggeredAlerts());
        }

        public async Task LoadTriggeredAlerts()
        {
            var serviceResponse =
                await Execute(() => _alertsProvider.GetTriggered(_userHelper.UserId));
            // On failure a toast is shown, the current list stays unchanged and AlertsLoaded is
            // not raised.
            if (serviceResponse.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }
            var alertList = _mapper.Map<List<TriggeredAlertItemModel>>(serviceResponse.Object.Alerts);

            // Each reload rewires the callbacks and resets IsViewed, so viewed marks not yet sent
            // to the server are lost.
            alertList.ForEach(x => { x.DeleteAlert = DeleteAlert;
                x.EditAlert = EditAlert;
                x.MarkAsViewed = MarkAlert;
                x.IsViewed = false;
            });

            // With three alerts returned, Clear sets the empty flag to true and AddRange sets it
            // back to false, through OnTriggeredAlertsListChanged.
            TriggeredAlerts.Clear();
            TriggeredAlerts.AddRange(alertList);

            AlertsLoaded?.Invoke();
        }

        public event Action AlertsLoaded;

        private async Task MarkReadedAlerts()
        {
            // Prepare alertsIdsList

            List<long> viewedAlertsIds = TriggeredAlerts.Where(x => x.IsNotificationReaded == false && x.IsViewed == true).Select(x => x.Id).ToList();

            // Takes items viewed locally that the server has not yet recorded as read. For
            // example, A (viewed, unread), B (not viewed) and C (viewed, read) send only A's id.
            // When nothing qualifies, no request is made.
            if (viewedAlertsIds.Count == 0) return;

            // Prepare requestModel
            var requestModel = new RequestMarkViewedAlertsModel()
            {
                AlertsIds = viewedAlertsIds
            };

            // Execute server request
            var serviceResponse =
                await Execute(() => _notificationProvider.MarkViewedAlerts(requestModel));
            // On an error or an empty answer, no item is changed and the viewed marks stay
            // pending.
            if (serviceResponse.HasErrors || serviceResponse.Object == null)
            {
                return;
            }

            // Only the ids the server echoes back are marked read; ids that no longer match a
            // listed item are skipped.
            foreach (var alertId in serviceResponse.Object.ViewedAlertsIds)
            {
                var findAlert = TriggeredAlerts.FirstOrDefault(x => x.Id == alertId);
                if (findAlert != null)
                {
                    findAlert.IsNotificationReaded = true;
                }
            }
        }

        private void OnTriggeredAlertsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The flag is derived from the count after every change, so it doesn't matter what
            // kind of change occurred.
            if (TriggeredAlerts.Count > 0)
            {
                IsTriggeredAlertsListEmpty = false;
                return;
            }
            IsTriggeredAlertsListEmpty = true;
        }

        public async Task DeleteAlert()
        {
            if (_deleteModel == null) return;

            // Kept apart, so a second delete before this one's answer does not change it.
            var deleteModel = _deleteModel;
            var serviceResponse =
                await Execute(() => _alertsProvider.RemoveAlert(deleteModel.Id));
            if (serviceResponse.HasErrors)
            {
                _alertService.ShowToast("Can’t connect to the GartaVel network");
                return;
            }

            // A response with no counts ends the delete without removing the item from the list.
            if(serviceResponse.Object == null) return;

            var findWatchItem = _watchlistsCounters.FirstOrDefault(x => x.WatchlistId == deleteModel.WatchlistId);

            // The first deletion in a watchlist adds an entry, and later ones overwrite its
            // counts. Deleting two alerts from watchlist 5 leaves one entry holding the second
            // response's totals.
            if(findWatchItem == null)
            {
                findWatchItem = new NavigateResultTriggeredAlertsModelItem
                {
                    WatchlistId = deleteModel.WatchlistId,
                    AlertsCount = serviceResponse.Object.AlertsCount,
                    TriggeredAlertsCount = serviceResponse.Object.TriggeredAlertsCount
                };

                _watchlistsCounters.Add(findWatchItem);
            }

            findWatchItem.AlertsCount = serviceResponse.Object.AlertsCount;
            findWatchItem.TriggeredAlertsCount = serviceResponse.Object.TriggeredAlertsCount;

            // The item is removed only after the server confirmed the delete. If that empties the
            // list, the empty flag becomes true.
            TriggeredAlerts.Remove(deleteModel);
        }

        /// <summary>
        /// Callback handed to each item. The item is stored in _deleteModel before the shared
        /// delete runs, which takes it from there before its request.
        /// </summary>
        private async void DeleteAlert(TriggeredAlertItemModel model)
        {
            _deleteModel = model;
            await DeleteAlert();
        }

        private async void EditAlert(TriggeredAlertItemModel model)
        {
            // The details view gets the watchlist id and the alert id to find the alert, and the
            // watchlist name as its title.
            await _navigationService.Navigate<AlertDetailsViewModel, NavigateAlertModel>(
                new NavigateAlertModel()
                {
                    WatchId = model.WatchlistId,
                    AlertId = model.Id,
                    Title = model.WatchlistName

                });
        }

        private void MarkAlert(TriggeredAlertItemModel model)
        {
            // This change stays local until MarkReadedAlerts sends the viewed ids to the server.
            model.IsViewed = true;
        }

    }
}
